/*
 * Contract for a lane controller: voice prompts, LED text, barrier open and close, QR code and
 * ticket output, and offline plate upload. Holders of an implementation subscribe to its four
 * events to receive heartbeat, manual gate, card number and physical number input. Each event's
 * delegate takes the device IP as its first argument.
 */
using System;
using Common.Entities;

namespace Framework.Common.Interface
{
    public interface IController
    {
        /// <summary>
        /// Paired with ClearBKOfflinePlateNumber; both return bool, while most voice methods return
        /// nothing.
        /// </summary>
        bool UploadBKOfflinePlateNumber(string plateNumber, DateTime limitbegin, DateTime limitEnd);
        bool ClearBKOfflinePlateNumber();
        void VolNoPass();
        void ScanQRCodeInOut(DateTime dateTime, string domain, string parkingID, string gateID);
        /// <summary>
        /// Takes the amount and the entry and exit times directly, whereas
        /// ITransController.ScanQRPay takes a QR code type instead.
        /// </summary>
        void ScanQRPay(string domain, string parkID, string plateNumber, string gateid, decimal amount, DateTime indateTime, DateTime outdateTime);
        /// <summary>
        /// Setter and getter for one flag; SetSmartVoice and IsSmartVoice follow the same pattern.
        /// </summary>
        void SetCarBitControl(bool result);
        bool IsCarBitControl();
        bool IsSmartVoice();
        void SetSmartVoice(bool result);
        bool Initialize();
        void VolChargeMoney(decimal money);
        void VolChargeMoney(string platenumber, decimal money, int hours, int mintue);
        void VolBlance(decimal money);
        void VolPlate(string platenumber);
        void VolWelcome();
        void VolWelcome(string platenumber, int days, int days2, BaseCarType baseCarType);
        void GoodBye();
        void GoodBye(string platenumber, int days, int days2, BaseCarType baseCarType);
        void VolRight(DateTime time);
        void VolUnAccredit();
        void VolLocked();
        void VolNoCarbit();
        void VolRestTime(int days);
        void VolWait(string platenumber = "");
        void VolWaitIn(string platenumber, BaseCarType baseCarType);
        void VolOverTime(string PlayPlateNmber);
        void VolLongCar();
        void VolTempCar();
        void VolValueCar();
        void VolOnTimes(int hours, int mins);
        void VolVipCar();
        void VolWelcomeToHome();
        void VolInChargeArea();
        void VolSlowDown();
        /// <summary>
        /// Only the text, LED number and time are required; omitted arguments become color 0, enter
        /// and exit modes -1, and font size 3.
        /// </summary>
        bool ShowLed(string ledstring, int ledNum, int timeNum, int color = 0, int entermode = -1, int exitMode = -1, int fontsize = 3);
        bool OpenRoadGate();
        bool CloseRoadGate();
        bool LedFreeShow(int ledNum, string ledstr, int color, int entermode, int exitMode, int fontsize = 3);
        bool PassType(int type);
        void VolCustom(string str);
        void SetVolSize(int size);
        void SyncDateTime(DateTime dt);
        bool ReDownloadFreeShow(int ledNum, string ledstr, int color, int enterMode, int exitMode, int fontsize = 3);
        /// <summary>
        /// Plate and amount are optional, defaulting to an empty string and 0.
        /// </summary>
        void SendCustomQRCode(string qrCode, string msg, int color, string platenumber = "", decimal amount = 0m);
        bool ShowCarbitMsg(int ledNum, string ledstr, int color, int entermode, int exitMode, int fontsize);
        event HeartChangedHandle HeartChanged;
        event HandGateEvent HandGateEventArrived;
        event ReadCardNoEvent ReadCardNoArrived;
        event ReadPhysicsNoHandle ReadPhysicsNoArrived;
        void CloseShowTime();
        void SetLightOpen(TimeSpan satrt, TimeSpan endtime);
        void PrintTicket(string parkingName, string telphone, string qrCode, string platenumber, string intime, string outtime, string stoptime, decimal amount = 0m);
    }
}
