/*
 * Holds a response's datas, code, msg, subCode, subMsg and success values, all as strings, with no
 * logic of its own.
 */
namespace ParkSettingManage.Controls.BaseInfoSetting
{
    public class GetUrlInfo
    {
        public string datas { get; set; }

        public string code { get; set; }

        public string msg { get; set; }

        public string subCode { get; set; }

        public string subMsg { get; set; }

        public string success { get; set; }
    }
}
