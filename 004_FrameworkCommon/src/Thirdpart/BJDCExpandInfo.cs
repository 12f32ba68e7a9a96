using System.ComponentModel;

namespace Framework.Common.Thirdpart
{
    /// <summary>
    /// Parking lot record for one city platform. Every field's Description repeats its label so the
    /// field can be named at runtime.
    /// </summary>
    public class BJDCExpandInfo
    {
        /// <summary>
        /// 管理单位名称
        /// </summary>
        [Description("管理单位名称")]
        public string departmentName { get; set; }
        /// <summary>
        /// 组织结构代码
        /// </summary>
        [Description("组织结构代码")]
        public string organizationCode { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        [Description("联系人")]
        public string contact { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        [Description("联系电话")]
        public string telephone { get; set; }
        /// <summary>
        /// 联系地址
        /// </summary>
        [Description("联系地址")]
        public string address { get; set; }
        /// <summary>
        /// 停车场编号
        /// </summary>
        [Description("停车场编号")]
        public string parkSn { get; set; }
        /// <summary>
        /// 停车场名称
        /// </summary>
        [Description("停车场名称")]
        public string parkName { get; set; }
        /// <summary>
        /// 所属街道名称
        /// </summary>
        [Description("所属街道名称")]
        public string streetName { get; set; }
        /// <summary>
        /// 停车场备案号
        /// </summary>
        [Description("停车场备案号")]
        public string parkRecordNo { get; set; }
        /// <summary>
        /// 停车场类型
        /// </summary>
        [Description("停车场类型")]
        public string parkType { get; set; }
        /// <summary>
        /// 经营企业名称
        /// </summary>
        [Description("经营企业名称")]
        public string enterpriseName { get; set; }
        /// <summary>
        /// 停车场地址
        /// </summary>
        [Description("停车场地址")]
        public string location { get; set; }
        /// <summary>
        /// 地上平面车位数
        /// </summary>
        [Description("地上平面车位数")]
        public int surfacePlaneNum { get; set; }
        /// <summary>
        /// 地下平面车位数
        /// </summary>
        [Description("地下平面车位数")]
        public int landPlaneNum { get; set; }
        /// <summary>
        /// 地上机械式停车设施车位数
        /// </summary>
        [Description("地上机械式停车设施车位数")]
        public int surfaceMechainNum { get; set; }
        /// <summary>
        /// 地下机械式停车设施车位数
        /// </summary>
        [Description("地下机械式停车设施车位数")]
        public int landMechainNum { get; set; }
        /// <summary>
        /// 简易自走停车设施车位数
        /// </summary>
        [Description("简易自走停车设施车位数")]
        public int easySelfWalking { get; set; }
        /// <summary>
        /// 经营性车位数
        /// </summary>
        [Description("经营性车位数")]
        public int operationalNum { get; set; }
        /// <summary>
        /// 总车位数
        /// </summary>
        [Description("总车位数")]
        public int berthNum { get; set; }
        /// <summary>
        /// 地区类型
        /// </summary>
        [Description("地区类型")]
        public string districtType { get; set; }
        /// <summary>
        /// 备案截止时间
        /// </summary>
        [Description("备案截止时间")]
        public string endTime { get; set; }
        /// <summary>
        /// 管理单位负责人
        /// </summary>
        [Description("管理单位负责人")]
        public string charge { get; set; }
        /// <summary>
        /// 新能源专用车位数
        /// </summary>
        [Description("新能源专用车位数")]
        public int newEnergyNum { get; set; }
        /// <summary>
        /// 小型车车位数
        /// </summary>
        [Description("小型车车位数")]
        public int smallCarNum { get; set; }
        /// <summary>
        /// 充电桩数目（快充）
        /// </summary>
        [Description("充电桩数目（快充）")]
        public int quickChargePileNum { get; set; }
        /// <summary>
        /// 充电桩数目（慢充）
        /// </summary>
        [Description("充电桩数目（慢充）")]
        public int slowChargePileNum { get; set; }
        /// <summary>
        /// 残疾人车位数
        /// </summary>
        [Description("残疾人车位数")]
        public int disabledBerthNum { get; set; }
        /// <summary>
        /// 大型车位数	大型车位数
        /// </summary>
        [Description("大型车位数")]
        public int largeCarNum { get; set; }
        /// <summary>
        /// 竣工验收通过日期
        /// </summary>
        [Description("竣工验收通过日期")]
        public string buildCompletedTime { get; set; }
        /// <summary>
        /// 停车场产权方	
        /// </summary>
        [Description("停车场产权方")]
        public string parkOwner { get; set; }
        /// <summary>
        /// 收费标准
        /// </summary>
        [Description("收费标准")]
        public string chargeStandardfeeSn { get; set; }
        /// <summary>
        /// 停车场维护单位	
        /// </summary>
        [Description("停车场维护单位")]
        public string maintainDepartment { get; set; }
        /// <summary>
        /// 专用车位数
        /// </summary>
        [Description("专用车位数")]
        public int specificBerthNum { get; set; }
        /// <summary>
        /// 可用车位数
        /// </summary>
        [Description("可用车位数")]
        public int availableBerthNum { get; set; }
        /// <summary>
        /// 错峰停车车位数
        /// </summary>
        [Description("错峰停车车位数")]
        public int shareBerthNum { get; set; }
        /// <summary>
        /// 无障碍专用车位数
        /// </summary>
        [Description("无障碍专用车位数")]
        public int deformBerthNum { get; set; }
        /// <summary>
        /// 停车场备案日期
        /// </summary>
        [Description("停车场备案日期")]
        public string applyDate { get; set; }
        /// <summary>
        /// 信息更新时间
        /// </summary>
        [Description("信息更新时间")]
        public string updateTime { get; set; }
        /// <summary>
        /// 停车场开放时间
        /// </summary>
        [Description("停车场开放时间")]
        public string openTime { get; set; }
        /// <summary>
        /// 充电桩数量
        /// </summary>
        [Description("充电桩数量")]
        public int chargePileNum { get; set; }
        /// <summary>
        /// 行政区代码
        /// </summary>
        [Description("行政区代码")]
        public string districtCode { get; set; }
        /// <summary>
        /// 所属街道
        /// </summary>
        [Description("所属街道")]
        public string street { get; set; }
        /// <summary>
        /// 所属街道代码
        /// </summary>
        [Description("所属街道代码")]
        public string streetCode { get; set; }
        /// <summary>
        /// 所在道路名称
        /// </summary>
        [Description("所在道路名称")]
        public string roadName { get; set; }
        /// <summary>
        /// 服务属性
        /// </summary>
        [Description("服务属性")]
        public int serviceType { get; set; }
        /// <summary>
        /// 机械车库编号
        /// </summary>
        [Description("机械车库编号")]
        public string garageSn { get; set; }
        /// <summary>
        /// 所属派出所名称	
        /// </summary>        
        [Description("所属派出所名称")]
        public string policeOfficeName { get; set; }
        /// <summary>
        /// 区域负责民警
        /// </summary>
        [Description("区域负责民警")]
        public string policeName { get; set; }
        /// <summary>
        /// 充电站名称
        /// </summary>
        [Description("充电站名称")]
        public string chargeStationName { get; set; }
        /// <summary>
        /// 停车场租赁有效期截止期
        /// </summary>
        [Description("停车场租赁有效期截止期")]
        public string rentDate { get; set; }
        /// <summary>
        /// 停车场产权
        /// </summary>
        [Description("停车场产权")]
        public int ownType { get; set; }
        /// <summary>
        /// 从业人员数量
        /// </summary>
        [Description("从业人员数量")]
        public int staffNum { get; set; }
        /// <summary>
        /// 是否已备案
        /// </summary>
        [Description("是否已备案")]
        public int hasApply { get; set; }
        /// <summary>
        /// 停车场入口经度
        /// </summary>
        [Description("停车场入口经度")]
        public double longitude { get; set; }
        /// <summary>
        /// 停车场入口纬度
        /// </summary>
        [Description("停车场入口纬度")]
        public double latitude { get; set; }
        /// <summary>
        /// 所属环路位置
        /// </summary>
        [Description("所属环路位置")]
        public string belongDistrict { get; set; }
        /// <summary>
        /// 信息系统服务商统一社会信用代码
        /// </summary>
        [Description("信息系统服务商统一社会信用代码")]
        public string infoServiceSn { get; set; }
        /// <summary>
        /// 信息系统服务商名称
        /// </summary>
        [Description("信息系统服务商名称")]
        public string infoServiceName { get; set; }
        /// <summary>
        /// 收费标准编号
        /// </summary>
        [Description("收费标准编号")]
        public string feeSn { get; set; }
        /// <summary>
        /// 收费单位
        /// </summary>
        [Description("收费单位")]
        public string chargeDepartment { get; set; }
        /// <summary>
        /// 定价方式
        /// </summary>
        [Description("定价方式")]
        public int priceWay { get; set; }
        /// <summary>
        /// 区域划分
        /// </summary>
        [Description("区域划分")]
        public int districtDistribute { get; set; }
        /// <summary>
        /// 价格投诉电话
        /// </summary>
        [Description("价格投诉电话")]
        public string complainTel { get; set; }
        /// <summary>
        /// 收费标价牌图片
        /// </summary>
        [Description("收费标价牌图片")]
        public string picture { get; set; }
        /// <summary>
        /// 收费标准描述
        /// </summary>
        [Description("收费标准描述")]
        public string chargeItem { get; set; }
        /// <summary>
        /// 补充说明
        /// </summary>
        [Description("补充说明")]
        public string info { get; set; }        
        /// <summary>
        /// 临停小型车白天单价
        /// </summary>
        [Description("临停小型车白天单价")]
        public int tempSmallCarDayPrice { get; set; }
        /// <summary>
        /// 临停小型车夜间单价
        /// </summary>
        [Description("临停小型车夜间单价")]
        public int tempSmallCarNightPrice { get; set; }
        /// <summary>
        /// 临停大型车白天单价
        /// </summary>
        [Description("临停大型车白天单价")]
        public int tempBigCarDayPrice { get; set; }
        /// <summary>
        /// 临停大型夜间单价
        /// </summary>
        [Description("临停大型夜间单价")]
        public int tempBigCarNightPrice { get; set; }
        /// <summary>
        /// 长包小型车单价
        /// </summary>
        [Description("长包小型车单价")]
        public int leaseSmallCarPrice { get; set; }
        /// <summary>
        /// 长包大型车单价
        /// </summary>
        [Description("长包大型车单价")]
        public int leaseBigCarPrice { get; set; }
        /// <summary>
        /// 运营企业编号
        /// </summary>
        [Description("运营企业编号")]
        public string manageDepartmentSn { get; set; }
        /// <summary>
        /// 运营企业名称
        /// </summary>
        [Description("运营企业名称")]
        public string manageDepartmentName { get; set; }

    }

    /// <summary>
    /// Parking lot record for a second city platform. Coordinates here are strings, while
    /// BJDCExpandInfo uses doubles.
    /// </summary>
    public class BJQJExpandInfo
    {
        /// <summary>
        /// 停车场名称, 
        /// </summary>
        public string parkName { get; set; }

        /// <summary>
        /// 系统对接的规划编号, 
        /// </summary>
        public string parkCode { get; set; }
        /// <summary>
        /// 组织机构代码
        /// </summary>
        public string organizationNo { get; set; }

        /// <summary>
        /// 组织机构名称
        /// </summary>
        public string organizationName { get; set; }

        /// <summary>
        /// 法定代表人
        /// </summary>
        public string legalRepresentative { get; set; }
        /// <summary>
        /// 统一社会信用代码
        /// </summary>
        public string socialCreditCode { get; set; }
        /// <summary>
        /// 公司地址
        /// </summary>
        public string companyAddress { get; set; }

        /// <summary>
        /// 停车场地址
        /// </summary>
        public string parkAddress { get; set; }
        /// <summary>
        /// 性质
        /// </summary>
        public string parkNature { get; set; }
        /// <summary>
        /// 所属行政区1
        /// </summary>
        public string parkRegionId1 { get; set; }
        /// <summary>
        /// 所属行政区2
        /// </summary>
        public string parkRegionId2 { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string parkType { get; set; }
        /// <summary>
        /// 入口经度
        /// </summary>
        public string parkLon { get; set; }
        /// <summary>
        /// 入口纬度
        /// </summary>
        public string parkLac { get; set; }
        /// <summary>
        /// 是否错峰
        /// </summary>
        public string isShared { get; set; }
        /// <summary>
        /// 错峰停车时段
        /// </summary>
        public string sharedTime { get; set; }
        /// <summary>
        /// 错峰停车位
        /// </summary>
        public int sharedParkPlaceNum { get; set; }
        /// <summary>
        /// 短时\长租\临停, 多个用中文逗号分隔：短时车位,长租车位,临停车位
        /// </summary>
        public string parkStage { get; set; }
        /// <summary>
        /// 所有车位数
        /// </summary>
        public int berths { get; set; }
        /// <summary>
        /// 免费车位
        /// </summary>
        public int openParkPlaceNum { get; set; }
        /// <summary>
        /// 收费车位
        /// </summary>
        public int chargeNum { get; set; }
        /// <summary>
        /// 非免费车位
        /// </summary>
        public int freeNum { get; set; }
        /// <summary>
        /// 大车数
        /// </summary>
        public int largeVehicleNum { get; set; }
        /// <summary>
        /// 小车数
        /// </summary>
        public int lightVehicleNum { get; set; }
        /// <summary>
        /// 残疾人车位
        /// </summary>
        public int parkPlaceNum01 { get; set; }
        /// <summary>
        /// 货车车位数
        /// </summary>
        public int parkPlaceNum02 { get; set; }
        /// <summary>
        /// 充电停车位
        /// </summary>
        public int parkPlaceNum03 { get; set; }
        /// <summary>
        /// 混合动力车位
        /// </summary>
        public int parkPlaceNum04 { get; set; }
        /// <summary>
        /// 大型客车停车位
        /// </summary>
        public int parkPlaceNum05 { get; set; }
        /// <summary>
        /// 大型载货汽车停车位
        /// </summary>
        public int parkPlaceNum06 { get; set; }
        /// <summary>
        /// 经营性质
        /// </summary>
        public string parkClass { get; set; }
        /// <summary>
        /// 分类
        /// </summary>
        public string parkClassification { get; set; }
        /// <summary>
        /// 占地面积
        /// </summary>
        public string spaceLoc { get; set; }
        /// <summary>
        /// 产权
        /// </summary>
        public string propertyType { get; set; }
        /// <summary>
        /// 产权方
        /// </summary>
        public string propertyOwner { get; set; }
        /// <summary>
        /// 竣工时间
        /// </summary>
        public string propertyDate { get; set; }
        /// <summary>
        /// 总建筑面积
        /// </summary>
        public string grossArea { get; set; }
        /// <summary>
        /// 停车场位置
        /// </summary>
        public string parkLocationClass { get; set; }
        /// <summary>
        /// 从业人员数
        /// </summary>
        public int workerNum { get; set; }
        /// <summary>
        /// 停车场负责人
        /// </summary>
        public string parkCharger { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string mobilePhone { get; set; }
        /// <summary>
        /// 固定电话
        /// </summary>
        public string telPhone { get; set; }
        /// <summary>
        /// 日间开始时间
        /// </summary>
        public string dayTimeStart { get; set; }
        /// <summary>
        /// 日间结束时间
        /// </summary>
        public string dayTimeEnd { get; set; }
        /// <summary>
        /// 夜间开始时间
        /// </summary>
        public string nightTimeStart { get; set; }
        /// <summary>
        /// 夜间结束时间
        /// </summary>
        public string nightTimeEnd { get; set; }
        /// <summary>
        /// 小车日首段价格
        /// </summary>
        public float chargingStandardTempSmallCarDayFirstHour { get; set; }
        /// <summary>
        /// 小车日间价格
        /// </summary>
        public float chargingStandardTempSmallCarDay { get; set; }
        /// <summary>
        /// 小车日时长
        /// </summary>
        public int daySmallCarChrononMins { get; set; }
        /// <summary>
        /// 小车日首段时长
        /// </summary>
        public int daySmallCarChrononMinsFirstHour { get; set; }
        /// <summary>
        /// 小车夜间价格
        /// </summary>
        public float chargingStandardTempSmallCarNight { get; set; }
        /// <summary>
        /// 小车夜间时长
        /// </summary>
        public int nightSmallCarChrononMins { get; set; }
        /// <summary>
        /// 大车日首段价格
        /// </summary>
        public float chargingStandardTempBigCarDayFirstHour { get; set; }
        /// <summary>
        /// 大车日首段时长
        /// </summary>
        public float dayBigCarChrononMinsFirstHour { get; set; }
        /// <summary>
        /// 大车日间价格
        /// </summary>
        public float chargingStandardTempBigCarDay { get; set; }
        /// <summary>
        /// 大车日间时长
        /// </summary>
        public int dayBigCarChrononMins { get; set; }
        /// <summary>
        /// 大车夜间价格
        /// </summary>
        public float chargingStandardTempBigCarNight { get; set; }
        /// <summary>
        /// 大车夜间时长
        /// </summary>
        public int nightBigCarChrononMins { get; set; }
        /// <summary>
        /// 长租小车价格
        /// </summary>
        public int chargingStandardLeaseSmallCar { get; set; }
        /// <summary>
        /// 长租大车价格
        /// </summary>
        public int chargingStandardLeaseBigCar { get; set; }
        /// <summary>
        /// 错峰小车价格
        /// </summary>
        public float tsaaFee { get; set; }
        /// <summary>
        /// 错峰大出价格
        /// </summary>
        public float tbaaFee { get; set; }
        /// <summary>
        /// 营业执照编号
        /// </summary>
        public string licence { get; set; }
        /// <summary>
        /// 用地规划许可证
        /// </summary>
        public string parkUseDate { get; set; }
        /// <summary>
        /// 备案证生效日期
        /// </summary>
        public string recordEffectDate { get; set; }
        /// <summary>
        /// 备案证失效日期
        /// </summary>
        public string recordInvalidDate { get; set; }
        /// <summary>
        /// 报送日期时间
        /// </summary>
        public string sentDateTime { get; set; }
        /// <summary>
        /// 备案收费依据图片
        /// </summary>
        public string chargeFaPicture { get; set; }
        /// <summary>
        /// 开放时间
        /// </summary>
        public string openTime { get; set; }
    }
}
