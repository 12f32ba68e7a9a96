/*
 * Command set parallel to IController. Its voice and display calls return nothing, and its only
 * event, SendTransSerialPort, carries a byte array.
 */
using System;
using Common.Entities;

namespace Framework.Common.Interface
{
    public interface ITransController
    {
        void CloseShowTime();
        /// <summary>
        /// Subscribers receive byte arrays. Unlike IController, this interface declares no
        /// heartbeat, gate or card events.
        /// </summary>
        event DelegateSendTransSerialPort SendTransSerialPort;
        /// <summary>
        /// Takes a QR code type, which the IController version lacks.
        /// </summary>
        void ScanQRCodeInOut(DateTime dateTime, string domain, string parkingID, string gateID, int qrcoedType);
        void ScanQRPay(string domain, string parkID, string plateNumber, string gateID, int qrcoedType);
        void VolChargeMoney(decimal money);
        void VolChargeMoney(string platenumber, decimal money, int hours, int mintue);
        void VolBlance(decimal money);
        void VolPlate(string platenumber);
        void VolWelcome();
        void VolWelcome(string platenumber);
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
        /// Adds disPlayMode before the optional arguments, so positional calls written for
        /// IController.ShowLed do not line up.
        /// </summary>
        void ShowLed(string ledstring, int ledNum, int timeNum, int disPlayMode, int color = 0, int entermode = -1, int exitMode = -1, int fontsize = 3);
        void LedFreeShow(int ledNum, string ledstr, int color, int entermode, int exitMode, int disPlayMode, int fontsize = 3);
        void VolCustom(string str);
        void SetVolSize(int size);
        void SyncDateTime(DateTime dt);
        /// <summary>
        /// Takes no plate or amount, unlike IController.SendCustomQRCode, but adds a QR code type.
        /// </summary>
        void SendCustomQRCode(string qrcode, string msg, int color, int qrcodeType);
        void ShowCarbitMsg(int ledNum, string ledstr, int color, int entermode, int exitMode, int disPlayMode, int fontsize);
        /// <summary>
        /// Declared only here; IController has no counterpart.
        /// </summary>
        void OpenLight(int times);
        void VolNoPass();
        void SetLightOpen(TimeSpan satrt, TimeSpan endtime);
    }
}
