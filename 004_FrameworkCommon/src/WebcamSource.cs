using DirectShowLib;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace Framework.Common
{
    /// <summary>
    /// Opens the first video capture device, routes it through a sample grabber into a null
    /// renderer and raises FrameReady with a new Bitmap for every buffer. The graph starts running
    /// from the constructor.
    /// </summary>
    public class WebcamSource : ISampleGrabberCB
    {

        #region Public event FrameReady
        public event FrameReadyEventHandler FrameReady;
        #endregion

        private ICaptureGraphBuilder2 myCaptureGraphBuilder;
        private ISampleGrabber mySampleGrabber;
        private FilterGraph myFilterGraph;
        private IBaseFilter mySourceFilter;

        private int videoWidth;
        private int videoHeight;
        private int videoStride;
        private double framerate;
        private DateTime lastFrameTime;
        private IGraphBuilder GraphBuilder { get { return (IGraphBuilder)myFilterGraph; } }
        private IMediaControl MediaControl { get { return (IMediaControl)myFilterGraph; } }
        private IMediaEventEx MediaEventEx { get { return (IMediaEventEx)myFilterGraph; } }
        private IMediaFilter MediaFilter { get { return (IMediaFilter)myFilterGraph; } }
        private IMediaPosition MediaPosition { get { return (IMediaPosition)myFilterGraph; } }
        private IMediaSeeking MediaSeeking { get { return (IMediaSeeking)myFilterGraph; } }

        public WebcamSource()
        {
            int hr = 0;

            // Every graph interface property below casts this one object, so it must exist before
            // any of them is used.
            myFilterGraph = new FilterGraph();

            // Set up GrabberVideo callback, for video data
            AMMediaType mt = new AMMediaType();
            mt.majorType = MediaType.Video;
            // Asking for RGB24 makes the grabber deliver 3 bytes per pixel, which is what BufferCB
            // copies into a Format24bppRgb bitmap.
            mt.subType = MediaSubType.RGB24;
            mt.formatType = FormatType.VideoInfo;

            // Set up sample grabber
            mySampleGrabber = (ISampleGrabber)new SampleGrabber();
            IBaseFilter baseGrabFlt = (IBaseFilter)mySampleGrabber;
            mySampleGrabber.SetMediaType(mt);
            // SetMediaType has already taken what it needs, so the local type is freed here to
            // avoid leaking its format block.
            DsUtils.FreeAMMediaType(mt); mt = null;
            mySampleGrabber.SetBufferSamples(true);

            // Set up GrabberVideo callback
            mySampleGrabber.SetCallback(this, 1);

            // Set up NullRenderer
            IBaseFilter nullrend = (IBaseFilter)new NullRenderer();

            // Get video capture device
            IEnumMoniker classesEnum = null;
            // Only one moniker is fetched, so only the first enumerated camera is ever used.
            IMoniker[] moniker = new IMoniker[1];
            IntPtr none = IntPtr.Zero;
            // Create the system device enumerator
            ICreateDevEnum systemdevices = (ICreateDevEnum)new CreateDevEnum();
            // Create an enumerator for video capture devices
            DsError.ThrowExceptionForHR(systemdevices.CreateClassEnumerator(FilterCategory.VideoInputDevice, out classesEnum, CDef.None));
            // The device enumerator is released as soon as the class enumerator exists; it is not
            // needed after that.
            Marshal.ReleaseComObject(systemdevices);
            // If there are no enumerators for the requested type, then 
            // CreateClassEnumerator will succeed, but classEnum will be NULL
            if (classesEnum == null)
            {
                throw new ApplicationException("No video capture device was detected.\r\n\r\n" +
                    "This sample requires a video capture device, such as a USB WebCam,\r\n" +
                    "to be installed and working properly.  The sample will now close.");
            }
            else
            {
                // Next returns nonzero when no moniker came back, for example when the enumerator
                // is empty, so moniker[0] would otherwise be null.
                if (classesEnum.Next(moniker.Length, moniker, none) != 0)
                {
                    throw new ApplicationException("Unable to access video capture device!");
                }

                // Make sure we get an video devicefilter
                Guid iid = typeof(IBaseFilter).GUID;
                moniker[0].BindToObject(null, null, ref iid, out object source);

                // Both COM objects are released once the filter is bound; the bound source filter
                // stays referenced through the graph.
                Marshal.ReleaseComObject(moniker[0]); Marshal.ReleaseComObject(classesEnum);

                // Get the SourceFilter
                IBaseFilter sourceFilter = (IBaseFilter)source;
                mySourceFilter = sourceFilter;

                // Add Capture filter to our graph.
                GraphBuilder.AddFilter(sourceFilter, "SourceFilter");

                // Add Sample Grabber to our graph.
                GraphBuilder.AddFilter(baseGrabFlt, "SampleGrabber");

                // Hook up the graph using smart tee filter.
                myCaptureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
                // The capture builder must be given the graph before RenderStream, or it would
                // build its own graph.
                hr = myCaptureGraphBuilder.SetFiltergraph(GraphBuilder);

                // Add the NullRenderer to our graph
                GraphBuilder.AddFilter(nullrend, "NullRenderer");

                // Connect Graph. myCaptureGraphBuilder uses SmartTee video
                // capture filter so that both main video stream, and still pin
                // stream flows through it to our Sample Grabber
                hr = myCaptureGraphBuilder.RenderStream(null, null,
                    sourceFilter, baseGrabFlt, nullrend);

                // A failed first attempt triggers one retry by media type; the result of the retry
                // is not checked.
                if (hr != 0)
                {
                    // Fall back on connecting the video stream by media type.
                    hr = myCaptureGraphBuilder.RenderStream(null,
                        MediaType.Video, sourceFilter, baseGrabFlt, nullrend);
                }
            }

            // Read current media type
            AMMediaType mt2 = new AMMediaType();
            //no frame grabbed yet...
            mySampleGrabber.GetConnectedMediaType(mt2);
            // The size fields below are read from a VIDEOINFOHEADER, so any other format, or a
            // missing format block, cannot be parsed.
            if ((mt2.formatType != FormatType.VideoInfo) || (mt2.formatPtr == IntPtr.Zero))
            {
                throw new Exception("Format type incorrect");
            }

            // Grab the size info
            VideoInfoHeader vih = new VideoInfoHeader();
            Marshal.PtrToStructure(mt2.formatPtr, vih);
            this.videoHeight = vih.BmiHeader.Height;
            this.videoWidth = vih.BmiHeader.Width;
            // Bytes per row. For example, 640x480 RGB24 has ImageSize 921600, and 921600 / 480 =
            // 1920, which is 640 * 3. A height of 0 throws here.
            this.videoStride = vih.BmiHeader.ImageSize / videoHeight;
            if (vih.AvgTimePerFrame == 0)
            { this.framerate = 0; }
            else
            {
                // AvgTimePerFrame is in 100 ns units, so 10,000,000 divided by it gives frames per
                // second. For example, 333333 gives 30.
                this.framerate = Convert.ToInt32(10000000 / vih.AvgTimePerFrame);
            }
            DsUtils.FreeAMMediaType(mt2);
            mt2 = null;

            // Capture starts as soon as construction succeeds; callers do not need to call Play.
            Play();
        }

        /// <summary>
        /// Sample grabber callback that runs on a DirectShow thread. Any exception is written to
        /// the console and swallowed, so the graph keeps running.
        /// </summary>
        public int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen)
        {
            try
            {
                // The native buffer is valid only during this call, so it is copied into managed
                // memory first.
                byte[] tempBuffer = new byte[BufferLen];
                Marshal.Copy(pBuffer, tempBuffer, 0, tempBuffer.Length);

                Bitmap b = new Bitmap(videoWidth, videoHeight, PixelFormat.Format24bppRgb);
                BitmapData bmData = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, b.PixelFormat);
                IntPtr pNative = bmData.Scan0;
                // Exactly width * height * 3 bytes are copied. This matches only when rows have no
                // padding, and it needs BufferLen to be at least that size.
                Marshal.Copy(tempBuffer, 0, pNative, videoWidth * videoHeight * 3);
                b.UnlockBits(bmData);
                // RGB24 DIBs are stored bottom-up. Rotating by 180 degrees and flipping on X is
                // the same as a vertical flip, which puts the image upright.
                b.RotateFlip(RotateFlipType.Rotate180FlipX);
                // The Bitmap is handed to handlers and is never disposed here, so the handler owns
                // it.
                if (FrameReady != null)
                    FrameReady(this, b, 0, 0); //triggers my frame ready event
            }
            catch (Exception e)
            {
                //无法连接摄像头
                System.Console.WriteLine("Web Cam Exeception! Ex=" + e.Message);
            }
            // Updated even when the frame failed, so this marks the last callback, not the last
            // good frame.
            lastFrameTime = DateTime.Now;
            return 0;
        }

        /// <summary>
        /// Only BufferCB is used because SetCallback was given mode 1, so this is never expected to
        /// run.
        /// </summary>
        public int SampleCB(double SampleTime, IMediaSample pSample)
        {
            return 1;
        }

        /// <summary>
        /// The graph is paused, Abort is called, and Stop is queued to the thread pool without
        /// waiting, so Stop, which also releases the COM objects, may run after this returns.
        /// </summary>
        public void Dispose()
        {
            // Stop the graph
            this.MediaControl.Pause();
            this.GraphBuilder.Abort();
            ThreadPool.QueueUserWorkItem(new WaitCallback(Stop));
        }

        public void Pause()
        {
            this.MediaControl.Pause();
        }

        public void Play()
        {
            this.MediaControl.Run();
        }

        private void Stop(object stateinfo)
        {
            this.MediaControl.Stop();
            mySampleGrabber.SetCallback(null, 1);
            Marshal.ReleaseComObject(mySourceFilter);
            Marshal.ReleaseComObject(myCaptureGraphBuilder);
            Marshal.ReleaseComObject(mySampleGrabber);
            Marshal.ReleaseComObject(myFilterGraph);
        }

        /// <summary>
        /// The position argument is ignored; the result is the local time of the last callback.
        /// </summary>
        public string StringForPosition(double position)
        {
            return this.lastFrameTime.ToString("dd/MM/yyyy hh:mm:ss.ff");
        }
    }
}
