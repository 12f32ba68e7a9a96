using Framework.Common.Model.OfflineCamera;
using Framework.Common.Model.ETC;
using Framework.Common.Interface;

namespace Framework.Common.Model
{
    /// <summary>
    /// Identifies the card to delete by its number.
    /// </summary>
    public class DelUserInfoCardModel
    {
        public string CardNo { get; set; }
    }
    /// <summary>
    /// 游侠 3F-1车牌识别一体数字防抖相机
    /// 目前返回的都是200成功 索引使用uint类型
    /// </summary>
    public abstract class OfflineControlBase 
    {
        #region  属性
        private string ip;
        /// <summary>
        /// ip地址
        /// </summary>
        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        private int port;
        /// <summary>
        /// 端口号
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        private int deviceid;
        /// <summary>
        /// 设备序列号
        /// </summary>
        public int DeviceID
        {
            get { return deviceid; }
            set { deviceid = value; }
        }

        private bool _isConnected = false;
        /// <summary>
        /// 相机是否连接成功
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }
        #endregion
        #region 连接状态操作
        /// <summary>
        /// 与相机建立连接
        /// (Connect返回true,则IsConnected==true)
        /// (Connect返回false,则IsConnected==false)
        /// </summary>
        public abstract bool Connect();
        /// <summary>
        /// 断开相机连接
        /// </summary>
        public abstract void DisConnect();
        #endregion
        #region 相机控制接口
        /// <summary>
        /// 参数下载
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool DownloadPara(DownloadParaModel model);

        /// <summary>
        /// 用户信息下载
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool DownloadUser(DownloadUserModel model);

        /// <summary>
        /// 记录下载
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool DownloadRecord(DownloadRecordModel model);

        /// <summary>
        /// 服务器读取记录
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool ServerReadRecord();

        /// <summary>
        /// LED显示
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool SeverDisplayLED(DisplayModel model);

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool SeverPlay(SeverPlayModel model);
        /// <summary>
        /// 控制道闸
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool SeverOpen(SeverOpenModel model);
        /// <summary>
        /// 清除所有用户
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool ServerDelAllUser();

        /// <summary>
        /// 设置收费规则
        /// </summary>
        /// <returns>成功/失败 </returns>
        public abstract bool SetFeeRule(int devid, FeeRuleModel model);
        #endregion
    }
}
