-- Local parking database (MySQL / MariaDB, utf8mb4, InnoDB).
-- Table names are the entity class names, as the platform sync builds its SQL from typeof(T).Name;
-- the server runs with lower_case_table_names=1, so the given SQL's parkiorecord is ParkIORecord.
-- Synced tables: ID (auto), HaveUpdate (0 synced, 1 changed locally, 2 uploading), LastUpdateTime,
-- DataStatus, the sync key (indexed), then one column per entity property. Enums are stored as int,
-- bool as tinyint(1). Navigation and display-only properties have no column.


-- ===== Synced with the platform =====
CREATE TABLE IF NOT EXISTS `BaseCompany` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `CPID` varchar(64) NULL,
  `CPName` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseCompany_CPID` (`CPID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BaseVillage` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `VID` varchar(64) NULL,
  `Coordinate` varchar(100) NULL,
  `CPID` varchar(64) NULL,
  `ProxyNo` varchar(100) NULL,
  `VName` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseVillage_VID` (`VID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BaseParkinfo` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `PKID` varchar(64) NULL,
  `ImagePath` varchar(255) NULL,
  `PlatformIP` varchar(100) NULL,
  `VID` varchar(64) NULL,
  `NewFeeUnit` int NULL DEFAULT 0,
  `PKName` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseParkinfo_PKID` (`PKID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BaseDept` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `DeptID` varchar(64) NULL,
  `CPID` varchar(64) NULL,
  `DeptName` varchar(100) NULL,
  `DeptNo` varchar(100) NULL,
  `MasterID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `SurplusQuantity` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseDept_DeptID` (`DeptID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BaseEmployee` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `EmployeeID` varchar(64) NULL,
  `CertifNo` varchar(100) NULL,
  `DeptID` varchar(64) NULL,
  `EmployeeName` varchar(100) NULL,
  `FaceImagePath` varchar(255) NULL,
  `FamilyAddr` varchar(255) NULL,
  `MobilePhone` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `VID` varchar(64) NULL,
  `RegTime` datetime NULL,
  `EmployeeType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseEmployee_EmployeeID` (`EmployeeID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EmployeePlate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `PlateID` varchar(64) NULL,
  `CarColor` varchar(100) NULL,
  `EmployeeID` varchar(64) NULL,
  `EmployeeName` varchar(100) NULL,
  `GID` varchar(64) NULL,
  `PlateNo` varchar(100) NULL,
  `Color` int NULL DEFAULT 0,
  `Balance` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_EmployeePlate_PlateID` (`PlateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BasePassRemark` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `PassType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_BasePassRemark_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkArea` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `AreaID` varchar(64) NULL,
  `AreaName` varchar(100) NULL,
  `AreaNo` varchar(100) NULL,
  `MasterID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `NeedToll` int NULL DEFAULT 0,
  `CarbitNum` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkArea_AreaID` (`AreaID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkBox` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `BoxID` varchar(64) NULL,
  `AreaID` varchar(64) NULL,
  `BoxName` varchar(100) NULL,
  `BoxNo` varchar(100) NULL,
  `ComputerIP` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `TalkbackIP` varchar(100) NULL,
  `Talkbackpwd` varchar(100) NULL,
  `TalkbackUser` varchar(100) NULL,
  `Disablehardwareacceleration` tinyint(1) NULL DEFAULT 0,
  `IsTalkback` tinyint(1) NULL DEFAULT 0,
  `SameInOutRev` tinyint(1) NULL DEFAULT 0,
  `IsCenterPayment` int NULL DEFAULT 0,
  `IsProxyClient` int NULL DEFAULT 0,
  `TalkbackPort` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkBox_BoxID` (`BoxID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkGate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `GateID` varchar(64) NULL,
  `BoxID` varchar(64) NULL,
  `GateName` varchar(100) NULL,
  `GateNo` varchar(100) NULL,
  `GuideDeviceNo` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `TalkbackName` varchar(100) NULL,
  `AutoConfirmrelease` tinyint(1) NULL DEFAULT 0,
  `BlueIsInOut` tinyint(1) NULL DEFAULT 0,
  `IsNeedCapturePaper` tinyint(1) NULL DEFAULT 0,
  `YelowIsInOut` tinyint(1) NULL DEFAULT 0,
  `IsEnterConfirm` int NULL DEFAULT 0,
  `IsTempInOut` int NULL DEFAULT 0,
  `OpenPlateBlurryMatch` int NULL DEFAULT 0,
  `LastExitSpanAutoOut` int NULL DEFAULT 0,
  `TurnBackCarAutoCloseGate` int NULL DEFAULT 0,
  `IoState` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkGate_GateID` (`GateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDevice` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `DeviceID` varchar(64) NULL,
  `DeviceNo` varchar(100) NULL,
  `DeviceTypeName` varchar(100) NULL,
  `GateID` varchar(64) NULL,
  `GateName` varchar(100) NULL,
  `IpAddr` varchar(100) NULL,
  `UserName` varchar(100) NULL,
  `UserPwd` varchar(100) NULL,
  `IsAutotriggetNoPlate` tinyint(1) NULL DEFAULT 0,
  `IsCapture` tinyint(1) NULL DEFAULT 0,
  `IsCarBit` tinyint(1) NULL DEFAULT 0,
  `Iscollaborate` tinyint(1) NULL DEFAULT 0,
  `IsContestDev` tinyint(1) NULL DEFAULT 0,
  `IsMonitor` tinyint(1) NULL DEFAULT 0,
  `IsSVoice` tinyint(1) NULL DEFAULT 0,
  `DisplayMode` int NULL DEFAULT 0,
  `IpPort` int NULL DEFAULT 0,
  `NoeffectOpenGate` int NULL DEFAULT 0,
  `DeviceType` int NULL DEFAULT 0,
  `ControllerType` int NULL DEFAULT 0,
  `PortType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkDevice_DeviceID` (`DeviceID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDeviceParam` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkDeviceParam_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarType` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `CarTypeID` varchar(64) NULL,
  `CanDerate` tinyint(1) NULL DEFAULT 0,
  `ChangeAmount` tinyint(1) NULL DEFAULT 0,
  `DifAreaNoAllowout` tinyint(1) NULL DEFAULT 0,
  `EnterRegManageBook` tinyint(1) NULL DEFAULT 0,
  `InoutPrintInfo` tinyint(1) NULL DEFAULT 0,
  `IsBillingmonthlycard` tinyint(1) NULL DEFAULT 0,
  `IsDispatch` tinyint(1) NULL DEFAULT 0,
  `IsIgnoreHZ` tinyint(1) NULL DEFAULT 0,
  `IsNeedCapturePaper` tinyint(1) NULL DEFAULT 0,
  `IsReserveBit` tinyint(1) NULL DEFAULT 0,
  `MonthNeedFeeBantoNest` tinyint(1) NULL DEFAULT 0,
  `MonthNoRecordBantoNest` tinyint(1) NULL DEFAULT 0,
  `NestAreaReCheckCarLot` tinyint(1) NULL DEFAULT 0,
  `NoplateAutoOut` tinyint(1) NULL DEFAULT 0,
  `OnlyEtcCanEnter` tinyint(1) NULL DEFAULT 0,
  `OpenGuide` tinyint(1) NULL DEFAULT 0,
  `PrintAddRemark` tinyint(1) NULL DEFAULT 0,
  `RegbookType` tinyint(1) NULL DEFAULT 0,
  `TurnTempPostsettlement` tinyint(1) NULL DEFAULT 0,
  `UseLastPassCarmodel` tinyint(1) NULL DEFAULT 0,
  `UseSameSellerCharge` tinyint(1) NULL DEFAULT 0,
  `ValueCardNobalanceTurnTemp` tinyint(1) NULL DEFAULT 0,
  `CarbitCalTime` int NULL DEFAULT 0,
  `InOutTime` int NULL DEFAULT 0,
  `MaxMonth` int NULL DEFAULT 0,
  `MonthCardExpiredEnterDay` int NULL DEFAULT 0,
  `NormalCarbitMode` int NULL DEFAULT 0,
  `OutEnterSeconds` int NULL DEFAULT 0,
  `TurnBlacklistTimes` int NULL DEFAULT 0,
  `TurnTempTimes` int NULL DEFAULT 0,
  `UseNearTimeEnterRecord` int NULL DEFAULT 0,
  `AffirmSpanTime` varchar(100) NULL,
  `CarTypeName` varchar(100) NULL,
  `DerateID` varchar(64) NULL,
  `OverdueTurnCarModel` varchar(100) NULL,
  `PKID` varchar(64) NULL,
  `SellerID` varchar(64) NULL,
  `AffirmIn` int NULL DEFAULT 0,
  `AffirmOut` int NULL DEFAULT 0,
  `AllowLose` int NULL DEFAULT 0,
  `CarNoLike` int NULL DEFAULT 0,
  `InOutEditCar` int NULL DEFAULT 0,
  `RepeatIn` int NULL DEFAULT 0,
  `RepeatOut` int NULL DEFAULT 0,
  `Amount` decimal(18,2) NULL DEFAULT 0.00,
  `NoIORecordCharge` decimal(18,2) NULL DEFAULT 0.00,
  `BaseTypeID` int NULL DEFAULT 0,
  `LotOccupy` int NULL DEFAULT 0,
  `NoGatePurview` int NULL DEFAULT 0,
  `OverdueToTemp` int NULL DEFAULT 0,
  `AffirmBegin` varchar(10) NULL,
  `AffirmEnd` varchar(10) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarType_CarTypeID` (`CarTypeID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarModel` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `CarModelID` varchar(64) NULL,
  `CarLimitEnter` varchar(100) NULL,
  `CarModelName` varchar(100) NULL,
  `EnterNestAreaTurnCarModelId` varchar(64) NULL,
  `NaturalDayAddFee` varchar(100) NULL,
  `PKID` varchar(64) NULL,
  `PlateColor` varchar(100) NULL,
  `DayEndTime` datetime NULL,
  `DayStartTime` datetime NULL,
  `NightEndTime` datetime NULL,
  `NightStartTime` datetime NULL,
  `FeeTimeSumAmount` tinyint(1) NULL DEFAULT 0,
  `HasOrderNoFee` tinyint(1) NULL DEFAULT 0,
  `JustOneFreeTime` tinyint(1) NULL DEFAULT 0,
  `DayMaxMoney` decimal(18,2) NULL DEFAULT 0.00,
  `MaxUseMoney` decimal(18,2) NULL DEFAULT 0.00,
  `NightMaxMoney` decimal(18,2) NULL DEFAULT 0.00,
  `CarbitNum` int NULL DEFAULT 0,
  `FeeTimeSumAmountType` int NULL DEFAULT 0,
  `NaturalTime` int NULL DEFAULT 0,
  `DayLimitType` int NULL DEFAULT 0,
  `IsDefault` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarModel_CarModelID` (`CarModelID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Rule head of ParkFeeRuleView; its First*/Last* periods are ParkFeeRuleDetail rows (FeeRuleID).
CREATE TABLE IF NOT EXISTS `ParkFeeRule` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `FeeRuleID` varchar(64) NULL,
  `AreaID` varchar(64) NULL,
  `RuleName` varchar(100) NULL,
  `FeeType` int NULL DEFAULT 0,
  `ParkingID` varchar(64) NULL,
  `CarTypeID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `RuleText` text NULL,
  `Remark` varchar(500) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkFeeRule_FeeRuleID` (`FeeRuleID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkFeeRuleDetail` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RuleDetailID` varchar(64) NULL,
  `FeeRuleID` varchar(64) NULL,
  `StartTime` varchar(10) NULL,
  `EndTime` varchar(10) NULL,
  `LoopType` int NULL DEFAULT 0,
  `MaxFee` decimal(18,2) NULL DEFAULT 0.00,
  `FeeRuleTypes` int NULL DEFAULT 0,
  `Supplement` int NULL DEFAULT 0,
  `FreeTime` int NULL DEFAULT 0,
  `FirstTime` int NULL DEFAULT 0,
  `FirstFee` decimal(18,2) NULL DEFAULT 0.00,
  `Loop1PerTime` int NULL DEFAULT 0,
  `Loop1PerFee` decimal(18,2) NULL DEFAULT 0.00,
  `Loop2Start` int NULL DEFAULT 0,
  `Loop2PerTime` int NULL DEFAULT 0,
  `Loop2PerFee` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkFeeRuleDetail_RuleDetailID` (`RuleDetailID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarTypeFeeRuleEX` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarModelId` varchar(64) NULL,
  `CarTypeId` varchar(64) NULL,
  `FeeRuleDes` text NULL,
  `ParkingID` varchar(64) NULL,
  `CrossRegionalRule` int NULL DEFAULT 0,
  `CrossUnitDayRule` int NULL DEFAULT 0,
  `CrossUnitDayPattern` int NULL DEFAULT 0,
  `FreeTime` int NULL DEFAULT 0,
  `CrossUnitDayFillTime` int NULL DEFAULT 0,
  `MaxFee` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarTypeFeeRuleEX_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkAreaFeeRuleEX` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarTypeFeeRuleID` varchar(64) NULL,
  `FeeRuleText` text NULL,
  `PKAreaID` varchar(64) NULL,
  `FeeType` int NULL DEFAULT 0,
  `FreeTime` int NULL DEFAULT 0,
  `CrossPhaseRegionalRule` int NULL DEFAULT 0,
  `CrossTimePeriodFillTime` int NULL DEFAULT 0,
  `MaxFee` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkAreaFeeRuleEX_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkFeeRuleEXTimePeriod` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `ParkAreaFeeRuleID` varchar(64) NULL,
  `TimePeriodName` varchar(100) NULL,
  `MaxFee` decimal(18,2) NULL DEFAULT 0.00,
  `UnitFee` decimal(18,2) NULL DEFAULT 0.00,
  `FreeTime` int NULL DEFAULT 0,
  `UnitTimePeriod` int NULL DEFAULT 0,
  `AvailableRange` int NULL DEFAULT 0,
  `EndTime` varchar(20) NULL,
  `StartTime` varchar(20) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkFeeRuleEXTimePeriod_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkFeeRuleEXSubTimePeriod` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `AreaTimePeriodID` varchar(64) NULL,
  `Fee` decimal(18,2) NULL DEFAULT 0.00,
  `TimePeriod` varchar(20) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkFeeRuleEXSubTimePeriod_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkHolidayDate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `ExcludeDate` text NULL,
  `HolidayDate` text NULL,
  `ParkingID` varchar(64) NULL,
  `ContainSaturday` tinyint(1) NULL DEFAULT 0,
  `ContainSunday` tinyint(1) NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkHolidayDate_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- State (ParkGrantState) and GrantTime (set on insert) back ParkGrantView; GateID/AreaIDS are comma-separated id lists.
CREATE TABLE IF NOT EXISTS `ParkGrant` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `GID` varchar(64) NULL,
  `AreaIDS` varchar(1000) NULL,
  `CarbitID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `CarTypeID` varchar(64) NULL,
  `DeptID` varchar(64) NULL,
  `DerateID` varchar(64) NULL,
  `GateID` varchar(1000) NULL,
  `PKID` varchar(64) NULL,
  `PKLot` varchar(100) NULL,
  `PlateID` varchar(64) NULL,
  `PlateNo` varchar(100) NULL,
  `SellerID` varchar(64) NULL,
  `UserDisplay` varchar(255) NULL,
  `BeginDate` datetime NULL,
  `EndDate` datetime NULL,
  `UseSameSellerCharge` tinyint(1) NULL DEFAULT 0,
  `PKLotNum` int NULL DEFAULT 0,
  `State` int NULL DEFAULT 0,
  `GrantTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkGrant_GID` (`GID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkPlateExpand` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `AssignmentContent` varchar(100) NULL,
  `CarlineName` varchar(100) NULL,
  `DeviceImagePath` varchar(255) NULL,
  `DrivingPermit` varchar(100) NULL,
  `ECOCode` varchar(100) NULL,
  `ECOCodePath` varchar(255) NULL,
  `EmissionStage` varchar(100) NULL,
  `Enginenumber` varchar(100) NULL,
  `EnginePath` varchar(255) NULL,
  `FuelType` varchar(100) NULL,
  `GoodsImagePath` varchar(255) NULL,
  `GoodsName` varchar(100) NULL,
  `GoodsType` varchar(100) NULL,
  `GreenRegNo` varchar(100) NULL,
  `ImagePath` varchar(255) NULL,
  `MechanicalprotectionCode` varchar(100) NULL,
  `MechanicalType` varchar(100) NULL,
  `PlateID` varchar(64) NULL,
  `PlatePath` varchar(255) NULL,
  `PlateRemark` varchar(100) NULL,
  `ProduceDate` varchar(100) NULL,
  `SendUnit` varchar(100) NULL,
  `TakeUnit` varchar(100) NULL,
  `TransUnit` varchar(100) NULL,
  `VehicleiIDnumber` varchar(100) NULL,
  `IsHaveOBD` tinyint(1) NULL DEFAULT 0,
  `IsInside` tinyint(1) NULL DEFAULT 0,
  `Deadweight` decimal(18,2) NULL DEFAULT 0.00,
  `TrafficVolume` decimal(18,2) NULL DEFAULT 0.00,
  `RegTime` datetime NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkPlateExpand_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarBitGroup` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarBitName` varchar(100) NULL,
  `PKID` varchar(64) NULL,
  `CarBitNum` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarBitGroup_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCardSuspendPlan` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordId` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCardSuspendPlan_RecordId` (`RecordId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkReserveBit` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkReserveBit_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkShare` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkShare_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkBlacklist` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `ImagePath` varchar(255) NULL,
  `PKID` varchar(64) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `Status` int NULL DEFAULT 0,
  `EndTime` datetime NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkBlacklist_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkSeller` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `SellerID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `SellerName` varchar(100) NULL,
  `VID` varchar(64) NULL,
  `Balance` decimal(18,2) NULL DEFAULT 0.00,
  `Creditline` int NULL DEFAULT 0,
  `IsSystemSeller` tinyint(1) NULL DEFAULT 0,
  `Addr` varchar(255) NULL,
  `PWD` varchar(100) NULL,
  `SellerNo` varchar(50) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkSeller_SellerID` (`SellerID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDerate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `DerateID` varchar(64) NULL,
  `FeeRuleID` varchar(64) NULL,
  `Name` varchar(100) NULL,
  `SellerID` varchar(64) NULL,
  `EndTime` datetime NULL,
  `StartTime` datetime NULL,
  `FreeTime` int NULL DEFAULT 0,
  `DerateType` int NULL DEFAULT 0,
  `DeductionDiscount` decimal(18,2) NULL DEFAULT 0.00,
  `DerateMoney` decimal(18,2) NULL DEFAULT 0.00,
  `DerateNum` int NULL DEFAULT 0,
  `DerateSwparate` int NULL DEFAULT 0,
  `ExpireDay` int NULL DEFAULT 0,
  `ExpireType` int NULL DEFAULT 0,
  `MaxTimes` int NULL DEFAULT 0,
  `MaxTimesCycle` int NULL DEFAULT 0,
  `Superposition` int NULL DEFAULT 0,
  `ValidityTime` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkDerate_DerateID` (`DerateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDerateIntervar` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `DerateIntervarID` varchar(64) NULL,
  `FreeTime` int NULL DEFAULT 0,
  `DerateID` varchar(64) NULL,
  `Monetry` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkDerateIntervar_DerateIntervarID` (`DerateIntervarID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDerateQRcode` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkDerateQRcode_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarDerate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `CarDerateID` varchar(64) NULL,
  `AreaID` varchar(64) NULL,
  `DerateID` varchar(64) NULL,
  `IORecordID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `FreeTime` int NULL DEFAULT 0,
  `Status` int NULL DEFAULT 0,
  `CreateTime` datetime NULL,
  `ExpiryTime` datetime NULL,
  `BuildTime` datetime NULL,
  `CancelOperatorId` varchar(64) NULL,
  `CancelRemark` varchar(255) NULL,
  `CancelTime` datetime NULL,
  `CarDerateNo` varchar(64) NULL,
  `CardNo` varchar(64) NULL,
  `DerateQRCodeID` varchar(64) NULL,
  `FreeMoney` decimal(18,2) NULL DEFAULT 0.00,
  `OperatorId` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarDerate_CarDerateID` (`CarDerateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- IsUploadIn/IsUploadOut: upload flags set by SystemSettingWin; ReleaseType: release type of the passage; OldPlateNumber: the plate as read before a booth corrected it.
CREATE TABLE IF NOT EXISTS `ParkIORecord` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `AreaID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `CarModelName` varchar(100) NULL,
  `CarTypeID` varchar(64) NULL,
  `CarTypeName` varchar(100) NULL,
  `DeptName` varchar(100) NULL,
  `EmployeeName` varchar(100) NULL,
  `EntranceGateID` varchar(64) NULL,
  `EntranceImage` varchar(255) NULL,
  `ExitGateID` varchar(64) NULL,
  `ExitImage` varchar(255) NULL,
  `IDCardAddress` varchar(100) NULL,
  `IDCardName` varchar(100) NULL,
  `IDCardNo` varchar(100) NULL,
  `InGateName` varchar(100) NULL,
  `MobilePhone` varchar(100) NULL,
  `OrderNo` varchar(100) NULL,
  `OutGateName` varchar(100) NULL,
  `ParkingID` varchar(64) NULL,
  `PlateColor` int NULL DEFAULT 0,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `EntranceTime` datetime NULL,
  `ExitTime` datetime NULL,
  `DiscountAmount` decimal(18,2) NULL DEFAULT 0.00,
  `Money` decimal(18,2) NULL DEFAULT 0.00,
  `PayAmount` decimal(18,2) NULL DEFAULT 0.00,
  `IsExit` tinyint(1) NULL DEFAULT 0,
  `EntranceCertificateImage` varchar(255) NULL,
  `EntranceOperatorID` varchar(64) NULL,
  `ExitcertificateImage` varchar(255) NULL,
  `ExitOperatorID` varchar(64) NULL,
  `InOperatorName` varchar(100) NULL,
  `OutOperatorName` varchar(100) NULL,
  `ReleaseType` int NULL DEFAULT 0,
  `OldPlateNumber` varchar(100) NULL,
  `IsUploadIn` int NULL DEFAULT 0,
  `IsUploadOut` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkIORecord_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- HealthInfo (nested object) has no column.
CREATE TABLE IF NOT EXISTS `ParkIORecordExend` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `EntranceAddress` varchar(100) NULL,
  `EntranceCertificateNo` varchar(100) NULL,
  `EntranceCertName` varchar(100) NULL,
  `EntranceGateID` varchar(64) NULL,
  `EntranceImage` varchar(255) NULL,
  `EntranceNation` varchar(100) NULL,
  `ExitGateID` varchar(64) NULL,
  `InGateName` varchar(100) NULL,
  `NucleicAcidRemark` varchar(100) NULL,
  `OutGateName` varchar(100) NULL,
  `PlateNumber` varchar(100) NULL,
  `NucleicAcidTime` int NULL DEFAULT 0,
  `TemperatureAlarm` int NULL DEFAULT 0,
  `EntranceTime` datetime NULL,
  `ExitTime` datetime NULL,
  `IsExit` tinyint(1) NULL DEFAULT 0,
  `EntranceIDCardPhoto` varchar(255) NULL,
  `Temperature` decimal(18,2) NULL DEFAULT 0.00,
  `IORecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkIORecordExend_IORecordID` (`IORecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkIORecordManagebook` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `CartypeName` varchar(100) NULL,
  `EntranceImage` varchar(255) NULL,
  `EntranceTime` datetime NULL,
  `ExitImage` varchar(255) NULL,
  `ExitTime` datetime NULL,
  `GoodsImagePath` varchar(255) NULL,
  `InGateName` varchar(100) NULL,
  `IORecordID` varchar(64) NULL,
  `PlateColor` varchar(100) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `TrafficVolume` decimal(18,2) NULL DEFAULT 0.00,
  `DrivingPermitImagePath` varchar(255) NULL,
  `SceneImagePath` varchar(255) NULL,
  `ThirdECOListImagePath` varchar(255) NULL,
  `EmissionStage` varchar(100) NULL,
  `GoodsName` varchar(100) NULL,
  `GoodsType` varchar(100) NULL,
  `SendUnit` varchar(100) NULL,
  `TakeUnit` varchar(100) NULL,
  `TransUnit` varchar(100) NULL,
  `FleetName` varchar(100) NULL,
  `Netweight` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkIORecordManagebook_IORecordID` (`IORecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkTimeseries` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `TimeseriesID` varchar(64) NULL,
  `CarTypeID` varchar(64) NULL,
  `EnterGateID` varchar(64) NULL,
  `EnterImage` varchar(255) NULL,
  `ExitGateID` varchar(64) NULL,
  `ExitImage` varchar(255) NULL,
  `InGateName` varchar(100) NULL,
  `IORecordID` varchar(64) NULL,
  `OutGateName` varchar(100) NULL,
  `EnterTime` datetime NULL,
  `ExitTime` datetime NULL,
  `IsExit` tinyint(1) NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkTimeseries_TimeseriesID` (`TimeseriesID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- IsUpload: upload flag set by SystemSettingWin.
CREATE TABLE IF NOT EXISTS `ParkOrder` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarderateID` varchar(64) NULL,
  `CarTypeID` varchar(64) NULL,
  `CarTypeName` varchar(100) NULL,
  `EmployeeName` varchar(100) NULL,
  `EmpRemark` varchar(100) NULL,
  `Operator` varchar(100) NULL,
  `OrderNo` varchar(100) NULL,
  `PKID` varchar(64) NULL,
  `PKLot` varchar(100) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `TagID` varchar(64) NULL,
  `UserID` varchar(64) NULL,
  `EntranceTime` datetime NULL,
  `ExitTime` datetime NULL,
  `OrderTime` datetime NULL,
  `PayTime` datetime NULL,
  `Amount` decimal(18,2) NULL DEFAULT 0.00,
  `DiscountAmount` decimal(18,2) NULL DEFAULT 0.00,
  `PayAmount` decimal(18,2) NULL DEFAULT 0.00,
  `UnPayAmount` decimal(18,2) NULL DEFAULT 0.00,
  `ReleaseType` int NULL DEFAULT 0,
  `RenewalMonth` int NULL DEFAULT 0,
  `Status` int NULL DEFAULT 0,
  `PayWay` int NULL DEFAULT 0,
  `OrderSource` int NULL DEFAULT 0,
  `OrderType` int NULL DEFAULT 0,
  `CashMoney` decimal(18,2) NULL DEFAULT 0.00,
  `CashTime` int NULL DEFAULT 0,
  `NewUsefulDate` datetime NULL,
  `NewUserBegin` datetime NULL,
  `NewMoney` decimal(18,2) NULL DEFAULT 0.00,
  `OldMoney` decimal(18,2) NULL DEFAULT 0.00,
  `IsUpload` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkOrder_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkorderExpand` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkorderExpand_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkEvent` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `CarModelName` varchar(100) NULL,
  `CarTypeID` varchar(64) NULL,
  `CarTypeName` varchar(100) NULL,
  `GateID` varchar(64) NULL,
  `GateName` varchar(100) NULL,
  `IORecordID` varchar(64) NULL,
  `Operator` varchar(100) NULL,
  `PictureName` varchar(100) NULL,
  `PlateNumber` varchar(100) NULL,
  `RecTime` datetime NULL,
  `EventID` int NULL DEFAULT 0,
  `OperatorID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkEvent_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkChangeshiftrecord` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `BoxID` varchar(64) NULL,
  `UserID` varchar(64) NULL,
  `UserName` varchar(100) NULL,
  `EndWorkTime` datetime NULL,
  `StartWorkTime` datetime NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkChangeshiftrecord_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkOutetcInfo` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `OnlineNoticeFailOrder` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkBoxDetection` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkDeviceDetection` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `WX_LockCar` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysUser` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `AddUserRecordId` varchar(64) NULL,
  `CPID` varchar(64) NULL,
  `EditVisitorCarModelID` varchar(64) NULL,
  `Password` varchar(100) NULL,
  `UserAccount` varchar(100) NULL,
  `UserName` varchar(100) NULL,
  `IsDefaultUser` int NULL DEFAULT 0,
  `DisPlayFeeScale` decimal(18,2) NULL DEFAULT 0.00,
  PRIMARY KEY (`ID`),
  KEY `IX_SysUser_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysRoles` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CPID` varchar(64) NULL,
  `RoleName` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_SysRoles_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysRoleAuthorize` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `ModuleID` varchar(64) NULL,
  `ModuleName` varchar(100) NULL,
  `ParentID` varchar(64) NULL,
  `RoleID` varchar(64) NULL,
  `IsSystemDefault` tinyint(1) NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_SysRoleAuthorize_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysUserRolesMapping` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `RoleID` varchar(64) NULL,
  `UserRecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_SysUserRolesMapping_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysScope` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `ASID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_SysScope_ASID` (`ASID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysScopeAuthorize` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `ASDID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_SysScopeAuthorize_ASDID` (`ASDID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SysUserScopeMapping` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_SysUserScopeMapping_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VisitorInfo` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `CertifNo` varchar(100) NULL,
  `Email` varchar(100) NULL,
  `FromDeptName` varchar(100) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `ToDeptName` varchar(100) NULL,
  `ToEmpName` varchar(100) NULL,
  `VID` varchar(64) NULL,
  `VisitorMobilePhone` varchar(100) NULL,
  `VisitorName` varchar(100) NULL,
  `VisitorNo` varchar(100) NULL,
  `Amount` decimal(18,2) NULL DEFAULT 0.00,
  `PayAmount` decimal(18,2) NULL DEFAULT 0.00,
  `UnPayAmount` decimal(18,2) NULL DEFAULT 0.00,
  `BeginDate` datetime NULL,
  `EndDate` datetime NULL,
  `VisitorCount` int NULL DEFAULT 0,
  `VisitorState` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_VisitorInfo_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VisitorInfoPhoto` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `PhotoData` longtext NULL,
  `VisitorID` varchar(64) NULL,
  `PhotoFilePath` varchar(500) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_VisitorInfoPhoto_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkVisitor` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `VID` varchar(64) NULL,
  `VisitorID` varchar(64) NULL,
  `AlreadyVisitorCount` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkVisitor_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VisitorDevGrant` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `GrantID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_VisitorDevGrant_GrantID` (`GrantID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorArea` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `AreaID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorArea_AreaID` (`AreaID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorGate` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordId` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorGate_RecordId` (`RecordId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorDevice` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `DeviceID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorDevice_DeviceID` (`DeviceID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorDeviceParam` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorDeviceParam_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorDevGrant` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `GrantID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorDevGrant_GrantID` (`GrantID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorEmployee` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `EmpID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorEmployee_EmpID` (`EmpID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorEmployeeFollow` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordId` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorEmployeeFollow_RecordId` (`RecordId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorEmployeePhoto` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `EmpID` varchar(64) NULL,
  `PhotoData` longtext NULL,
  `PhotoFilePath` varchar(500) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorEmployeePhoto_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorEvent` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorEvent_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DoorTimePeriod` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DoorTimePeriod_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DmDevParam` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DmDevParam_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DmPeriod` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DmPeriod_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DmTempLmt3` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_DmTempLmt3_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DmWeekLmt3` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `HaveUpdate` int NOT NULL DEFAULT 0,
  `LastUpdateTime` datetime NULL DEFAULT CURRENT_TIMESTAMP,
  `DataStatus` int NOT NULL DEFAULT 0,
  `RecordID` varchar(64) NULL,
  `DeviceID` varchar(64) NULL,
  `ChildID` int NULL DEFAULT 0,
  `LmtIndex1` int NULL DEFAULT 0,
  `LmtIndex2` int NULL DEFAULT 0,
  `LmtIndex3` int NULL DEFAULT 0,
  `LmtIndex4` int NULL DEFAULT 0,
  `LmtIndex5` int NULL DEFAULT 0,
  `LmtIndex6` int NULL DEFAULT 0,
  `LmtIndex7` int NULL DEFAULT 0,
  `LmtIndex8` int NULL DEFAULT 0,
  `LmtIndex9` int NULL DEFAULT 0,
  `LmtIndex10` int NULL DEFAULT 0,
  `LmtIndex11` int NULL DEFAULT 0,
  `LmtIndex12` int NULL DEFAULT 0,
  `LmtIndex13` int NULL DEFAULT 0,
  `LmtIndex14` int NULL DEFAULT 0,
  `LmtIndex15` int NULL DEFAULT 0,
  `LmtIndex16` int NULL DEFAULT 0,
  `LmtIndex17` int NULL DEFAULT 0,
  `LmtIndex18` int NULL DEFAULT 0,
  `LmtIndex19` int NULL DEFAULT 0,
  `LmtIndex20` int NULL DEFAULT 0,
  `LmtIndex21` int NULL DEFAULT 0,
  `LmtIndex22` int NULL DEFAULT 0,
  `LmtIndex23` int NULL DEFAULT 0,
  `LmtIndex24` int NULL DEFAULT 0,
  `LmtIndex25` int NULL DEFAULT 0,
  `LmtIndex26` int NULL DEFAULT 0,
  `LmtIndex27` int NULL DEFAULT 0,
  `LmtIndex28` int NULL DEFAULT 0,
  `LmtIndex29` int NULL DEFAULT 0,
  `LmtIndex30` int NULL DEFAULT 0,
  `LmtIndex31` int NULL DEFAULT 0,
  `LmtIndex32` int NULL DEFAULT 0,
  `LmtIndex33` int NULL DEFAULT 0,
  `LmtIndex34` int NULL DEFAULT 0,
  `LmtIndex35` int NULL DEFAULT 0,
  `LmtIndex36` int NULL DEFAULT 0,
  `LmtIndex37` int NULL DEFAULT 0,
  `LmtIndex38` int NULL DEFAULT 0,
  `LmtIndex39` int NULL DEFAULT 0,
  `LmtIndex40` int NULL DEFAULT 0,
  `WeekType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_DmWeekLmt3_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;


-- ===== Written by the services only =====
CREATE TABLE IF NOT EXISTS `BaseParkinfoExpand` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `PKID` varchar(64) NULL,
  `ChargeTotalNum` int NULL DEFAULT 0,
  `IntrinsicTotalNum` int NULL DEFAULT 0,
  `OpenBerthNum` int NULL DEFAULT 0,
  `ParkingLocate` int NULL DEFAULT 0,
  `ParkingPattern` int NULL DEFAULT 0,
  `ParkingType` int NULL DEFAULT 0,
  `PriceType` int NULL DEFAULT 0,
  `TempTotalNum` int NULL DEFAULT 0,
  `TotalBerthNum` int NULL DEFAULT 0,
  `VisitorTotalNum` int NULL DEFAULT 0,
  `AreaCode` varchar(100) NULL,
  `BmapX` varchar(100) NULL,
  `BmapY` varchar(100) NULL,
  `FeeScale` varchar(100) NULL,
  `GmapX` varchar(100) NULL,
  `GmapY` varchar(100) NULL,
  `OpenTime` varchar(100) NULL,
  `RegionCode` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_BaseParkinfoExpand_PKID` (`PKID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkGateExpand` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `GateID` varchar(64) NULL,
  `AdminCompany` varchar(100) NULL,
  `AdminContact` varchar(100) NULL,
  `AdminMobile` varchar(100) NULL,
  `AreaCode` varchar(100) NULL,
  `Contact` varchar(100) NULL,
  `Latitude` varchar(100) NULL,
  `Longitude` varchar(100) NULL,
  `Mobile` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkGateExpand_GateID` (`GateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- StartTime/EndTime are times of day as HH:mm:ss text (GateInOutRuleWin).
CREATE TABLE IF NOT EXISTS `ParkGateIOTime` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `GateID` varchar(64) NULL,
  `EndTime` varchar(8) NULL,
  `RuleDate` datetime NULL,
  `StartTime` varchar(8) NULL,
  `InOutState` int NULL DEFAULT 0,
  `RuleType` int NULL DEFAULT 0,
  `WeekIndex` int NULL DEFAULT 0,
  `CarTypeID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkGateIOTime_GateID` (`GateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkCarBit` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `Address` varchar(100) NULL,
  `CarBitNo` varchar(100) NULL,
  `GroupID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `CarBitLocation` int NULL DEFAULT 0,
  `CarBitType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkCarBit_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `FamilyCar` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `CarModelID` varchar(64) NULL,
  `FamilyName` varchar(100) NULL,
  `FamilyTelephone` varchar(100) NULL,
  `FCIONID` varchar(64) NULL,
  `PlateNumber` varchar(100) NULL,
  `Remark` varchar(500) NULL,
  `NumOutIsIn` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_FamilyCar_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `FamilyCarInOutNum` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `GID` varchar(64) NULL,
  `PKID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `EndDate` datetime NULL,
  `InOutNum` int NULL DEFAULT 0,
  `StartDate` datetime NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_FamilyCarInOutNum_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `VisitorAccount` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `DeptID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `AccountID` varchar(64) NULL,
  `AccountName` varchar(100) NULL,
  `AccountPwd` varchar(100) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_VisitorAccount_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ThirdpartyDockSetting` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `DockName` varchar(100) NULL,
  `Param1` text NULL,
  `Param2` text NULL,
  `Param3` text NULL,
  `Param4` text NULL,
  `Param5` text NULL,
  `ParamsInfos` text NULL,
  `PKID` varchar(64) NULL,
  `Remark` varchar(500) NULL,
  `URL` varchar(255) NULL,
  `DockType` int NULL DEFAULT 0,
  `Port` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ThirdpartyDockSetting_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ParkInterim` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `EndInterimTime` datetime NULL,
  `StartInterimTime` datetime NULL,
  `IORecordID` varchar(64) NULL,
  PRIMARY KEY (`ID`),
  KEY `IX_ParkInterim_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- `Describe` is a reserved word: write it in backquotes in SQL.
CREATE TABLE IF NOT EXISTS `OperateLog` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `RecordID` varchar(64) NULL,
  `OperatorName` varchar(100) NULL,
  `Operator` varchar(100) NULL,
  `Describe` varchar(2000) NULL,
  `OperateTime` datetime NULL,
  `PlateNumber` varchar(50) NULL,
  `ModuleName` varchar(100) NULL,
  `TableName` varchar(100) NULL,
  `OperateType` int NULL DEFAULT 0,
  `LogFrom` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_OperateLog_RecordID` (`RecordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Charging-bay occupation records; PayWayName comes from the orders of the IO record.
CREATE TABLE IF NOT EXISTS `ChargeSeizeSeatFee` (
  `ID` bigint NOT NULL AUTO_INCREMENT,
  `iorecordId` varchar(64) NULL,
  `enterImage` varchar(255) NULL,
  `PayWayName` varchar(100) NULL,
  `plateNo` varchar(50) NULL,
  `enterTime` datetime NULL,
  `leaveTime` datetime NULL,
  `leaveImage` varchar(255) NULL,
  `camerIp` varchar(50) NULL,
  `chargeEnd` datetime NULL,
  `chargeStart` datetime NULL,
  `eventTypeName` varchar(50) NULL,
  `parkId` varchar(64) NULL,
  `preChargeTimeout` int NULL DEFAULT 0,
  `preLeaveTimeout` int NULL DEFAULT 0,
  `totalTimeout` int NULL DEFAULT 0,
  `totalTimeoutFee` decimal(18,2) NULL DEFAULT 0.00,
  `zoneId` varchar(64) NULL,
  `eventType` int NULL DEFAULT 0,
  PRIMARY KEY (`ID`),
  KEY `IX_ChargeSeizeSeatFee_iorecordId` (`iorecordId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
