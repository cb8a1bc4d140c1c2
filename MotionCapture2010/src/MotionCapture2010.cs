/*
 * A WinForms user control that drives two capture engines behind one set of MCAP_ fields and
 * methods. axVideoCapX1 serves local devices, a hidden axVideoCapX2 recompresses files for
 * trimming, and axVideoGrabberNET1 serves network camera URLs. MCAP_ConnectCameraDouble picks the
 * engine from the sign of the camera index and records the choice in videoGrabberIsConnected, and
 * the capture, pause, resume, end and stats calls branch on that flag. Grabber commands finish
 * asynchronously, so its event handlers write MCAP_CaptureState and waitForIPCamera pumps messages
 * until the wanted state appears. Mouse and key events from the local control are rescaled to
 * video pixels and raised again as this control's own events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using AxVIDEOCAPXLib;
using AxVidgrab_NET;
using Vidgrab_NET;


namespace MotionCapture2010
{
    /// <summary>
    /// Hosts read results through the public MCAP_ fields after calling the matching MCAP_ method,
    /// because most methods return nothing and leave their results in those fields. A connect call
    /// must come first: the capture, format and discovery methods check the connected state, and
    /// most of them do nothing or return -1 or false when no engine is connected.
    /// </summary>
    public class MotionCapture2010 : UserControl
    {
        /// <summary>
        /// The order of construction matters. The child controls must exist before anything
        /// configures them, the grabber defaults must be written before the specific overrides
        /// below, and the device lists are read from axVideoCapX1 only after its configuration is
        /// done.
        /// </summary>
        public MotionCapture2010()
        {
            InitializeComponent();
            // This has to run before the assignments that follow. It sets RecordingCanPause to
            // false, RecordingInNativeFormat to true and IPCameraURL to empty, and the lines below
            // overwrite the first two with the values this control needs. Moving this call later
            // would silently undo them.
            setdefaultVideoGrabberSettings();
            axVideoGrabberNET1.LicenseString = "VIDGRAB_LICENSE_PLACEHOLDER";
            axVideoGrabberNET1.LicenseString = "VIDGRAB_RTSP_LICENSE_PLACEHOLDER";
            axVideoGrabberNET1.SetIPCameraSetting(TxIPCameraSetting.ipisIgnoreMissingPackets, 2000);
            axVideoGrabberNET1.SetIPCameraSetting(TxIPCameraSetting.ipisTransportLayerTimeoutMs, 2000);
            // With asynchronous URL opening, StartPreview returns before the stream is live. That
            // is why connecting and recording wait for the state changes raised by the handlers
            // registered next.
            axVideoGrabberNET1.OpenURLAsync = true;
            // These three handlers are the only code that writes MCAP_CaptureState in response to
            // the grabber. waitForIPCamera depends on them, so removing a subscription makes the
            // matching wait always time out.
            axVideoGrabberNET1.OnPreviewStarted += new System.EventHandler(axVideoGrabberNET1_OnPreviewStarted);
            axVideoGrabberNET1.OnRecordingStarted += new IVideoGrabberNETEvents_OnRecordingStartedEventHandler(axVideoGrabberNET1_OnRecordingStarted);
            axVideoGrabberNET1.OnRecordingPaused += new System.EventHandler(axVideoGrabberNET1_OnRecordingPaused);
            axVideoGrabberNET1.IPCameraURL = "";
            axVideoGrabberNET1.RecordingCanPause = true;
            // The grabber's compressor names are copied into the hidden combo box, which then
            // serves only as an ordered name-to-index table. MCAP_SetCameraCompression looks up
            // names in it later. The box is never added to Controls, so it is not shown.
            AssignListToComboBox(videoGrabberCodecsCB, axVideoGrabberNET1.VideoCompressors, -1);
            // IndexOf returns -1 when that codec is not installed.
            axVideoGrabberNET1.VideoCompressor = videoGrabberCodecsCB.Items.IndexOf("ffdshow Video Codec");
            // Grabber log lines go out through LogMessageEvent, the same channel this class uses
            // for its own timeout and trim errors.
            axVideoGrabberNET1.OnLog += new IVideoGrabberNETEvents_OnLogEventHandler(axVideoGrabberNET1_OnLog);
            axVideoGrabberNET1.RecordingInNativeFormat = false;
            // These are the recording defaults for the grabber. MCAP_ConnectCameraDouble replaces
            // the recording method with time-shifted MP4 for rtsp URLs, sets native format from
            // MCAP_BypassSoftwareCompression, and switches the compression mode between mixed and
            // pass-through.
            axVideoGrabberNET1.RecordingMethod = TxRecordingMethod.rmTraditionalAVI;
            axVideoGrabberNET1.CompressionMode = TxCompressionMode.cmMixed;
            axVideoGrabberNET1.CompressionType = TxCompressionType.ctWithVfWDialog;
            axVideoGrabberNET1.SyncCommands = true;
            // GetTempFileName creates the file. It is removed and ".avi" is appended, giving a
            // name that nothing creates here and that later teardown steps delete.
            videoGrabberTempFile = System.IO.Path.GetTempFileName();
            // File.Delete does not throw for a missing path, so the second delete below succeeds
            // even though the .avi name has never been created.
            System.IO.File.Delete(videoGrabberTempFile);
            videoGrabberTempFile += ".avi";
            System.IO.File.Delete(videoGrabberTempFile);


            // The scale factors depend on both the control size and the video size, so they are
            // recomputed here and also called directly whenever MCAP_VideoWidth or
            // MCAP_VideoHeight change.
            this.Resize += new System.EventHandler(this.MotionCapture2010_Resize);
            // Only the local engine's capture end is forwarded as VideoCaptureEnd. Within this
            // class, no grabber event raises it.
            axVideoCapX1.CaptureEnd += axVideoCapX1_CaptureEnd;
            axVideoCapX2.RecompressProgress += new AxVIDEOCAPXLib._DVideoCapXEvents_RecompressProgressEventHandler(this.axVideoCapX2_RecompressProgress);
            axVideoCapX2.RecompressCompleted += new System.EventHandler(this.axVideoCapX2_RecompressCompleted);
            // The ActiveX control covers this control with DockStyle.Fill, so its input events
            // would never reach the host. These handlers raise them again as this control's own
            // events, in video pixel coordinates.
            axVideoCapX1.KeyPressEvent += new AxVIDEOCAPXLib._DVideoCapXEvents_KeyPressEventHandler(this.axVideoCapX1_KeyPressEvent);
            axVideoCapX1.MouseDownEvent += new AxVIDEOCAPXLib._DVideoCapXEvents_MouseDownEventHandler(this.axVideoCapX1_MouseDownEvent);
            axVideoCapX1.MouseMoveEvent += new AxVIDEOCAPXLib._DVideoCapXEvents_MouseMoveEventHandler(this.axVideoCapX1_MouseMoveEvent);
            axVideoCapX1.MouseUpEvent += new AxVIDEOCAPXLib._DVideoCapXEvents_MouseUpEventHandler(this.axVideoCapX1_MouseUpEvent);

            axVideoCapX1.BackColor = System.Drawing.Color.Black;

            // A value of -1 is what SetBitmapOverlay receives as the alpha level until a caller
            // assigns MCAP_AlphaLevel.
            MCAP_AlphaLevel = -1;

            // The trim engine stays hidden until MCAP_TrimFile shows it. Nothing in this class
            // hides it again afterwards.
            axVideoCapX2.Visible = false;
            axVideoCapX1.Top = 0;
            axVideoCapX1.Left = 0;
            MCAP_ColorFormat = 0;
            // Each entry is a 1-based label followed by the device name. For example, device 0
            // named "USB Camera" gives "Cam1:USB Camera", so a list position is the 0-based
            // camIndex that MCAP_ConnectCamera expects.
            MCAP_CameraList = new List<string>();
            int cam;
            String line;
            for (cam = 0; cam < axVideoCapX1.GetVideoDeviceCount(); cam++)
            {
                line = "Cam";
                line += (cam + 1).ToString();
                line += ":";
                line += axVideoCapX1.GetVideoDeviceName(cam);
                MCAP_CameraList.Add(line);
            }
            // Two fixed entries come first, which is why MCAP_SetAudioDevice subtracts 2 to reach
            // a real audio device index.
            MCAP_AudioDeviceList = new List<string>();
            MCAP_AudioDeviceList.Add("Do Not Record Audio");
            MCAP_AudioDeviceList.Add("Audio Source: Video Capture Device");
            int ad;
            for (ad = 0; ad < axVideoCapX1.GetAudioDeviceCount(); ad++)
            {
                string devAudName = axVideoCapX1.GetAudioDeviceName(ad);
                MCAP_AudioDeviceList.Add("Audio Source: " + devAudName);
            }

            // retrieve the MCAP_CodecList
            MCAP_CodecList = new List<string>();
            // The list position equals the VideoCapX codec index, which MCAP_SetCameraCompression
            // and MCAP_SetCompression take as their argument.
            int codec;
            for (codec = 0; codec < axVideoCapX1.GetVideoCodecCount(); codec++)
            {
                line = axVideoCapX1.GetVideoCodecName(codec);
                MCAP_CodecList.Add(line);
            }

            // The profile names are collected once here and exposed only through MCAP_ProfileList.
            // MCAP_SetCompression and MCAP_SetCameraCompression clear ProfileIndex to -1.
            MCAP_ProfileList = new List<string>();
            int profiles;
            // cam is reused as the loop counter. The profile count is read once, at the start of
            // the loop.
            for (profiles = axVideoCapX1.GetProfileCount(), cam = 0; cam < profiles; cam++)
            {
                line = axVideoCapX1.GetProfileName(cam);
                MCAP_ProfileList.Add(line);
            }
            // The list is created empty here. MCAP_DiscoverSettings clears and refills it rather
            // than creating a new one, so this allocation must exist before any discovery call.
            MCAP_AudioInputList = new List<string>();
        }


        /// <summary>
        /// At 1.0 the coordinates pass through unchanged. After the first Resize the factors become
        /// video size divided by control size, which is 0 while MCAP_VideoWidth and
        /// MCAP_VideoHeight are still 0, so all reported coordinates collapse to 0 until a video
        /// size is known.
        /// </summary>
        double ScaleFactorW = 1d;
        double ScaleFactorH = 1d;
        /// <summary>
        /// This holds the codec chosen through MCAP_SetCameraCompression. Each connect reapplies it
        /// to axVideoCapX1 unless MCAP_BypassSoftwareCompression forces index -1.
        /// </summary>
        public int userCameraCodecIndex = -1;

        /// <summary>
        /// This applies the same scaling as the event handlers to arbitrary mouse arguments. The
        /// button is kept, the click count is forced to 1 and the wheel delta to 0. With a factor
        /// of 2.0, an X of 37 becomes 74.
        /// </summary>
        public MouseEventArgs scaleMouse(MouseEventArgs e)
        {
            int ScaledX = (int)(e.X * ScaleFactorW);
            int ScaledY = (int)(e.Y * ScaleFactorH);
            return new MouseEventArgs(e.Button, 1, ScaledX, ScaledY, 0);
        }
        /// <summary>
        /// Maps control pixels to video pixels. For example, with 1280×720 video in a 640×360
        /// control the factors are 2.0, so a click at (100,50) is reported as (200,100). The
        /// factors are refreshed on Resize and whenever the video size is set.
        /// </summary>
        private void MotionCapture2010_Resize(object sender, EventArgs e)
        {
            // The cast to double keeps the division from being an integer division. With 640×480
            // video in a 754×531 control the factors are about 0.849 and 0.904.
            ScaleFactorW = (double)MCAP_VideoWidth / this.Width;
            ScaleFactorH = (double)MCAP_VideoHeight / this.Height;
        }

        private void axVideoCapX1_MouseUpEvent(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_MouseUpEvent e)
        {

            // The (int) cast truncates toward zero. With a factor of 1.5, x = 3 gives 4.5, which
            // becomes 4.
            int ScaledX = (int)(e.x * ScaleFactorW);
            int ScaledY = (int)(e.y * ScaleFactorH);
            // Only button code 1 maps to Left, and every other code is reported as Right. The
            // click count is always 1.
            MouseEventArgs newargs = new MouseEventArgs(e.button == 1 ? MouseButtons.Left : MouseButtons.Right, 1, ScaledX, ScaledY, 0);
            // OnMouseUp raises this control's MouseUp event, so hosts subscribe to this control,
            // not to the ActiveX control underneath.
            this.OnMouseUp(newargs);

        }

        private void axVideoCapX1_MouseMoveEvent(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_MouseMoveEvent e)
        {
            // This is the same scaling as MouseUp. A move with no button pressed still carries a
            // button value through the Left/Right mapping.
            int ScaledX = (int)(e.x * ScaleFactorW);
            int ScaledY = (int)(e.y * ScaleFactorH);
            MouseEventArgs newargs = new MouseEventArgs(e.button == 1 ? MouseButtons.Left : MouseButtons.Right, 1, ScaledX, ScaledY, 0);
            this.OnMouseMove(newargs);
        }

        private void axVideoCapX1_MouseDownEvent(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_MouseDownEvent e)
        {
            // Mouse down is rescaled and re-raised the same way, so down, move and up events all
            // share one coordinate space.
            int ScaledX = (int)(e.x * ScaleFactorW);
            int ScaledY = (int)(e.y * ScaleFactorH);
            MouseEventArgs newargs = new MouseEventArgs(e.button == 1 ? MouseButtons.Left : MouseButtons.Right, 1, ScaledX, ScaledY, 0);
            this.OnMouseDown(newargs);
        }

        private void axVideoCapX1_KeyPressEvent(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_KeyPressEvent e)
        {
            // The ActiveX key code is cast straight to a char and raised as this control's
            // KeyPress.
            KeyPressEventArgs newargs = new KeyPressEventArgs((char)e.keyAscii);
            this.OnKeyPress(newargs);
        }

        // Additional Properties, delegates and events
        public bool MCAP_UseHWAcceleration = true;
        /// <summary>
        /// This list is never displayed. It exists only so codec names can be matched against the
        /// grabber's compressor positions.
        /// </summary>
        private ComboBox videoGrabberCodecsCB = new ComboBox();

        /// <summary>
        /// The path stays ".avi"-suffixed and is deleted again on connect, disconnect and end of a
        /// network capture.
        /// </summary>
        private string videoGrabberTempFile = "";

        /// <summary>
        /// The URL and credentials are read when connecting. MCAP_EndCapture also reassigns the URL
        /// before restarting the preview, so a URL changed mid-session takes effect there too.
        /// </summary>
        public string MCAP_IPCameraURL = "";
        public string MCAP_IPCamera_LoginId = "";
        public string MCAP_IPCamera_Password = "";

        public delegate void VideoCaptureEndEvent(object sender, System.EventArgs e);
        public event VideoCaptureEndEvent VideoCaptureEnd;
        /// <summary>
        /// The event carries no data. Handlers read MCAP_CaptureState, which is already Idle when
        /// this is raised.
        /// </summary>
        protected virtual void OnVideoCaptureEnd()
        {
            if (VideoCaptureEnd != null)
            {

                System.EventArgs e = new System.EventArgs();
                VideoCaptureEnd(this, e);
            }
        }

        string trimmingFileName;
        public delegate void TrimCompleteEvent(object sender, System.EventArgs e);
        public event TrimCompleteEvent TrimComplete;


        /// <summary>
        /// Normal completion of the recompress ends up in OnTrimComplete. The progress handler can
        /// also call it on cancel or hang, and the 100 check there keeps it from firing twice.
        /// </summary>
        private void axVideoCapX2_RecompressCompleted(object sender, EventArgs e)
        {
            OnTrimComplete();
        }
        /// <summary>
        /// MCAP_TrimProgress is set to 100 only when a TrimComplete handler is attached.
        /// trimIsActive is cleared in every case, so later progress ticks are cancelled.
        /// </summary>
        protected virtual void OnTrimComplete()
        {
            if (TrimComplete != null)
            {
                System.EventArgs e = new System.EventArgs();
                MCAP_TrimProgress = 100;
                TrimComplete(this, e);
            }
            trimIsActive = false;
        }

        public delegate void LogMessage(object sender, string message);
        public event LogMessage LogMessageEvent;
        /// <summary>
        /// With no subscriber the message is dropped, including the timeout and trim errors this
        /// class produces.
        /// </summary>
        protected virtual void OnLogMessage(string message)
        {

            if (LogMessageEvent != null)
            {
                LogMessageEvent(this, message);
            }
        }

        /// <summary>
        /// These hold the size last read from the device, by updateCurrentVideoSize or by a local
        /// connect.
        /// </summary>
        int origVidW;
        int origVidH;

        int LastMouseX;
        int LastMouseY;

        /// <summary>
        /// If a progress tick repeats the same percentage more than 120 seconds after the last
        /// change, the trim counts as hung and is cancelled.
        /// </summary>
        private int TRIMTIMEOUTSECS = 120;


        /// <summary>
        /// Runs for every progress tick of the axVideoCapX2 recompress. Any tick that arrives after
        /// trimIsActive was cleared is cancelled at once, so a finished or cancelled trim cannot
        /// restart its reporting.
        /// </summary>
        private void axVideoCapX2_RecompressProgress(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_RecompressProgressEvent e)
        {
            if (!trimIsActive)
            {
                e.nPercent = 100;
                e.cancel = 1;
                return;
            }
            MCAP_TrimProgress = e.nPercent;
            OnTrimProgress();
            // check if trim is finished or hung
            if (e.nPercent == lastnPercent)
            {
                // For example, if 42 was first seen at time T, hungTrimTime is T+120 s, and a
                // later tick still at 42 after T+120 s sets MCAP_CancelTrim. The check runs only
                // when a tick arrives, so if ticks stop entirely nothing here cancels the trim.
                DateTime now = DateTime.Now;
                if (now.CompareTo(hungTrimTime) > 0 )
                {
                    MCAP_CancelTrim = true;
                }
            }
            else
            {
                // A new percentage restarts the 120-second window from the moment it was seen.
                lastnPercent = e.nPercent;
                hungTrimTime = DateTime.Now.AddSeconds(TRIMTIMEOUTSECS);
            }

            // Cancels the trim either because the caller set MCAP_CancelTrim or because of the
            // hang check above. OnTrimComplete is raised here only when progress is not already
            // 100, which avoids a second completion after the normal one.
            if (MCAP_CancelTrim)
            {
                // The recompress is stopped by writing into the event arguments: nPercent 100 and
                // cancel 1 are the values this handler hands back to the control.
                e.nPercent = 100;
                e.cancel = 1;
                if (MCAP_TrimProgress != 100)
                {
                    OnTrimComplete();
                }
            }

        }
        /// <summary>
        /// lastnPercent keeps its value between trims. MCAP_TrimFile resets hungTrimTime, so a
        /// first tick that repeats the old percentage is measured against a fresh window.
        /// </summary>
        int lastnPercent;
        DateTime hungTrimTime;

        public delegate void TrimProgressEvent(object sender, System.EventArgs e);
        public event TrimProgressEvent TrimProgress;

        /// <summary>
        /// The event carries no data. Handlers read MCAP_TrimProgress, which is set just before
        /// this is raised.
        /// </summary>
        protected virtual void OnTrimProgress()
        {
            if (TrimProgress != null)
            {
                System.EventArgs e = new System.EventArgs();
                TrimProgress(this, e);
            }
        }

        //Properties

        public List<string> MCAP_CameraList;
        /// <summary>
        /// The camera, codec and profile lists are filled once in the constructor and are not
        /// refreshed when devices change.
        /// </summary>
        public List<string> MCAP_CodecList;
        public List<string> MCAP_ProfileList;
        /// <summary>
        /// MCAP_VideoFormatList and MCAP_VideoPortsList stay null until the first
        /// MCAP_DiscoverSettings on a connected device. Each later call replaces them with new
        /// lists.
        /// </summary>
        public List<string> MCAP_VideoFormatList;
        public List<string> MCAP_VideoPortsList;
        public List<string> MCAP_AudioDeviceList;
        public List<string> MCAP_AudioInputList;

        /// <summary>
        /// MCAP_ColorFormat mirrors the last color format written to axVideoCapX1 by the
        /// constructor or by MCAP_SetVideoFormat.
        /// </summary>
        public int MCAP_ColorFormat;
        /// <summary>
        /// These statistics are filled only by MCAP_RefreshCaptureStats. The network path leaves
        /// MCAP_CapturedMSecs and MCAP_NumFrames at their previous values.
        /// </summary>
        public int MCAP_DroppedFrames;
        public int MCAP_CapturedMSecs;
        public int MCAP_CapturedFrames;
        public double MCAP_ActualFramerate;

        /// <summary>
        /// This field is public and writable, and it is also written by the grabber event handlers
        /// and polled by waitForIPCamera. Assigning it from outside can satisfy or defeat a pending
        /// wait.
        /// </summary>
        public MCAP_CAPTURE_STATE MCAP_CaptureState;
        /// <summary>
        /// This is the name actually in use, which can differ from the requested name when the
        /// grabber forces a .mp4 or .avi extension. It is empty after a connect that fails the name
        /// check.
        /// </summary>
        public string MCAP_videoFileName;
        public int MCAP_VideoWidth;
        public int MCAP_VideoHeight;
        /// <summary>
        /// MCAP_GetPos fills MCAP_CurrentPos and MCAP_CurrentFrame. MCAP_FrameLenMS is never
        /// assigned in this class, so the host must set it to get frame numbers.
        /// </summary>
        public int MCAP_NumFrames;
        public double MCAP_FrameLenMS;
        public double MCAP_CurrentPos;
        public double MCAP_TotalLenMS;
        public int MCAP_CurrentFrame;
        public string MCAP_Version;
        public string MCAP_LicenseKey;
        /// <summary>
        /// Trim progress runs from 0 to 100. MCAP_CancelTrim is polled on each progress tick, so
        /// setting it takes effect at the next tick.
        /// </summary>
        public int MCAP_TrimProgress;
        public bool MCAP_CancelTrim;
        /// <summary>
        /// Progress ticks are acted on only while this is true. MCAP_TrimFile sets it and
        /// OnTrimComplete clears it.
        /// </summary>
        private bool trimIsActive = false;
        public string MCAP_SilentWMVProfile;
        public bool MCAP_CaptureAudio;
        public int MCAP_VolumeLevel;
        public bool MCAP_DoDeinterlace;
        /// <summary>
        /// When true, both engines skip software compression: axVideoCapX1 gets codec index -1, the
        /// grabber gets pass-through, and the grabber records in native format.
        /// </summary>
        public bool MCAP_BypassSoftwareCompression;
        /// <summary>
        /// When true, axVideoCapX1 uses the VMR filter on connect and when the flip is turned off.
        /// This also enables MCAP_GetFrameAsIPic, which needs a filter.
        /// </summary>
        public bool MCAP_EmbedDrawings;
        /// <summary>
        /// The last overlay bitmap handle applied, together with the color and alpha values that
        /// MCAP_SetBitmapOverlay passes to the device.
        /// </summary>
        public IntPtr MCAP_OverlayImage;
        public int MCAP_TransparentColor;
        /// <summary>
        /// This index is stored by MCAP_SetVideoFormat and reapplied by every local connect. It
        /// therefore carries over to a different camera, where it may point to a different format
        /// or be out of range.
        /// </summary>
        public int MCAP_VideoFormatIndex;
        /// <summary>
        /// This flag routes every dual-engine method. It is true only after a network connect
        /// reached Previewing, and it is reset by each connect attempt and by
        /// MCAP_DisconnectCamera.
        /// </summary>
        private bool videoGrabberIsConnected;
        /// <summary>
        /// A positive buffer length makes a local connect choose a video filter, which
        /// MCAP_GetFrameAsIPic needs in order to return frames.
        /// </summary>
        private double _MCAP_BufferLengthSecs;
        public int MCAP_AlphaLevel;
        private bool _flipvideo;
        public bool MCAP_FlipVideo
        {
            get
            {
                return _flipvideo;
            }
            // Sets the flip to 2 and reads it back. If the device keeps something other than 2, or
            // its name starts with "mq", mode 101 is used with the VMR filter instead. Turning the
            // flip off still keeps the VMR filter while drawings are embedded. All device errors
            // are swallowed, so the backing field can disagree with the device.
            set
            {
                _flipvideo = value;
                try
                {
                    if (_flipvideo)
                    {
                        axVideoCapX1.VideoFlip = 2;
                        int appliedFlip = axVideoCapX1.VideoFlip;

                        if (axVideoCapX1.GetVideoDeviceName(axVideoCapX1.VideoDeviceIndex).ToLower().StartsWith("mq"))
                        {
                            appliedFlip = 0;
                        }

                        if (appliedFlip != 2)
                        {
                            axVideoCapX1.VideoFlip = 101;
                            axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterVMRFilter;
                        }
                    }
                    else
                    {
                        axVideoCapX1.VideoFlip = 0;
                        if (MCAP_EmbedDrawings)
                            axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterVMRFilter;
                        else
                            axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterNone;
                    }
                }
                catch (Exception)
                {

                }

            }
        }



        /// <summary>
        /// A plain wrapper over the backing field. It is read only by MCAP_ConnectCameraDouble when
        /// choosing the filter.
        /// </summary>
        public double MCAP_BufferLengthSecs
        {
            get { return _MCAP_BufferLengthSecs; }
            set { _MCAP_BufferLengthSecs = value; }
        }
        public void MCAP_SaveBuffer(double fromTimeMSecs, double lengthMSecs)
        {
        }

        #region MCAP_Passthrough

        /// <summary>
        /// These remember the last values passed through the set commands of MCAP_Passthrough. The
        /// get commands return them in l3. They start at 0 and are shared by the local and network
        /// paths.
        /// </summary>
        int lastzoom;
        int lastfocus;
        int lastpan;
        int lasttilt;
        int lastbrightness;
        int lastcontrast;
        int lastexposure;
        int lastgamma;

        private string getIpCameraAddress( )
        {
            string ipCameraAddress = "";
            string rtspUrl = "";


            if (axVideoGrabberNET1.IPCameraURL != null)
            {
                rtspUrl = axVideoGrabberNET1.IPCameraURL;
            }


            // With no URL, for example while a local device is connected, the empty result makes
            // MCAP_Passthrough use the local device calls.
            if (rtspUrl.Length == 0)
            {
                return ipCameraAddress;
            }
             string[] ipComponents = rtspUrl.Split('/');
            // Fewer than three parts means there is no "//host" section to take.
            if (ipComponents.Count() < 3)
            {
                return ipCameraAddress;
            }

            string addressAndPort = ipComponents[2];
            // A host part without a dot, such as a bare machine name, is treated as no network
            // camera, so the local device calls are used instead.
            if (!addressAndPort.Contains('.'))
            {
                return ipCameraAddress;
            }
            return addressAndPort;

        }
        /// <summary>
        /// Only commands containing "~magic" (case-insensitive) are handled. Anything else returns
        /// -1 without touching the refs. The expected form is "SubCommand:property~MAGIC", and it
        /// must contain exactly one ':'.
        /// </summary>
        public int MCAP_Passthrough(ref string command, ref string s2, ref int l1, ref int l2, ref int l3)
        {
            int RetVal = -1;
            bool hasMagicCommand = command.ToLower().Contains("~magic");

            if (!hasMagicCommand)
                return -1;

            // The address is derived fresh on each call from the grabber's current URL. Connect
            // clears that URL for local devices, which sends commands to axVideoCapX1.
            string ipCameraAddress = getIpCameraAddress();

            try
            {
                // SubCommand:property~MAGIC
                string[] parts = command.Split(':');
                // Anything before the colon is ignored. A second colon anywhere, such as one in a
                // port number, makes the split give three parts and the call return -1.
                if (parts.Count() != 2)
                {
                    RetVal = -1;
                    return RetVal;
                }

                // For example, "Camera:GetZoomRange~MAGIC" gives parts[1] = "GetZoomRange~MAGIC",
                // which becomes "getzoomrange~magic" and then "getzoomrange", matching a case
                // below.
                string property = parts[1].ToLower().Replace("~magic", "");
                // These receive the step, default and flags outputs of the range queries and are
                // then discarded, so callers get only the minimum in l1 and the maximum in l2.
                int step = 0;
                int defaultValue = 0;
                int flags = 0;

                switch (property)
                {
                    // s2 is appended to the PTZ query unescaped, so the caller must pass a value
                    // that is already URL-safe.
                    case "ip-pan":
                        if (ipCameraAddress.Length > 0)
                        {
                            // The command is sent and RetVal becomes 0 without any check on the
                            // camera's reply. With no network address the call returns -1 and
                            // nothing happens.
                            axVideoGrabberNET1.SendIPCameraCommand("http://" + ipCameraAddress + "/axis-cgi/com/ptz.cgi?move=" + s2);
                            RetVal = 0;
                        }
                        break;

                    // For a network camera a fixed zoom range of 1 to 9999 is reported. For a
                    // local camera, l3 receives the last zoom value sent through this method,
                    // because the device is not queried for its current value. The same pattern is
                    // used by all the other get cases.
                    case "getzoomrange":
                        if (ipCameraAddress.Length > 0)
                        {
                            // In the network branch l3 is left untouched, unlike the local branch,
                            // which fills it with lastzoom.
                            l1 = 1;
                            l2 = 9999;
                            RetVal = 0;
                        }
                        else
                        {
                            l3 = lastzoom;
                            // The device's return code becomes RetVal, so callers see the device's
                            // own success or failure value here.
                            RetVal = axVideoCapX1.CameraControlGetRange(3, ref l1, ref l2, ref step, ref defaultValue, ref flags);
                        }
                        break;
                    // lastzoom is updated even when the device call fails, so a later get may
                    // report a value the camera never accepted.
                    case "setzoomrange":
                        if (ipCameraAddress.Length > 0)
                        {
                            axVideoGrabberNET1.SendIPCameraCommand("http://" + ipCameraAddress + "/axis-cgi/com/ptz.cgi?zoom=" + l1);
                            RetVal = 0;
                        }
                        else
                            RetVal = axVideoCapX1.CameraControlSet(3, l1);
                        lastzoom = l1;
                        break;
                    case "getfocusrange":
                        l3 = lastfocus;
                        RetVal = axVideoCapX1.CameraControlGetRange(6, ref l1, ref l2, ref step, ref defaultValue, ref flags);
                        break;
                    case "setfocusrange":
                        // The local device is called and its return code passed back. The
                        // remembered value is updated whatever that code is.
                        RetVal = axVideoCapX1.CameraControlSet(6, l1);
                        lastfocus = l1;
                        break;
                    case "getpanrange":
                        l3 = lastpan;
                        RetVal = axVideoCapX1.CameraControlGetRange(0, ref l1, ref l2, ref step, ref defaultValue, ref flags);
                        break;
                    case "setpanrange":
                        RetVal = axVideoCapX1.CameraControlSet(0, l1);
                        lastpan = l1;
                        break;
                    case "gettiltrange":
                        l3 = lasttilt;
                        RetVal = axVideoCapX1.CameraControlGetRange(1, ref l1, ref l2, ref step, ref defaultValue, ref flags);
                        break;
                    case "settiltrange":
                        RetVal = axVideoCapX1.CameraControlSet(1, l1);
                        lasttilt = l1;
                        break;
                    case "getexposurerange":
                        l3 = lastexposure;
                        RetVal = axVideoCapX1.CameraControlGetRange(4, ref l1, ref l2, ref step, ref defaultValue, ref flags);
                        break;
                    case "setexposurerange":
                        RetVal = axVideoCapX1.CameraControlSet(4, l1);
                        lastexposure = l1;
                        break;
                    case "getbrightnessrange":
                        l3 = lastbrightness;
                        RetVal = axVideoCapX1.GetVideoProcAmpValueRange(0, ref l1, ref l2, ref step, ref defaultValue);
                        break;
                    case "setbrightnessrange":
                        // SetVideoProcAmp gives no result here, so RetVal is forced to 0. The set
                        // cases for brightness, gamma and contrast report success even if the
                        // device ignored the value.
                        axVideoCapX1.SetVideoProcAmp(0, l1);
                        lastbrightness = l1;
                        RetVal = 0;
                        break;
                    case "getgammarange":
                        l3 = lastgamma;
                        RetVal = axVideoCapX1.GetVideoProcAmpValueRange(5, ref l1, ref l2, ref step, ref defaultValue);
                        break;
                    case "setgammarange":
                        axVideoCapX1.SetVideoProcAmp(5, l1);
                        lastgamma = l1;
                        RetVal = 0;
                        break;
                    case "getcontrastrange":
                        l3 = lastcontrast;
                        RetVal = axVideoCapX1.GetVideoProcAmpValueRange(1, ref l1, ref l2, ref step, ref defaultValue);
                        break;
                    case "setcontrastrange":
                        axVideoCapX1.SetVideoProcAmp(1, l1);
                        lastcontrast = l1;
                        RetVal = 0;
                        break;

                    // An unknown property leaves RetVal at -1.
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
            return RetVal;
        }


        #endregion



        /// <summary>
        /// Returns null when no video filter is active, because a frame is only grabbed through a
        /// filter. Grab errors also give null.
        /// </summary>
        public System.Drawing.Image MCAP_GetFrameAsIPic()
        {
            // The image is returned as received from GrabFrame.
            System.Drawing.Image pic = null;

            try
            {

                if (axVideoCapX1.UseVideoFilter != VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterNone)
                {
                    pic = axVideoCapX1.GrabFrame();
                }
            }
            catch (Exception)
            {

            }

            return pic;
        }

        /// <summary>
        /// The overlay covers the full current video size. MCAP_OverlayImage is only updated when
        /// the device call succeeds.
        /// </summary>
        public void MCAP_SetBitmapOverlay(Int32 BitmapHandle)
        {
            try
            {
                // The overlay is placed at 0,0 with slot 0, covering the current MCAP_VideoWidth
                // by MCAP_VideoHeight, with MCAP_TransparentColor as the key and MCAP_AlphaLevel,
                // which starts at -1.
                axVideoCapX1.SetBitmapOverlay(0, BitmapHandle, 0, 0, MCAP_VideoWidth, MCAP_VideoHeight, MCAP_TransparentColor, MCAP_AlphaLevel);
                MCAP_OverlayImage = (IntPtr)BitmapHandle;
            }
            catch (Exception)
            {

            }
        }

        void axVideoCapX1_CaptureEnd(object sender, EventArgs e)
        {
            // The state is set to Idle before the event is raised, so VideoCaptureEnd handlers
            // already see the control as not capturing.
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
            OnVideoCaptureEnd(); // pass it along
        }

        public void MCAP_FullScreen()
        {
            // Full screen applies to the local player only.
            axVideoCapX1.PlayerSetFullScreen(1);
        }

        /// <summary>
        /// Queries with mode 0 first and only applies NewMode when that query does not return -1,
        /// which would mean no VCR control.
        /// </summary>
        public int MCAP_GetSetVCRMode(int NewMode)
        {
            int i = -1;
            try
            {
                // On the first call the return value is the current mode, or -1. The second call
                // applies NewMode only when the first did not report -1, and its result is then
                // returned.
                i = axVideoCapX1.VCRSetMode(0);
                if (i != -1)
                {
                    i = axVideoCapX1.VCRSetMode(NewMode);
                }
                return i;
            }
            catch
            {
                ;
            }
            return i;
        }

        /// <summary>
        /// startMS and endMS are converted to the seconds that RecompressEx takes, as the local
        /// names say. The hang timer, cancel flag and progress are reset before trimIsActive is set,
        /// so the first progress tick sees a fresh state. An exception from RecompressEx is logged
        /// and ends the trim at once with TrimComplete.
        /// </summary>
        public void MCAP_TrimFile(string SrcFileName, string SrcAudioFile, string DestFileName, int startMS, int endMS)
        {
            // For example, 1500 ms becomes 1.5 s and 90000 ms becomes 90.0 s, as doubles with no
            // rounding.
            double startSec = startMS / 1000.0;
            double endSec = endMS / 1000.0;
            // Closes any file open in the trim player before the recompress uses it.
            axVideoCapX2.PlayerClose();
            hungTrimTime = DateTime.Now.AddSeconds(TRIMTIMEOUTSECS);
            MCAP_CancelTrim = false;
            MCAP_TrimProgress = 0;
            trimIsActive = true;
            // The trim control is made visible here and is not hidden again by this class when the
            // trim ends.
            axVideoCapX2.Visible = true;
            try
            {
                axVideoCapX2.RecompressEx(SrcFileName, SrcAudioFile, DestFileName, startSec, endSec);
            }
            catch (Exception ex)
            {
                OnLogMessage("ERROR: " + ex.Message);
                OnTrimComplete();
            }
        }



        /// <summary>
        /// Only the local engine is affected. The network preview is handled through
        /// showHideLivePreview.
        /// </summary>
        public void MCAP_SetPreview(bool onOrOff)
        {
            axVideoCapX1.Preview = onOrOff;
        }

        /// <summary>
        /// The grabber path returns early and never fills MCAP_NumFrames or MCAP_CapturedMSecs. The
        /// local path does nothing while disconnected.
        /// </summary>
        public void MCAP_RefreshCaptureStats()
        {
            if (videoGrabberIsConnected)
            {
                // The polling interval is set to 1 on every refresh before dropped frames are
                // read, replacing the -1 from the defaults.
                MCAP_ActualFramerate = axVideoGrabberNET1.CurrentFrameRate;
                axVideoGrabberNET1.DroppedFramesPollingInterval = 1;
                MCAP_DroppedFrames = axVideoGrabberNET1.DroppedFrames;
                MCAP_VideoHeight = axVideoGrabberNET1.RecordingHeight;
                MCAP_VideoWidth = axVideoGrabberNET1.RecordingWidth;
                return;
            }
            if (!axVideoCapX1.Connected)
            {
                return;
            }

            int width;
            int height;
            int numframes;
            int dropframes;
            int capturedMSecs;
            int i6;

            // Width and height are reported by the capture status, so MCAP_VideoWidth and
            // MCAP_VideoHeight change here without the scale factors being recomputed.
            axVideoCapX1.GetCapStatus(out width, out height, out numframes,
                                   out dropframes, out capturedMSecs, out i6);
            MCAP_ActualFramerate = axVideoCapX1.GetActualFrameRate();
            MCAP_VideoWidth = width;
            MCAP_VideoHeight = height;
            MCAP_NumFrames = numframes;
            MCAP_DroppedFrames = dropframes;
            if (dropframes > 0)
            {
                MCAP_DroppedFrames = dropframes;
            }
            MCAP_CapturedMSecs = capturedMSecs;
        }

        public bool MCAP_ShowCamSource()
        {
            // Returns false when no local device is connected or when the dialog throws. The
            // network engine has no equivalent path here.
            if (!axVideoCapX1.Connected)
            {
                return false;
            }
            try
            {
                axVideoCapX1.ShowVideoSourceDlg();
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// The device's current size becomes both the public size and the remembered original size.
        /// The scale factors are not recomputed here.
        /// </summary>
        private void updateCurrentVideoSize()
        {
            if (!axVideoCapX1.Connected)
            {
                return;
            }
            int width, height, i3, i4, i5, i6;
            axVideoCapX1.GetCapStatus(out width, out height, out i3, out i4, out i5, out i6);
            MCAP_VideoWidth = width;
            MCAP_VideoHeight = height;
            origVidW = width;
            origVidH = height;
        }

        /// <summary>
        /// After the user picks a format, preview audio is silenced and the preview restarted, then
        /// the new size is read back. Returns false when disconnected or when the dialog or the
        /// readback throws.
        /// </summary>
        public bool MCAP_ShowCamFormat()
        {
            if (!axVideoCapX1.Connected)
            {
                return false;
            }
            try
            {
                axVideoCapX1.ShowVideoFormatDlg();
                if (axVideoCapX1.PreviewAudio)
                {
                    axVideoCapX1.SetAudioVolume(0);
                }
                axVideoCapX1.Preview = true;

                updateCurrentVideoSize();

                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }


        /// <summary>
        /// Showing routes to whichever engine is connected. Hiding always stops the local preview
        /// and pauses the grabber's preview, whichever engine is in use.
        /// </summary>
        public void showHideLivePreview(bool value)
        {
            if (value)
            {
                if (videoGrabberIsConnected)
                {
                    // A recording under way keeps its state, so pause and end still reach it.
                    if (MCAP_CaptureState < MCAP_CAPTURE_STATE.Recording)
                        MCAP_CaptureState = MCAP_CAPTURE_STATE.Connecting;
                    // This does not wait. The state becomes Previewing later, once
                    // OnPreviewStarted runs and finds Connecting.
                    axVideoGrabberNET1.StartPreview();
                }
                else if (axVideoCapX1.Connected)
                {
                    axVideoCapX1.Preview = true;
                }
            }
            else
            {
                axVideoCapX1.Preview = false;
                axVideoGrabberNET1.PausePreview();
            }
        }

        public void MCAP_Close()
        {
            // This closes the player in axVideoCapX1 only. The camera connection and the grabber
            // are left as they are.
            axVideoCapX1.PlayerClose();

        }
        public bool MCAP_QueryConnected()
        {
            // A network connection counts as connected without asking the grabber, because the
            // flag is set only after Previewing was reached.
            if (videoGrabberIsConnected)
                return true;
            return axVideoCapX1.Connected;
        }
        public bool MCAP_QueryCapturing()
        {
            // Because Paused has a higher value than Recording, a paused network recording still
            // counts as capturing.
            if (videoGrabberIsConnected)
                return MCAP_CaptureState >= MCAP_CAPTURE_STATE.Recording;
            return axVideoCapX1.IsCapturing;
        }

        public bool MCAP_ConnectCamera(int camIndex, string videoFileName, int framesPerSecond, bool captureAudio)
        {
            // The integer frame rate is widened to double and passed straight on.
            return MCAP_ConnectCameraDouble(camIndex, videoFileName, framesPerSecond, captureAudio);

        }

        public bool MCAP_CancelCurrentCommand()
        {
            // This cancels any pending grabber command and returns the grabber's result. It does
            // not touch axVideoCapX1.
            return axVideoGrabberNET1.Cancel();
        }


        /// <summary>
        /// Tears down both engines before reconnecting, so calling this again swaps the source
        /// cleanly. A negative camIndex selects the network camera through the grabber, and a
        /// non-negative one selects a local device through VideoCapX. It returns false when
        /// videoFileName is empty, even though the teardown has already happened.
        /// </summary>
        public bool MCAP_ConnectCameraDouble(int camIndex, string videoFileName, double framesPerSecond, bool captureAudio)
        {
            bool retVal = false;
            try
            {
                // Teardown runs in a fixed order: any capture is stopped, then preview, then the
                // device disconnected, then the grabber cancelled and stopped. This brings both
                // engines back to an idle state before either is reconfigured.
                axVideoCapX1.SetHighPriority(true);
                axVideoCapX1.StopCapture();
                MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
                axVideoCapX1.Preview = false;
                axVideoCapX1.Connected = false;

                axVideoGrabberNET1.Cancel();
                axVideoGrabberNET1.Stop();
                // File.Delete is a no-op for a missing path, so this succeeds on a first connect
                // when the temporary file was never created.
                File.Delete(videoGrabberTempFile);
                videoGrabberIsConnected = false;

                        // The codec choice is applied to both engines before the source type is
                        // known, so whichever engine ends up used already has a matching
                        // compression mode.
                        if (MCAP_BypassSoftwareCompression)
                        {
                            axVideoCapX1.VideoCodecIndex = -1;
                            axVideoGrabberNET1.CompressionMode = TxCompressionMode.cmPassThrough;
                        }
                        else
                        {
                            axVideoCapX1.VideoCodecIndex = userCameraCodecIndex;
                            axVideoGrabberNET1.CompressionMode = TxCompressionMode.cmMixed;
                        }
            }
            catch (Exception ex)
            {
                // Teardown failures are shown to the user but do not stop the connect attempt.
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace, "Exception!");
            }


            // The name is cleared before validation, so a rejected or failed connect leaves
            // MCAP_videoFileName empty rather than pointing at the previous file.
            MCAP_videoFileName = "";
            if (videoFileName == "")
            {
                return false;
            }
            try
            {
                // An existing file with the target name is removed up front. A failed delete, for
                // example because the file is locked, is ignored.
                File.Delete(videoFileName);
            }
            catch (Exception)
            {

            }

            MCAP_CaptureAudio = captureAudio;
            // The local engine's audio flag is set even for network sources. The grabber branch
            // turns its own audio recording off.
            axVideoCapX1.CaptureAudio = MCAP_CaptureAudio;

            // The URL is cleared first so that getIpCameraAddress reports no network camera while
            // a local device is in use.
            axVideoGrabberNET1.IPCameraURL = "";
            if (camIndex < 0)
            {
                // Stop and Cancel are repeated here. retVal is forced to true, so only the grabber
                // branches below are taken.
                camIndex = -2;
                axVideoGrabberNET1.Stop();
                axVideoGrabberNET1.Cancel();
                retVal = true;
                // The grabber is switched to network camera input and given the stored URL and
                // credentials, using digest authentication.
                axVideoGrabberNET1.VideoSource = TxVideoSource.vsIPCamera;
                axVideoGrabberNET1.OpenURLAsync = true;
                axVideoGrabberNET1.IPCameraURL = MCAP_IPCameraURL;
                axVideoGrabberNET1.SetAuthentication(Vidgrab_NET.TxAuthenticationType.atDigest, MCAP_IPCamera_LoginId, MCAP_IPCamera_Password);

                if (retVal)
                {
                    axVideoCapX1.Visible = false;
                    axVideoGrabberNET1.Visible = true;
                    // The chained assignment writes the requested name to both the grabber and
                    // MCAP_videoFileName. The rtsp branch below may then rewrite both.
                    axVideoGrabberNET1.RecordingFileName = MCAP_videoFileName = videoFileName;
                    axVideoGrabberNET1.Dock = DockStyle.Fill;
                    axVideoGrabberNET1.BringToFront();
                    // Network sources are recorded and previewed without audio, whatever
                    // captureAudio says.
                    axVideoGrabberNET1.AudioDeviceRendering = false;
                    axVideoGrabberNET1.AudioRecording = false;
                    axVideoGrabberNET1.FrameGrabber = TxFrameGrabber.fgBMPAuto;
                    // The recording timer starts in manual stop. MCAP_StartCapture switches it to
                    // auto stop when given a positive limit.
                    axVideoGrabberNET1.FrameRate = framesPerSecond;
                    axVideoGrabberNET1.RecordingTimer = TxRecordingTimer.rtManualStop;
                    axVideoGrabberNET1.VideoRenderer = TxVideoRenderer.vrBasicEngine;
                    axVideoGrabberNET1.QuickDeviceInitialization = true;
                }
                else
                {
                    axVideoCapX1.Visible = true;
                    axVideoGrabberNET1.Visible = false;
                    axVideoCapX1.VideoSourceURL = MCAP_IPCameraURL;
                }
                if (retVal)
                {
                    // RTSP sources record as time-shifted MP4, and the file name's extension is
                    // rewritten to .mp4. For example, "clip.avi" becomes "clip.mp4", and the
                    // caller must read MCAP_videoFileName to learn the name actually used.
                    if (MCAP_IPCameraURL.ToLower().StartsWith("rtsp"))
                    {
                        axVideoGrabberNET1.RecordingInNativeFormat = MCAP_BypassSoftwareCompression;
                        axVideoGrabberNET1.RecordingMethod = TxRecordingMethod.rmTimeShiftedMP4;
                        MCAP_videoFileName = videoFileName = axVideoGrabberNET1.RecordingFileName = Path.ChangeExtension(videoFileName, ".mp4");
                    }
                    else
                    {
                        axVideoGrabberNET1.RecordingInNativeFormat = MCAP_BypassSoftwareCompression;
                        axVideoGrabberNET1.RecordingMethod = TxRecordingMethod.rmTraditionalAVI;
                    }

                    // The state must be Connecting before StartPreview, because OnPreviewStarted
                    // promotes only from Connecting. A leftover Recording or Paused state would
                    // make the wait below time out.
                    MCAP_CaptureState = MCAP_CAPTURE_STATE.Connecting;
                    axVideoGrabberNET1.StartPreview();
                    // The connect only counts as successful once OnPreviewStarted moves the state
                    // from Connecting to Previewing within the wait window.
                    if (waitForIPCamera(MCAP_CAPTURE_STATE.Previewing))
                    {
                        // The recording size reported by the grabber becomes the video size, and
                        // the scale factors are recalculated so mouse coordinates match the
                        // stream.
                        MCAP_VideoWidth = axVideoGrabberNET1.RecordingWidth;
                        MCAP_VideoHeight = axVideoGrabberNET1.RecordingHeight;
                        MotionCapture2010_Resize(this, EventArgs.Empty);
                        videoGrabberIsConnected = true;
                    }
                    else
                    {
                        videoGrabberIsConnected = false;
                    }
                    return videoGrabberIsConnected;
                }
            }
            try
            {
                axVideoGrabberNET1.Visible = false;
                axVideoCapX1.Visible = true;
                // The local capture file is set before the device is connected, so the first
                // capture writes to the requested name.
                axVideoCapX1.CapFilename = videoFileName;



                // The filter is chosen in priority order: VMR for embedded drawings, otherwise the
                // named preview filter when buffering is requested, otherwise none. A device whose
                // name contains "optitrack" then always gets the VMR filter.
                if (MCAP_EmbedDrawings)
                    axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterVMRFilter;
                else if (_MCAP_BufferLengthSecs > 0 || camIndex < 0)
                    axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterUglyPreview;
                else
                    axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterNone;
                // The device name is read before VideoDeviceIndex is set. A camIndex outside the
                // device list throws, and the catch below turns that into false.
                string devname = axVideoCapX1.GetVideoDeviceName(camIndex).ToLower();
                if (devname.Contains("optitrack"))
                {
                    axVideoCapX1.UseVideoFilter = VIDEOCAPXLib.vcxUseVideoFilterEnum.vcxUseVideoFilterVMRFilter;
                }

				// Hardware acceleration picks the EVR renderer and otherwise VMR9. The renderer is
				// set before Connected so it applies to the new graph.
				if (MCAP_UseHWAcceleration)
					axVideoCapX1.VideoRenderer = VIDEOCAPXLib.vcxVideoRendererEnum.vcxVideoRendererEVR;
				else
					axVideoCapX1.VideoRenderer = VIDEOCAPXLib.vcxVideoRendererEnum.vcxVideoRendererVMR9;



                // Device index and capture rate are set before Connected becomes true, so the
                // connection is made with them in place.
                axVideoCapX1.VideoDeviceIndex = camIndex;
                axVideoCapX1.CaptureRate = framesPerSecond;
                axVideoCapX1.Connected = true;


                // The one-second pause only happens for devices whose name contains "microsoft
                // lifecam", after Connected is set and before the settings are discovered.
                if (devname.Contains("microsoft lifecam"))
                {
                    System.Threading.Thread.Sleep(1000);
                }


                // The format lists must be rebuilt for the new device before MCAP_SetVideoFormat
                // indexes into MCAP_VideoFormatList. Otherwise a stale index from the previous
                // camera would be used.
                MCAP_DiscoverSettings(0);
                // The stored format index and the current MCAP_VideoWidth and MCAP_VideoHeight are
                // reapplied. On a first connect these are 0, so no format entry matches and only
                // the color format and a 0×0 size request are sent, with the size then read back
                // below.
                MCAP_SetVideoFormat(MCAP_VideoFormatIndex, MCAP_VideoWidth, MCAP_VideoHeight);
                // Pumping messages here lets the control process the format change before the
                // status query that follows.
                Application.DoEvents();

                int width;
                int height;
                int numframes;
                int dropframes;
                int capturedMSecs;
                int i6;

                // The size is read back after the format change because the device may not honour
                // the requested width and height. The values read back become the effective size.
                axVideoCapX1.GetCapStatus(out width, out height, out numframes,
                                       out dropframes, out capturedMSecs, out i6);
                MCAP_VideoWidth = width;
                MCAP_VideoHeight = height;
                MotionCapture2010_Resize(this, EventArgs.Empty);
                origVidW = width;
                origVidH = height;
                // Preview starts with preview audio off and playback volume 0. The input level of
                // 80 stays, so audio can still be captured.
                axVideoCapX1.PreviewAudio = false;
                axVideoCapX1.StretchMode = VIDEOCAPXLib.vcxStretchModeEnum.vcxStretchModeCropToFit;
                axVideoCapX1.Preview = true;
                axVideoCapX1.SetAudioVolume(0);
                axVideoCapX1.SetAudioInputLevel(80);
                // Assigning the property to itself re-runs its setter, which reapplies flip and
                // filter settings to the newly connected device.
                MCAP_FlipVideo = _flipvideo;

                retVal = true;
            }

            catch (Exception)
            {
                // Any failure after the teardown returns false and leaves the local engine in
                // whatever partial state it reached.
                return false;

            }
            return retVal;
        }
        public void MCAP_DisconnectCamera()
        {
            // The local device is disconnected without stopping capture first. The grabber is
            // stopped and the network flag and state are reset.
            axVideoCapX1.Connected = false;
            axVideoGrabberNET1.Stop();
            File.Delete(videoGrabberTempFile);
            videoGrabberIsConnected = false;
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
            // This blocks the calling thread for 500 ms after the disconnect.
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Returns 1 when a capture starts, or when a local start fails, because a local failure is
        /// reported by message box, not by the return value. It returns 0 when the network
        /// recording does not reach Recording in time, and -1 when nothing is connected. A
        /// timeLimitSecs of 0 or less means manual stop.
        /// </summary>
        public int MCAP_StartCapture(int timeLimitSecs)
        {
            if (videoGrabberIsConnected)
            {
                if (timeLimitSecs > 0)
                {
                    // The limit is given to the grabber in seconds. For example, 30 stops the
                    // recording automatically after 30 s, while 0 or less means it runs until
                    // MCAP_EndCapture.
                    axVideoGrabberNET1.RecordingTimer = TxRecordingTimer.rtAutoStop;
                    axVideoGrabberNET1.RecordingTimerInterval = timeLimitSecs;
                }
                else
                {
                    axVideoGrabberNET1.RecordingTimer = TxRecordingTimer.rtManualStop;
                    axVideoGrabberNET1.RecordingTimerInterval = 0;
                }
                // Recording starts asynchronously. Success is known only when OnRecordingStarted
                // sets Recording within the wait window.
                axVideoGrabberNET1.StartRecording();
                if (!waitForIPCamera(MCAP_CAPTURE_STATE.Recording))
                {
                    return 0;
                }
                return 1;
            }
            if (!axVideoCapX1.Connected)
            {
                MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
                return -1;
            }
            // The dropped-frame count is reset only on the local path, before capture starts.
            MCAP_DroppedFrames = 0;
            // The limit is written even when it is 0 or less, and the enabled flag alone decides
            // whether it applies.
            axVideoCapX1.CapTimeLimit = timeLimitSecs;
            if (timeLimitSecs > 0)
            {
                axVideoCapX1.CapTimeLimitEnabled = true;
            }
            else
            {
                axVideoCapX1.CapTimeLimitEnabled = false;
            }

            try
            {
                axVideoCapX1.StartCapture();
                // Playback volume goes up to 80 while recording and back to 0 on pause and end.
                // Resume and pause must keep this pairing.
                axVideoCapX1.SetAudioVolume(80);
                MCAP_CaptureState = MCAP_CAPTURE_STATE.Recording;
            }
            catch (Exception ex)
            {
                String msg = ex.Message;
                // Device index 100 is the "capture device's own audio" choice set by
                // MCAP_SetAudioDevice.
                if (axVideoCapX1.CaptureAudio && axVideoCapX1.AudioDeviceIndex == 100)
                    msg = msg + Environment.NewLine + Environment.NewLine + "The selected camera may not provide audio. Try selecting a different audio source or turn off \"Record Audio\".";
                MessageBox.Show(msg);
            }
            return 1;
        }
        /// <summary>
        /// Busy-waits on the UI thread for the grabber's event handlers to move MCAP_CaptureState
        /// to the wanted state. The counter allows 3000 passes of DoEvents plus a 1 ms sleep, so
        /// the real wait is at least 3 seconds and usually longer because sleep granularity is
        /// coarser than 1 ms. On timeout it cancels the pending grabber command, logs, and returns
        /// false.
        /// </summary>
        bool waitForIPCamera(MCAP_CAPTURE_STATE stateToWaitFor)
        {
            // Each pass costs at least 1 ms plus message processing, so 3000 passes give the
            // minimum wait of about 3 s.
            int commandTimeout = 3000;

            while (commandTimeout-- > 0)
            {
                if (MCAP_CaptureState == stateToWaitFor)
                {
                    break;
                }
                // DoEvents is what lets OnPreviewStarted, OnRecordingStarted and OnRecordingPaused
                // run and change the state. Without it this loop could never see the change, since
                // those handlers run on this same thread.
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
            if (MCAP_CaptureState != stateToWaitFor)
            {
                // On timeout the pending command is cancelled, but MCAP_CaptureState keeps its
                // last value, so the caller decides what state to record.
                axVideoGrabberNET1.Cancel();
                OnLogMessage("ERROR: Previous Command Canceled! Did not reach " + stateToWaitFor.ToString() + " before timeout!");
            }
            return MCAP_CaptureState == stateToWaitFor;
        }
        /// <summary>
        /// For the grabber the extension is forced to match the recording method, so "next.avi"
        /// becomes "next.mp4" in time-shifted MP4 mode. An empty name leaves the grabber untouched
        /// but still clears MCAP_videoFileName.
        /// </summary>
        public void MCAP_NewCaptureFile(string newFileName)
        {
            // The dropped-frame count is reset for the new file on both paths.
            MCAP_DroppedFrames = 0;
            if (videoGrabberIsConnected)
            {
                if (newFileName.Length > 0)
                {
                    // The extension follows the recording method, not the requested name. For
                    // example, "take2.mp4" becomes "take2.avi" in traditional AVI mode.
                    string newFileExtension = (axVideoGrabberNET1.RecordingMethod == TxRecordingMethod.rmTraditionalAVI) ? ".avi" : ".mp4";

                    newFileName = Path.ChangeExtension(newFileName, newFileExtension);

                    if (MCAP_CaptureState == MCAP_CAPTURE_STATE.Recording)
                    {
                        // While recording, the output switches to the new file without stopping
                        // the session.
                        axVideoGrabberNET1.RecordToNewFileNow(newFileName, true);
                    }
                    else if (MCAP_CaptureState == MCAP_CAPTURE_STATE.Paused)
                    {
                        // A paused grabber is resumed, switched to the new file, allowed to reach
                        // Recording, and paused again, so it ends Paused with the new file set.
                        // The resume result is logged only, and the switch is tried even if the
                        // resume failed.
                        if (!MCAP_ResumeCapture())
                        {
                            OnLogMessage("ERROR: MCAP_NewCaptureFile() ResumeCapture did not succeed!");
                        }
                        axVideoGrabberNET1.RecordToNewFileNow(newFileName, true);

                        waitForIPCamera(MCAP_CAPTURE_STATE.Recording);
                        MCAP_PauseCapture();
                    }
                    else
                    {
                        OnLogMessage("ERROR: MCAP_NewCaptureFile() axVideoGrabber state is neither Paused nor Recording! No action taken.");
                    }
                }
            }
            else
            {
                // The local path only sets the capture file name, with no extension change.
                axVideoCapX1.CapFilename = newFileName;
            }
            // The stored name is the one after any extension change on the grabber path. On the
            // local path it is the name as given.
            MCAP_videoFileName = newFileName;

        }
        /// <summary>
        /// Native-format recording cannot pause. The output is redirected to the null device
        /// ("nul.mp4") instead, so frames are discarded until the next file switch. The state
        /// becomes Paused even when the wait times out or when recording was not under way.
        /// </summary>
        public void MCAP_PauseCapture()
        {
            if (videoGrabberIsConnected)
            {
                if (MCAP_CaptureState == MCAP_CAPTURE_STATE.Recording)
                {
                    // Only non-native recordings can use the grabber's pause. This depends on
                    // RecordingCanPause, which the constructor set to true.
                    if (!axVideoGrabberNET1.RecordingInNativeFormat)
                    {
                        axVideoGrabberNET1.PauseRecording();
                        if (!waitForIPCamera(MCAP_CAPTURE_STATE.Paused))
                        {
                        }
                    }
                    else
                    {
                        axVideoGrabberNET1.RecordToNewFileNow("nul.mp4", true);
                    }
                }
            }
            else
            {
                // Local pause also drops the playback volume to 0, in line with the volume pairing
                // described in MCAP_StartCapture.
                axVideoCapX1.PauseCapture();
                axVideoCapX1.SetAudioVolume(0);
            }
            // The state is forced to Paused on every path, including a grabber that was not
            // recording or a wait that timed out.
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Paused;

        }
        /// <summary>
        /// A grabber resume that times out leaves the state Idle, not Paused.
        /// </summary>
        public bool MCAP_ResumeCapture()
        {
            bool retVal = false;
            if (videoGrabberIsConnected)
            {
                // The resume is asynchronous, and success depends on OnRecordingStarted setting
                // Recording within the wait window.
                axVideoGrabberNET1.ResumeRecording();
                retVal = waitForIPCamera(MCAP_CAPTURE_STATE.Recording);
                if (retVal)
                {
                    MCAP_CaptureState = MCAP_CAPTURE_STATE.Recording;
                }
                else
                {
                    MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
                }
            }
            else
            {
                // Volume goes back to 80 before the local resume, in line with the volume pairing
                // described in MCAP_StartCapture.
                axVideoCapX1.SetAudioVolume(80);
                axVideoCapX1.ResumeCapture();
                MCAP_CaptureState = MCAP_CAPTURE_STATE.Recording;
                // The local path always reports success, since ResumeCapture gives no result here.
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// After a network recording stops, preview is restarted with the stored URL so the live
        /// view keeps running. The state is set to Idle without waiting for the preview.
        /// </summary>
        public void MCAP_EndCapture()
        {
            if (videoGrabberIsConnected)
            {
                // The recording is stopped only from Recording. A paused grabber recording is not
                // stopped here before the preview restarts.
                if (MCAP_CaptureState == MCAP_CAPTURE_STATE.Recording)
                {
                    axVideoGrabberNET1.StopRecording();
                }
                // The URL is reassigned from MCAP_IPCameraURL before the preview restarts, so a
                // URL changed since connect is used now.
                axVideoGrabberNET1.IPCameraURL = MCAP_IPCameraURL;
                axVideoGrabberNET1.StartPreview();
                File.Delete(videoGrabberTempFile);

            }
            else
            {
                // Stopping the local capture leads to CaptureEnd, whose handler also sets Idle and
                // raises VideoCaptureEnd.
                axVideoCapX1.StopCapture();
                axVideoCapX1.SetAudioVolume(0);
            }
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Idle;
        }

        public void MCAP_SetVolume(int volume)
        {
            // The level is stored and sent to the local engine only. The grabber's volume is not
            // changed.
            MCAP_VolumeLevel = volume;
            axVideoCapX1.SetAudioVolume(MCAP_VolumeLevel);
        }

        /// <summary>
        /// MCAP_CurrentFrame is -1 unless MCAP_FrameLenMS is positive. For example, a position of
        /// 1000 ms with 40 ms frames gives frame 25.
        /// </summary>
        public double MCAP_GetPos()
        {
            // The position comes from the local player in milliseconds. Frame numbers truncate, so
            // 1039 ms with 40 ms frames gives frame 25.
            MCAP_CurrentPos = axVideoCapX1.PlayerGetPos();
            if (MCAP_FrameLenMS > 0)
                MCAP_CurrentFrame = (int)(MCAP_CurrentPos / MCAP_FrameLenMS);
            else
                MCAP_CurrentFrame = -1;
            return MCAP_CurrentPos;
        }


        /// <summary>
        /// The indexes are reset to -1 before the new codec is set. This sets the codec on the trim
        /// instance (axVideoCapX2), not on the live capture.
        /// </summary>
        public void MCAP_SetCompression(int codecIndex)
        {
            // The profile and audio codec are cleared around the video codec change, so the trim
            // output uses only the selected video codec.
            axVideoCapX2.ProfileIndex = -1;
            axVideoCapX2.VideoCodecIndex = -1;
            axVideoCapX2.VideoCodecIndex = codecIndex;
            axVideoCapX2.AudioCodecIndex = -1;
        }

        /// <summary>
        /// The same codec name is looked up among the grabber's compressors. If it is not found
        /// there, the grabber records in pass-through mode.
        /// </summary>
        public void MCAP_SetCameraCompression(int codecIndex)
        {
            // The index is stored so each later connect reapplies it, unless compression is
            // bypassed.
            userCameraCodecIndex = codecIndex;
            axVideoCapX1.ProfileIndex = -1;
            axVideoCapX1.VideoCodecIndex = -1;
            axVideoCapX1.VideoCodecIndex = codecIndex;
            axVideoCapX1.AudioCodecIndex = -1;
            // For example, if the local codec at index 2 is named "ffdshow Video Codec" and that
            // name sits at position 5 in the grabber's compressor list, the grabber gets
            // compressor 5 in mixed mode.
            string codecName = axVideoCapX1.GetVideoCodecName(codecIndex);
            if (videoGrabberCodecsCB.Items.Contains(codecName))
            {
                axVideoGrabberNET1.CompressionMode = TxCompressionMode.cmMixed;
                axVideoGrabberNET1.VideoCompressor = videoGrabberCodecsCB.Items.IndexOf(codecName);
            }
            else
            {
                axVideoGrabberNET1.CompressionMode = TxCompressionMode.cmPassThrough; 
            }
        }

        public void MCAP_ShowCompressionDialog(bool CameraDialog)
        {
            try
            {
                // True opens the codec dialog of the live capture engine. False opens the one for
                // the trim engine that MCAP_SetCompression configures.
                if (CameraDialog)
                {
                    axVideoCapX1.ShowVideoCodecDlg();
                }
                else
                {
                    axVideoCapX2.ShowVideoCodecDlg();
                }
            }
            catch (Exception)
            {

            }
        }

        public void MCAP_SetVideoInputPort(int portIndex)
        {
            // The port index is passed straight to the local engine. Valid values are positions in
            // MCAP_VideoPortsList.
            axVideoCapX1.VideoInputIndex = portIndex;
        }

        public void MCAP_SetAudioInputPort(int portIndex)
        {
            // The port index is passed straight to the local engine. Valid values are positions in
            // MCAP_AudioInputList.
            axVideoCapX1.AudioInputIndex = portIndex;
        }

        /// <summary>
        /// Maps an index into MCAP_AudioDeviceList to a VideoCapX audio index. 0 means no audio
        /// (-1), 1 means the video device's own audio (100), and n≥2 maps to device n−2, matching
        /// the two fixed entries added in the constructor. For example, list index 3 gives audio
        /// device 1.
        /// </summary>
        public void MCAP_SetAudioDevice(int deviceIndex)
        {
            if (deviceIndex == 0)
            {
                deviceIndex = -1;
                MCAP_CaptureAudio = false;
                // Only the "no audio" choice touches the grabber. The other choices leave its
                // audio recording as it was, which a network connect sets to false.
                axVideoGrabberNET1.AudioRecording = false;
            }
            else if (deviceIndex == 1)
            {
                deviceIndex = 100;
                MCAP_CaptureAudio = true;
            }
            else
            {
                deviceIndex = deviceIndex - 2;
                MCAP_CaptureAudio = true;
            }
            // The mapped value goes to the local engine only. MCAP_CaptureAudio is updated, but
            // axVideoCapX1.CaptureAudio is not changed until the next connect.
            axVideoCapX1.AudioDeviceIndex = deviceIndex;
        }
        /// <summary>
        /// Format entries have the form "WxHxB,color", as built by refreshAvailableVideoSizes. The
        /// indexed format is only applied when its width and height text equal the requested Width
        /// and Height. Otherwise only the color format changes and the plain size is set. With no
        /// valid index, color format 15 is used for device index -2 and 0 for other devices.
        /// Preview is turned off during the change and then restored.
        /// </summary>
        public void MCAP_SetVideoFormat(int videoFormatListIndex, int Width, int Height)
        {
            // The index is stored even when it is out of range, so the next connect reapplies the
            // same index.
            MCAP_VideoFormatIndex = videoFormatListIndex;
            bool oldpreview = axVideoCapX1.Preview;
            // Preview is stopped around the change and restored to its earlier value at the end,
            // even if it was off before.
            axVideoCapX1.Preview = false;
            if (MCAP_VideoFormatList != null && MCAP_VideoFormatList.Count > videoFormatListIndex && videoFormatListIndex >= 0)
            {
                string value = MCAP_VideoFormatList.ElementAt(videoFormatListIndex);
                string[] parts = value.Split(',');
                // For example, "640x480x24,0" splits into "640x480x24" and "0", so wxh is "640",
                // "480", "24" and the color is 0. A request for 640×480 then applies the indexed
                // format, while 800×600 changes only the color and requests 800×600.
                string[] wxh = parts[0].Split('x');
                int color = Convert.ToInt32(parts[1]);
                axVideoCapX1.ColorFormat = color;
                MCAP_ColorFormat = color;
                if (wxh[0].Equals(Width.ToString()) && wxh[1].Equals(Height.ToString()))
                {
                    axVideoCapX1.SetVideoFormatEx(MCAP_VideoFormatIndex >= 0 ? MCAP_VideoFormatIndex : 0);
                    Width = Convert.ToInt32(wxh[0]);
                    Height = Convert.ToInt32(wxh[1]);
                }
            }
            else
            {
                // Device index -2 gets color format 15 and every other device gets 0. Both values
                // are also stored in MCAP_ColorFormat.
                if (axVideoCapX1.VideoDeviceIndex == -2)
                {
                    axVideoCapX1.ColorFormat = MCAP_ColorFormat = 15;
                }
                else
                {
                    axVideoCapX1.ColorFormat = MCAP_ColorFormat = 0;
                }
            }
            // The requested or matched size becomes the public size before it is sent to the
            // device, and the scale factors are recomputed from it.
            MCAP_VideoWidth = Width;
            MCAP_VideoHeight = Height;
            MotionCapture2010_Resize(this, EventArgs.Empty);
            axVideoCapX1.SetVideoFormat(MCAP_VideoWidth, MCAP_VideoHeight);
            axVideoCapX1.Preview = oldpreview;
        }

        private void refreshAvailableVideoInputs()
        {
            MCAP_VideoPortsList = new List<string>();
            int port;
            // The port count is read again on each pass, and the list position becomes the port
            // index for MCAP_SetVideoInputPort.
            for (port = 0; port < axVideoCapX1.GetVideoInputCount(); port++)
            {
                MCAP_VideoPortsList.Add(axVideoCapX1.GetVideoInputName(port));
            }
        }
        private void refreshAvailableVideoSizes()
        {
            try
            {
                // A new list is created on every call, so the list is empty when disconnected or
                // when the capabilities are not an int[,]. An exception part way through leaves a
                // partly filled list.
                MCAP_VideoFormatList = new List<string>();
                if (axVideoCapX1.Connected)
                {
                    // Each row of the capabilities array is read as width, height, a third value
                    // and a color format, giving entries like "640x480x24,0". The fourth column is
                    // what MCAP_SetVideoFormat parses after the comma.
                    int[,] arr = axVideoCapX1.GetVideoCaps() as int[,];
                    if (arr != null && arr.GetLength(0) > 0)
                    {
                        for (int i = 0; i < arr.GetLength(0); i++)
                        {
                            MCAP_VideoFormatList.Add(
                                arr[i, 0] + "x" + arr[i, 1] + "x" + arr[i, 2] + "," + arr[i, 3]);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public void MCAP_ReDraw()
        {
        }


        /// <summary>
        /// The camera index argument is ignored, and the connected device is always queried.
        /// Returns 0 on success and -1 when disconnected or on any exception.
        /// </summary>
        public int MCAP_DiscoverSettings(int NotUsedCamNdx)
        {
            try
            {
                if (!axVideoCapX1.Connected)
                {
                    return -1;
                }

                // The order is audio inputs first, then preview settings, then the video input
                // list, the format list and the size. The format list has to be rebuilt before
                // callers index into it.
                MCAP_AudioInputList.Clear();
                int icount;
                for (icount = 0; icount < axVideoCapX1.GetAudioInputCount(); icount++)
                {
                    MCAP_AudioInputList.Add(axVideoCapX1.GetAudioInputName(icount));
                }

                axVideoCapX1.PreviewAudio = false;
                axVideoCapX1.StretchMode = VIDEOCAPXLib.vcxStretchModeEnum.vcxStretchModeCropToFit;

                refreshAvailableVideoInputs();
                refreshAvailableVideoSizes();
                updateCurrentVideoSize();

                return 0;
            }
            catch (Exception)
            {
            }
            return -1;
        }
        /// <summary>
        /// The CRLF-separated string becomes one item per line. An out-of-range Indx clears the
        /// selection, and a null or empty string clears the list.
        /// </summary>
        public void AssignListToComboBox(ComboBox Dest, string CRLFString, int Indx)
        {
            // The box is cleared first, so items from a previous list never remain.
            Dest.Items.Clear();
            IList<string> result = CRLFDelimitedStringToIList(CRLFString);
            foreach (string item in result)
            {
                Dest.Items.Add(item);
            }
            if (Indx >= 0 && Indx < Dest.Items.Count)
            {
                Dest.SelectedIndex = Indx;
            }
            else
            {
                Dest.SelectedIndex = -1;
            }
        }
        private IList<string> CRLFDelimitedStringToIList(string CRLFString)
        {
            IList<string> results = new List<string>();
            if (!string.IsNullOrEmpty(CRLFString))
            {
                // The string is split only on exact CRLF pairs, so a lone "\n" stays inside an
                // item and a trailing CRLF adds an empty last item. For example, "A\r\nB\r\n"
                // gives "A", "B", "".
                string[] parts = System.Text.RegularExpressions.Regex.Split(CRLFString, "\r\n");
                foreach (string part in parts)
                {
                    results.Add(part);
                }
            }
            return results;
        }
        private void setdefaultVideoGrabberSettings()
        {
            // Every grabber property is written to a fixed value. Many of these are changed again
            // later: the constructor overrides the recording, pause and compressor settings, and
            // connecting sets the URL, file name, frame rate, audio and device initialization.
            axVideoGrabberNET1.AdjustOverlayAspectRatio = true;
            axVideoGrabberNET1.AdjustPixelAspectRatio = true;
            axVideoGrabberNET1.AnalogVideoStandard = -1;
            axVideoGrabberNET1.ASFAudioBitRate = -1;
            axVideoGrabberNET1.ASFAudioChannels = -1;
            axVideoGrabberNET1.ASFBufferWindow = -1;
            axVideoGrabberNET1.ASFFixedFrameRate = true;
            axVideoGrabberNET1.ASFMediaServerPublishingPoint = "";
            axVideoGrabberNET1.ASFMediaServerRemovePublishingPointAfterDisconnect = false;
            axVideoGrabberNET1.ASFMediaServerTemplatePublishingPoint = "";
            axVideoGrabberNET1.ASFNetworkMaxUsers = 5;
            axVideoGrabberNET1.ASFNetworkPort = 0;
            axVideoGrabberNET1.ASFProfile = -1;
            axVideoGrabberNET1.ASFProfileFromCustomFile = "";
            axVideoGrabberNET1.ASFVideoBitRate = -1;
            axVideoGrabberNET1.ASFVideoFrameRate = 0;
            axVideoGrabberNET1.ASFVideoHeight = -1;
            axVideoGrabberNET1.ASFVideoMaxKeyFrameSpacing = -1;
            axVideoGrabberNET1.ASFVideoQuality = -1;
            axVideoGrabberNET1.ASFVideoWidth = -1;
            axVideoGrabberNET1.AspectRatioToUse = -1;
            axVideoGrabberNET1.AssociateAudioAndVideoDevices = false;
            axVideoGrabberNET1.AudioBalance = 0;
            axVideoGrabberNET1.AudioCompressor = 0;
            axVideoGrabberNET1.AudioDevice = -1;
            axVideoGrabberNET1.AudioDeviceRendering = false;
            axVideoGrabberNET1.AudioInput = -1;
            axVideoGrabberNET1.AudioInputBalance = 0;
            axVideoGrabberNET1.AudioInputLevel = 65535;
            axVideoGrabberNET1.AudioInputMono = false;
            axVideoGrabberNET1.AudioPeakEvent = false;
            axVideoGrabberNET1.AudioRecording = false;
            axVideoGrabberNET1.AudioRenderer = -1;
            axVideoGrabberNET1.AudioStreamNumber = -1;
            axVideoGrabberNET1.AudioSyncAdjustment = 0;
            axVideoGrabberNET1.AudioSyncAdjustmentEnabled = false;
            axVideoGrabberNET1.AudioVolume = 32767;
            axVideoGrabberNET1.AutoConnectRelatedPins = true;
            axVideoGrabberNET1.AutoFileNameDateTimeFormat = "yymmdd_hhmmss_zzz";
            axVideoGrabberNET1.AutoFileNameMinDigits = 6;
            axVideoGrabberNET1.AutoFilePrefix = "vg";
            axVideoGrabberNET1.AutoRefreshPreview = false;
            axVideoGrabberNET1.AutoStartPlayer = true;
            axVideoGrabberNET1.AVIDurationUpdated = true;
            axVideoGrabberNET1.AVIFormatOpenDML = true;
            axVideoGrabberNET1.AVIFormatOpenDMLCompatibilityIndex = true;
            axVideoGrabberNET1.BackColor = System.Drawing.Color.DarkGray;
            axVideoGrabberNET1.BufferCount = -1;
            axVideoGrabberNET1.BurstCount = 3;
            axVideoGrabberNET1.BurstInterval = 0;
            axVideoGrabberNET1.BurstMode = false;
            axVideoGrabberNET1.CameraControlSettings = true;
            axVideoGrabberNET1.CaptureFileExt = "";
            axVideoGrabberNET1.ColorKeyEnabled = false;
            axVideoGrabberNET1.Cropping_Enabled = false;
            axVideoGrabberNET1.Cropping_Height = 120;
            axVideoGrabberNET1.Cropping_Outbounds = true;
            axVideoGrabberNET1.Cropping_Width = 160;
            axVideoGrabberNET1.Cropping_X = 0;
            axVideoGrabberNET1.Cropping_Y = 0;
            axVideoGrabberNET1.Cropping_Zoom = 1;
            axVideoGrabberNET1.Display_Active = true;
            axVideoGrabberNET1.Display_AlphaBlendEnabled = false;
            axVideoGrabberNET1.Display_AlphaBlendValue = 180;
            axVideoGrabberNET1.Display_AutoSize = false;
            axVideoGrabberNET1.Display_Embedded = true;
            axVideoGrabberNET1.Display_FullScreen = false;
            axVideoGrabberNET1.Display_Height = 240;
            axVideoGrabberNET1.Display_Left = 10;
            axVideoGrabberNET1.Display_Monitor = 0;
            axVideoGrabberNET1.Display_MouseMovesWindow = true;
            axVideoGrabberNET1.Display_PanScanRatio = 50;
            axVideoGrabberNET1.Display_StayOnTop = false;
            axVideoGrabberNET1.Display_Top = 10;
            axVideoGrabberNET1.Display_TransparentColorEnabled = false;
            axVideoGrabberNET1.Display_TransparentColorValue = 255;
            axVideoGrabberNET1.Display_VideoPortEnabled = true;
            axVideoGrabberNET1.Display_Visible = true;
            axVideoGrabberNET1.Display_Width = 320;
            axVideoGrabberNET1.DoubleBuffered = false;
            // The polling interval is later changed to 1 by MCAP_RefreshCaptureStats on its first
            // network refresh.
            axVideoGrabberNET1.DroppedFramesPollingInterval = -1;
            axVideoGrabberNET1.DualDisplay_Active = false;
            axVideoGrabberNET1.DualDisplay_AlphaBlendEnabled = false;
            axVideoGrabberNET1.DualDisplay_AlphaBlendValue = 180;
            axVideoGrabberNET1.DualDisplay_AutoSize = false;
            axVideoGrabberNET1.DualDisplay_Embedded = false;
            axVideoGrabberNET1.DualDisplay_FullScreen = false;
            axVideoGrabberNET1.DualDisplay_Height = 240;
            axVideoGrabberNET1.DualDisplay_Left = 20;
            axVideoGrabberNET1.DualDisplay_Monitor = 0;
            axVideoGrabberNET1.DualDisplay_MouseMovesWindow = true;
            axVideoGrabberNET1.DualDisplay_PanScanRatio = 50;
            axVideoGrabberNET1.DualDisplay_StayOnTop = false;
            axVideoGrabberNET1.DualDisplay_Top = 400;
            axVideoGrabberNET1.DualDisplay_TransparentColorEnabled = false;
            axVideoGrabberNET1.DualDisplay_TransparentColorValue = 255;
            axVideoGrabberNET1.DualDisplay_VideoPortEnabled = false;
            axVideoGrabberNET1.DualDisplay_Visible = true;
            axVideoGrabberNET1.DualDisplay_Width = 320;
            axVideoGrabberNET1.DVDateTimeEnabled = true;
            axVideoGrabberNET1.DVDiscontinuityMinimumInterval = 3;
            axVideoGrabberNET1.DVDTitle = 0;
            axVideoGrabberNET1.DVRecordingInNativeFormatSeparatesStreams = false;
            axVideoGrabberNET1.DVReduceFrameRate = false;
            axVideoGrabberNET1.DVRgb219 = false;
            axVideoGrabberNET1.DVTimeCodeEnabled = true;
            axVideoGrabberNET1.EventNotificationSynchrone = true;
            axVideoGrabberNET1.FixFlickerOrBlackCapture = false;
            axVideoGrabberNET1.FrameCaptureHeight = -1;
            axVideoGrabberNET1.FrameCaptureWidth = -1;
            axVideoGrabberNET1.FrameCaptureWithoutOverlay = false;
            axVideoGrabberNET1.FrameCaptureZoomSize = 100;
            axVideoGrabberNET1.FrameNumberStartsFromZero = false;
            // A frame rate of 0 stays in effect until a network connect writes the requested rate.
            axVideoGrabberNET1.FrameRate = 0;
            axVideoGrabberNET1.FrameRateDivider = 0;
            axVideoGrabberNET1.HoldRecording = false;
            axVideoGrabberNET1.ImageOverlay_AlphaBlend = false;
            axVideoGrabberNET1.ImageOverlay_AlphaBlendValue = 180;
            axVideoGrabberNET1.ImageOverlay_ChromaKey = false;
            axVideoGrabberNET1.ImageOverlay_ChromaKeyLeewayPercent = 25;
            axVideoGrabberNET1.ImageOverlay_ChromaKeyRGBColor = 0;
            axVideoGrabberNET1.ImageOverlay_Height = -1;
            axVideoGrabberNET1.ImageOverlay_LeftLocation = 10;
            axVideoGrabberNET1.ImageOverlay_RotationAngle = 0;
            axVideoGrabberNET1.ImageOverlay_StretchToVideoSize = false;
            axVideoGrabberNET1.ImageOverlay_TargetDisplay = -1;
            axVideoGrabberNET1.ImageOverlay_TopLocation = 10;
            axVideoGrabberNET1.ImageOverlay_Transparent = false;
            axVideoGrabberNET1.ImageOverlay_TransparentColorValue = 0;
            axVideoGrabberNET1.ImageOverlay_UseTransparentColor = false;
            axVideoGrabberNET1.ImageOverlay_Width = -1;
            axVideoGrabberNET1.ImageOverlayEnabled = false;
            axVideoGrabberNET1.ImageOverlaySelector = 0;
            axVideoGrabberNET1.IPCameraURL = "";
            axVideoGrabberNET1.JPEGProgressiveDisplay = false;
            axVideoGrabberNET1.JPEGQuality = 100;
            axVideoGrabberNET1.LicenseString = "N/A";
            axVideoGrabberNET1.Location = new System.Drawing.Point(245, 329);
            axVideoGrabberNET1.LogoDisplayed = false;
            axVideoGrabberNET1.MixAudioSamples_CurrentSourceLevel = 100;
            axVideoGrabberNET1.MixAudioSamples_ExternalSourceLevel = 100;
            axVideoGrabberNET1.Mixer_MosaicColumns = 1;
            axVideoGrabberNET1.Mixer_MosaicLines = 1;
            axVideoGrabberNET1.MotionDetector_CompareBlue = true;
            axVideoGrabberNET1.MotionDetector_CompareGreen = true;
            axVideoGrabberNET1.MotionDetector_CompareRed = true;
            axVideoGrabberNET1.MotionDetector_Enabled = false;
            axVideoGrabberNET1.MotionDetector_GreyScale = false;
            axVideoGrabberNET1.MotionDetector_Grid = @"5555555555 5555555555 5555555555 5555555555 5555555555 5555555555 5555555555 5555555555 5555555555 5555555555";
            axVideoGrabberNET1.MotionDetector_MaxDetectionsPerSecond = 0;
            axVideoGrabberNET1.MotionDetector_ReduceCPULoad = 1;
            axVideoGrabberNET1.MotionDetector_ReduceVideoNoise = false;
            axVideoGrabberNET1.MotionDetector_Triggered = false;
            axVideoGrabberNET1.MouseWheelEventEnabled = true;
            axVideoGrabberNET1.MultiplexedInputEmulation = true;
            axVideoGrabberNET1.MultiplexedStabilizationDelay = 100;
            axVideoGrabberNET1.MultiplexedSwitchDelay = 0;
            axVideoGrabberNET1.Multiplexer = -1;
            axVideoGrabberNET1.MuteAudioRendering = false;
            axVideoGrabberNET1.Name = "VideoGrabber1";
            axVideoGrabberNET1.NotificationSleepTime = -1;
            axVideoGrabberNET1.OnFrameBitmapEventSynchrone = false;
            axVideoGrabberNET1.OpenURLAsync = true;
            axVideoGrabberNET1.OverlayAfterTransform = false;
            axVideoGrabberNET1.PlayerAudioRendering = true;
            axVideoGrabberNET1.PlayerDuration = 1;
            axVideoGrabberNET1.PlayerFastSeekSpeedRatio = 4;
            axVideoGrabberNET1.PlayerFileName = "";
            axVideoGrabberNET1.PlayerForcedCodec = "";
            axVideoGrabberNET1.PlayerFramePosition = 1;
            axVideoGrabberNET1.PlayerRefreshPausedDisplay = false;
            axVideoGrabberNET1.PlayerRefreshPausedDisplayFrameRate = 0;
            axVideoGrabberNET1.PlayerSpeedRatio = 1;
            axVideoGrabberNET1.PlayerTimePosition = 0;
            axVideoGrabberNET1.PlayerTrackBarSynchrone = false;
            axVideoGrabberNET1.PlaylistIndex = 0;
            axVideoGrabberNET1.PreallocCapFileCopiedAfterRecording = true;
            axVideoGrabberNET1.PreallocCapFileEnabled = false;
            axVideoGrabberNET1.PreallocCapFileName = "";
            axVideoGrabberNET1.PreallocCapFileSizeInMB = 100;
            axVideoGrabberNET1.PreviewZoomSize = 100;
            // Quick device initialization starts off and is turned on by every network connect.
            axVideoGrabberNET1.QuickDeviceInitialization = false;
            axVideoGrabberNET1.RawAudioSampleCapture = false;
            axVideoGrabberNET1.RawCaptureAsyncEvent = true;
            axVideoGrabberNET1.RawVideoSampleCapture = false;
            axVideoGrabberNET1.RecordingAudioBitRate = -1;
            axVideoGrabberNET1.RecordingBacktimedFramesCount = 0;
            // Pausing is disabled here and re-enabled by the constructor right after this method
            // returns.
            axVideoGrabberNET1.RecordingCanPause = false;
            axVideoGrabberNET1.RecordingFileName = "";
            // Native format is on here. The constructor turns it off, and each network connect
            // then sets it from MCAP_BypassSoftwareCompression.
            axVideoGrabberNET1.RecordingInNativeFormat = true;
            axVideoGrabberNET1.RecordingOnMotion_Enabled = false;
            axVideoGrabberNET1.RecordingOnMotion_MotionThreshold = 0;
            axVideoGrabberNET1.RecordingOnMotion_NoMotionPauseDelayMs = 5000;
            axVideoGrabberNET1.RecordingPauseCreatesNewFile = false;
            axVideoGrabberNET1.RecordingTimerInterval = 0;
            axVideoGrabberNET1.RecordingVideoBitRate = -1;
            axVideoGrabberNET1.Reencoding_IncludeAudioStream = true;
            axVideoGrabberNET1.Reencoding_IncludeVideoStream = true;
            axVideoGrabberNET1.Reencoding_NewVideoClip = "";
            axVideoGrabberNET1.Reencoding_SourceVideoClip = "";
            axVideoGrabberNET1.Reencoding_StartFrame = -1;
            axVideoGrabberNET1.Reencoding_StartTime = -1;
            axVideoGrabberNET1.Reencoding_StopFrame = -1;
            axVideoGrabberNET1.Reencoding_StopTime = -1;
            axVideoGrabberNET1.Reencoding_UseAudioCompressor = false;
            axVideoGrabberNET1.Reencoding_UseFrameGrabber = true;
            axVideoGrabberNET1.Reencoding_UseVideoCompressor = false;
            axVideoGrabberNET1.Reencoding_WMVOutput = false;
            axVideoGrabberNET1.ScreenRecordingLayeredWindows = false;
            axVideoGrabberNET1.ScreenRecordingMonitor = 0;
            axVideoGrabberNET1.ScreenRecordingNonVisibleWindows = false;
            axVideoGrabberNET1.ScreenRecordingThroughClipboard = false;
            axVideoGrabberNET1.ScreenRecordingWithCursor = true;
            axVideoGrabberNET1.SendToDV_DeviceIndex = -1;
            axVideoGrabberNET1.Size = new System.Drawing.Size(408, 312);
            axVideoGrabberNET1.SpeakerBalance = 0;
            axVideoGrabberNET1.SpeakerControl = false;
            axVideoGrabberNET1.SpeakerVolume = 65535;
            axVideoGrabberNET1.StoragePath = @"F:\Source Tree\Main\Binaries\Datastead\vidgrab_9.2.1.4\CSharp_VB.NET\DEMOS\C#\MainDemo";
            axVideoGrabberNET1.StoreDeviceSettingsInRegistry = true;
            axVideoGrabberNET1.TabIndex = 33;
            axVideoGrabberNET1.TextOverlay_Enabled = false;
            axVideoGrabberNET1.TextOverlay_HighResFont = true;
            axVideoGrabberNET1.TextOverlay_Left = 0;
            axVideoGrabberNET1.TextOverlay_Right = -1;
            axVideoGrabberNET1.TextOverlay_Scrolling = false;
            axVideoGrabberNET1.TextOverlay_ScrollingSpeed = 1;
            axVideoGrabberNET1.TextOverlay_Selector = 0;
            axVideoGrabberNET1.TextOverlay_Shadow = true;
            axVideoGrabberNET1.TextOverlay_TargetDisplay = -1;
            axVideoGrabberNET1.TextOverlay_Top = 0;
            axVideoGrabberNET1.TextOverlay_Transparent = true;
            axVideoGrabberNET1.ThirdPartyDeinterlacer = "";
            axVideoGrabberNET1.TranslateMouseCoordinates = true;
            axVideoGrabberNET1.TunerFrequency = -1;
            axVideoGrabberNET1.TVChannel = 0;
            axVideoGrabberNET1.TVCountryCode = 0;
            axVideoGrabberNET1.TVUseFrequencyOverrides = false;
            axVideoGrabberNET1.UseClock = true;
            axVideoGrabberNET1.VCRHorizontalLocking = false;
            axVideoGrabberNET1.Version = "v9.2.1.4 (build 140701) - Copyright ©2014 Datastead";
            axVideoGrabberNET1.VideoCompression_DataRate = -1;
            axVideoGrabberNET1.VideoCompression_KeyFrameRate = 15;
            axVideoGrabberNET1.VideoCompression_PFramesPerKeyFrame = 0;
            axVideoGrabberNET1.VideoCompression_Quality = 1;
            axVideoGrabberNET1.VideoCompression_WindowSize = -1;
            // Compressor 0 is a placeholder that the constructor replaces with the position of its
            // preferred codec, or -1 when that codec is not listed.
            axVideoGrabberNET1.VideoCompressor = 0;
            axVideoGrabberNET1.VideoControlSettings = true;
            axVideoGrabberNET1.VideoDevice = -1;
            axVideoGrabberNET1.VideoFormat = -1;
            axVideoGrabberNET1.VideoFromImages_RepeatIndefinitely = false;
            axVideoGrabberNET1.VideoFromImages_SourceDirectory = @"F:\Source Tree\Main\Binaries\Datastead\vidgrab_9.2.1.4\CSharp_VB.NET\DEMOS\C#\MainDemo";
            axVideoGrabberNET1.VideoFromImages_TemporaryFile = "SetOfBitmaps01.dat";
            axVideoGrabberNET1.VideoInput = -1;
            axVideoGrabberNET1.VideoProcessing_Brightness = 0;
            axVideoGrabberNET1.VideoProcessing_Contrast = 0;
            axVideoGrabberNET1.VideoProcessing_FlipHorizontal = false;
            axVideoGrabberNET1.VideoProcessing_FlipVertical = false;
            axVideoGrabberNET1.VideoProcessing_GrayScale = false;
            axVideoGrabberNET1.VideoProcessing_Hue = 0;
            axVideoGrabberNET1.VideoProcessing_InvertColors = false;
            axVideoGrabberNET1.VideoProcessing_Pixellization = 1;
            axVideoGrabberNET1.VideoProcessing_RotationCustomAngle = 45.5;
            axVideoGrabberNET1.VideoProcessing_Saturation = 0;
            axVideoGrabberNET1.VideoQualitySettings = true;
            axVideoGrabberNET1.VideoRendererExternalIndex = -1;
            axVideoGrabberNET1.VideoSize = -1;
            axVideoGrabberNET1.VideoSource_FileOrURL = "";
            axVideoGrabberNET1.VideoSource_FileOrURL_StartTime = -1;
            axVideoGrabberNET1.VideoSource_FileOrURL_StopTime = -1;
            axVideoGrabberNET1.VideoSubtype = -1;
            axVideoGrabberNET1.VideoVisibleWhenStopped = false;
            axVideoGrabberNET1.VirtualAudioStreamControl = -1;
            axVideoGrabberNET1.VirtualVideoStreamControl = -1;
            axVideoGrabberNET1.ZoomCoeff = 1000;
            axVideoGrabberNET1.ZoomXCenter = 0;
            axVideoGrabberNET1.ZoomYCenter = 0;
        }


        #region debug events
        /// <summary>
        /// Drives the Paused state that waitForIPCamera polls after PauseRecording.
        /// </summary>
        private void axVideoGrabberNET1_OnRecordingPaused(object sender, System.EventArgs e)
        {
            // The state is set without checking the previous one, so any pause notification moves
            // the state to Paused.
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Paused;
        }

        /// <summary>
        /// Drives the Recording state that waitForIPCamera polls after StartRecording,
        /// ResumeRecording and RecordToNewFileNow.
        /// </summary>
        private void axVideoGrabberNET1_OnRecordingStarted(object sender, IVideoGrabberNETEvents_OnRecordingStartedEvent e)
        {
            // The state is set without checking the previous one. A start after RecordToNewFileNow
            // or a resume therefore also leaves it at Recording.
            MCAP_CaptureState = MCAP_CAPTURE_STATE.Recording;
        }

        /// <summary>
        /// Promotes the state only from Connecting. StartPreview is also called from
        /// MCAP_EndCapture while the state is still Recording, and in that case the later
        /// transition to Idle must stand.
        /// </summary>
        private void axVideoGrabberNET1_OnPreviewStarted(object sender, System.EventArgs e)
        {
            if (MCAP_CaptureState == MCAP_CAPTURE_STATE.Connecting)
            {
                MCAP_CaptureState = MCAP_CAPTURE_STATE.Previewing;
            }
        }

        private void axVideoGrabberNET1_OnLog(object sender, AxVidgrab_NET.IVideoGrabberNETEvents_OnLogEvent e)
        {
            // Grabber log entries reach LogMessageEvent as the log type, " : ", and the message
            // text.
            OnLogMessage(e.logType + " : " + e.infoMsg);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private AxVIDEOCAPXLib.AxVideoCapX axVideoCapX1;
        private AxVIDEOCAPXLib.AxVideoCapX axVideoCapX2;
        private AxVidgrab_NET.AxVideoGrabberNET axVideoGrabberNET1;

        /// <summary>
        /// Only the components container is disposed here. The ActiveX children are released
        /// through the base class's control disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// axVideoCapX1 fills the control, while the trim control and the grabber sit hidden at
        /// fixed spots. The grabber is added first, which puts it frontmost. A network connect then
        /// docks it to fill and brings it to the front.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionCapture2010));
            this.axVideoCapX1 = new AxVIDEOCAPXLib.AxVideoCapX();
            this.axVideoCapX2 = new AxVIDEOCAPXLib.AxVideoCapX();
            this.axVideoGrabberNET1 = new AxVidgrab_NET.AxVideoGrabberNET();
            ((System.ComponentModel.ISupportInitialize)(this.axVideoCapX1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axVideoCapX2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axVideoGrabberNET1)).BeginInit();
            this.SuspendLayout();
            // 
            // axVideoCapX1
            // 
            this.axVideoCapX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axVideoCapX1.Enabled = true;
            this.axVideoCapX1.Location = new System.Drawing.Point(0, 0);
            this.axVideoCapX1.Name = "axVideoCapX1";
            this.axVideoCapX1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axVideoCapX1.OcxState")));
            this.axVideoCapX1.Size = new System.Drawing.Size(754, 531);
            this.axVideoCapX1.TabIndex = 0;
            // 
            // axVideoCapX2
            // 
            this.axVideoCapX2.Enabled = true;
            this.axVideoCapX2.Location = new System.Drawing.Point(56, 45);
            this.axVideoCapX2.Name = "axVideoCapX2";
            this.axVideoCapX2.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axVideoCapX2.OcxState")));
            this.axVideoCapX2.Size = new System.Drawing.Size(227, 145);
            this.axVideoCapX2.TabIndex = 1;
            this.axVideoCapX2.Visible = false;
            // 
            // axVideoGrabberNET1
            // 
            this.axVideoGrabberNET1.Location = new System.Drawing.Point(324, 46);
            this.axVideoGrabberNET1.Name = "axVideoGrabberNET1";
            this.axVideoGrabberNET1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axVideoGrabberNET1.OcxState")));
            this.axVideoGrabberNET1.Size = new System.Drawing.Size(222, 143);
            this.axVideoGrabberNET1.TabIndex = 2;
            this.axVideoGrabberNET1.Visible = false;
            // 
            // MotionCapture2010
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axVideoGrabberNET1);
            this.Controls.Add(this.axVideoCapX2);
            this.Controls.Add(this.axVideoCapX1);
            this.Name = "MotionCapture2010";
            this.Size = new System.Drawing.Size(754, 531);
            ((System.ComponentModel.ISupportInitialize)(this.axVideoCapX1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axVideoCapX2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axVideoGrabberNET1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The grabber event handlers and waitForIPCamera depend on this ordering of transitions:
        /// Connecting to Previewing, then Recording and Paused.
        /// </summary>
        public enum MCAP_CAPTURE_STATE
        {
            /// <summary>
            /// The numeric values matter: several methods compare states with &lt; and &gt;=, not
            /// only ==.
            /// </summary>
            Idle = 0,
            Connecting = 1,
            Previewing = 2,
            Recording = 3,
            /// <summary>
            /// Paused is numbered above Recording, so "&gt;= Recording" treats a paused session as
            /// capturing, and the "&lt; Recording" check in showHideLivePreview leaves a paused
            /// session's state alone.
            /// </summary>
            Paused = 4,
        }

    }
}
