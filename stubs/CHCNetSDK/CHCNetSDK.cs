// Stand-in for CHCNetSDK, the P/Invoke wrapper of a network video recorder SDK (native DLLs that no
// registry serves), written from its one caller, 001's VideoPlaybackControl. It acts as a recorder
// that cannot be reached: the SDK starts, every login fails with error 7 (connection failed), and
// calls that need a login or a playback handle fail with error 12 (wrong call order).
using System;

public static class CHCNetSDK
{
    public const uint NET_DVR_PLAYSTART = 1;
    public const uint NET_DVR_PLAYPAUSE = 3;
    public const uint NET_DVR_PLAYRESTART = 4;
    public const uint NET_DVR_PLAYFAST = 5;
    public const uint NET_DVR_PLAYSLOW = 6;
    public const uint NET_DVR_PLAYNORMAL = 7;
    public const uint NET_DVR_PLAYSTARTAUDIO = 9;
    public const uint NET_DVR_PLAYSTOPAUDIO = 10;
    public const uint NET_DVR_PLAYGETPOS = 13;

    private const uint NET_DVR_NETWORK_FAIL_CONNECT = 7;
    private const uint NET_DVR_ORDER_ERROR = 12;

    [ThreadStatic]
    private static uint lastError;

    /// <summary>What a login reports about the device (the caller reads nothing of it).</summary>
    public struct NET_DVR_DEVICEINFO_V30
    {
    }

    public struct NET_DVR_TIME
    {
        public int dwYear;
        public int dwMonth;
        public int dwDay;
        public int dwHour;
        public int dwMinute;
        public int dwSecond;
    }

    public struct NET_DVR_STREAM_INFO
    {
        public uint dwChannel;
    }

    public struct NET_DVR_VOD_PARA
    {
        public uint dwSize;
        public NET_DVR_STREAM_INFO struIDInfo;
        public NET_DVR_TIME struBeginTime;
        public NET_DVR_TIME struEndTime;
        public IntPtr hWnd;
    }

    public static bool NET_DVR_Init()
    {
        lastError = 0;
        return true;
    }

    /// <summary>No log is written: the stand-in has nothing to log.</summary>
    public static bool NET_DVR_SetLogToFile(int nLogLevel, string strLogDir, bool bAutoDel)
    {
        return true;
    }

    /// <summary>No recorder answers: returns -1 (no user id).</summary>
    public static int NET_DVR_Login_V30(string sDVRIP, int wDVRPort, string sUserName, string sPassword, ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo)
    {
        return Fail(NET_DVR_NETWORK_FAIL_CONNECT, -1);
    }

    public static bool NET_DVR_Logout(int lUserID)
    {
        return Fail(NET_DVR_ORDER_ERROR, false);
    }

    public static int NET_DVR_PlayBackByTime_V40(int lUserID, ref NET_DVR_VOD_PARA pVodPara)
    {
        return Fail(NET_DVR_ORDER_ERROR, -1);
    }

    public static bool NET_DVR_PlayBackControl_V40(int lPlayHandle, uint dwControlCode, IntPtr lpInBuffer, uint dwInValueLen, IntPtr lpOutBuffer, ref uint lpOutValueLen)
    {
        return Fail(NET_DVR_ORDER_ERROR, false);
    }

    public static bool NET_DVR_StopPlayBack(int lPlayHandle)
    {
        return Fail(NET_DVR_ORDER_ERROR, false);
    }

    public static uint NET_DVR_GetLastError()
    {
        return lastError;
    }

    private static T Fail<T>(uint error, T result)
    {
        lastError = error;
        return result;
    }
}
