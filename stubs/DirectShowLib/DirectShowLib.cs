// Stand-in for DirectShowLib, the DirectShow (COM, Windows) wrapper, holding only the members that
// Framework.Common's WebcamSource calls. It is a machine without a camera: the device enumerator
// answers S_FALSE with no class enumerator, as DirectShow does for an empty category, and no graph
// is ever built or run. WebcamSource's constructor then stops at Marshal.ReleaseComObject, which
// refuses this managed enumerator (ArgumentException), before its own no-device branch.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public enum CDef { None = 0 }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
    }

    /// <summary>The fields WebcamSource reads; never filled, as no format block is ever connected.</summary>
    public struct BitmapInfoHeader
    {
        public int Width;
        public int Height;
        public int ImageSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public static class DsError
    {
        /// <summary>Throws the exception of a failing HRESULT (below zero).</summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) { Marshal.ThrowExceptionForHR(hr); }
        }
    }

    public static class DsUtils
    {
        /// <summary>Frees the format block of a media type and clears it.</summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType.formatPtr != IntPtr.Zero) { Marshal.FreeCoTaskMem(mediaType.formatPtr); }
            mediaType.formatPtr = IntPtr.Zero;
        }
    }

    public interface IBaseFilter { }
    public interface IMediaSample { }
    public interface IMediaEventEx { }
    public interface IMediaFilter { }
    public interface IMediaPosition { }
    public interface IMediaSeeking { }

    public interface IMoniker
    {
        void BindToObject(object pbc, IMoniker pmkToLeft, ref Guid riidResult, out object ppvResult);
    }

    public interface IEnumMoniker
    {
        int Next(int celt, IMoniker[] rgelt, IntPtr pceltFetched);
    }

    public interface ICreateDevEnum
    {
        int CreateClassEnumerator(Guid type, out IEnumMoniker enumMoniker, CDef flags);
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter filter, string name);
        int Abort();
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int Stop();
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder graph);
        int RenderStream(Guid? pinCategory, Guid? mediaType, object source, IBaseFilter compressor, IBaseFilter renderer);
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double sampleTime, IMediaSample sample);
        int BufferCB(double sampleTime, IntPtr buffer, int bufferLen);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType mediaType);
        int SetBufferSamples(bool bufferThem);
        int SetCallback(ISampleGrabberCB callback, int whichMethodToCallback);
        int GetConnectedMediaType(AMMediaType mediaType);
    }

    /// <summary>
    /// The system device enumerator of a machine with no video input device: as DirectShow does
    /// for an empty category, it succeeds with S_FALSE and gives no enumerator.
    /// </summary>
    public class CreateDevEnum : ICreateDevEnum
    {
        private const int S_FALSE = 1;

        public int CreateClassEnumerator(Guid type, out IEnumMoniker enumMoniker, CDef flags)
        {
            enumMoniker = null;
            return S_FALSE;
        }
    }

    /// <summary>
    /// A sample grabber that accepts its settings (S_OK); with no source filter it is never
    /// connected, so it never calls back.
    /// </summary>
    public class SampleGrabber : ISampleGrabber, IBaseFilter
    {
        private const int S_OK = 0;
        private const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);

        public int SetMediaType(AMMediaType mediaType) { return S_OK; }

        public int SetBufferSamples(bool bufferThem) { return S_OK; }

        public int SetCallback(ISampleGrabberCB callback, int whichMethodToCallback) { return S_OK; }

        public int GetConnectedMediaType(AMMediaType mediaType) { return VFW_E_NOT_CONNECTED; }
    }

    public class NullRenderer : IBaseFilter { }

    /// <summary>Never reached: no graph is built without a device.</summary>
    public class FilterGraph { }

    /// <summary>Never reached: no graph is built without a device.</summary>
    public class CaptureGraphBuilder2 { }
}
