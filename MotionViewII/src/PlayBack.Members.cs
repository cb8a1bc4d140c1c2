/*
 * Holds the main window's behaviour: licence and trial state, branding, user settings, clip and
 * thumbnail navigation, synchronised playback of eight players, trimming and export, film strips,
 * drawing tools, camera recording and narrated lessons. Player 1, Ucontrols[0], is the master: its
 * frame length turns the main slider trackBar1, which counts frames from the BeginMoment mark,
 * into milliseconds, and every other player follows at its own sync offset. Trims and conversions
 * run on the hidden motionCaptureTrim control while waitForTrim pumps messages until its
 * completion event or a cancel. Recording is handed to CaptureVideo, which calls back
 * recordingIsFinishing and recordingIsFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using MotionControl;
using CSUtilities;

namespace MotionViewII
{
    public partial class PlayBack
    {
        #region licence and trial
        public const string RELEASEVERSION = "2.0";
        // a 24-character key with "-" and the version's digits appended
        static readonly int RequiredREGIDLength = 24 + RELEASEVERSION.Length;
        public enum LicenseType { Elite, Basic, None }
        /// <summary>
        /// The "?" starting values are one character long, so until a full key is stored
        /// getLicenseLevel reports None and the About box shows no licence.
        /// </summary>
        string keyLokMagic = "?", regId = "?", licensedName = "", licenseError = "", expirationMessage = "";
        bool keyLokRequired, evalMode, licenseTimeout;
        int killIntervals;
        /// <summary>
        /// The About box shows the trial ending 20 minutes after this time.
        /// </summary>
        DateTime DemoStartTime;
        System.Windows.Forms.Timer killTimer;

        /// <summary>
        /// With RELEASEVERSION "2.0" a full regId is 27 characters; among those, the "-BASI-"
        /// marker alone decides Basic over Elite.
        /// </summary>
        public LicenseType getLicenseLevel()
        {
            if (regId.Length != RequiredREGIDLength)
                return LicenseType.None;
            return regId.Contains("-BASI-") ? LicenseType.Basic : LicenseType.Elite;
        }

        // a window of the program is usable only while the licence or its trial holds
        bool activateControls(Control c)
        {
            // Returns the state it set, so it is false once licenseTimeout holds.
            c.Enabled = !licenseTimeout;
            return c.Enabled;
        }

        // hands over to the activation program (or tells how to activate) and ends this one
        void LaunchActivator()
        {
            string activator = Path.Combine(Application.StartupPath, "Activator.exe");
            // The activator gets the licensed name as one quoted argument; without the program
            // only the instructions are shown.
            if (File.Exists(activator))
                Process.Start(activator, "\"" + licensedName + "\"");
            else
                MessageBox.Show(Translate.how_to_activate + myBaseName + ".", Translate.missing_license);
            // Close is posted rather than called, so the window closes after the current handler
            // finishes.
            BeginInvoke(new MethodInvoker(Close));
        }

        // the window's controls, not the window, so that it can still be closed
        void setAppEnabled(bool enabled)
        {
            foreach (Control c in Controls)
                c.Enabled = enabled;
            // The players get their own loop, which also reaches any not held directly in the
            // form's Controls.
            foreach (PlayerControl p in Ucontrols)
                p.Enabled = enabled;
        }
        #endregion

        #region fields
        /// <summary>
        /// wifigrabber points at a program in the startup folder, started from a player's menu.
        /// </summary>
        string myBaseName = "", myName = "", wifigrabber = Path.Combine(Application.StartupPath, "WiFiVideoGrabber.exe");
        string[] commandLineArgs;
        bool pitboxMode, dataCollectionOk, showConfigBtn = true, layoutOn = true;
        Form showsplash;
        public string captureFolder = "", defaultCaptureFolder = "", importFolder = "";
        string lastFolderOpened = "", lastFileOpened = "";
        // camera n's clips carry camFilePrefix + n + camFileSuffix, so every tag has the same length
        public string camFilePrefix = "_cam", camFileSuffix = "";
        /// <summary>
        /// With the defaults this is "_cam1"; stepFile matches the same prefix and suffix around
        /// digits 2-8 for the other cameras.
        /// </summary>
        public string cam1FileKey { get { return camFilePrefix + "1" + camFileSuffix; } }
        /// <summary>
        /// Extensions are lower-cased before lookup, so these entries must stay lower case.
        /// </summary>
        static readonly string[] clipTypes = { ".avi", ".wmv", ".mp4", ".mov", ".mpg", ".mpeg" };
        List<string> recentFiles = new List<string>();
        /// <summary>
        /// Players whose stopwatch menu item is checked; UpdateStatus reports only one of them.
        /// </summary>
        HashSet<PlayerControl> stopwatchPlayers = new HashSet<PlayerControl>();
        /// <summary>
        /// Indexed like Ucontrols; entry 0 of showVidCheckboxes is not read here, as player 1
        /// always counts as shown.
        /// </summary>
        CheckBox[] showVidCheckboxes = new CheckBox[8];
        Panel[] cameraPanels = new Panel[8];
        PlayerControl userControl1, userControl2, userControl3, userControl4, userControl5, userControl6, userControl7, userControl8, activeMicroPlayer;
        /// <summary>
        /// The last player clicked or selected, or player 1 before any has been.
        /// </summary>
        PlayerControl active { get { return activeMicroPlayer ?? Ucontrols[0]; } }
        /// <summary>
        /// Maps each tool button to the name sent to the players; several buttons share a name,
        /// such as Step and Zoom with "none", and the key order is what the Tool setting stores as
        /// an index.
        /// </summary>
        Dictionary<RadioButton, string> tools;
        string currentDrawingTool = "none";
        VideoManager vm;
        EasyFileManager easyFileManager;
        ICloudProvider.ICloudProvider icloud;
        ThumbList.ThumbList thumbMaker;
        public CaptureVideo CaptureVideo;
        AskAboutCamera askAboutUSBCamera;
        AskAboutConversion askAboutConvertingVideos;
        AskAboutExport askAboutExportForm;
        AskAboutCancel cancelForm;
        AskAboutPreset askAboutPreset;
        AudioTriggerForm audioTrigger;
        DataCollector.DataCollector dataCollector;
        ResourceManagerCtl.ResourceManagerCtl userSettings;
        SoundPlayer RecordStartAlert, RecordStopAlert;
        FileSystemWatcher fileSystemWatcher1;
        Process thumbnailCreatorProc;
        /// <summary>
        /// thumbRefreshInProgress and processingFilmStrip hold off the delayed thumbnail refresh;
        /// processingFilmStrip also tells filmStrip whether beforeStrip is already saved.
        /// </summary>
        bool thumbRefreshInProgress, processingFilmStrip, processingNewlyRecordedFiles, endOfRecordIsProcessing;
        /// <summary>
        /// trimDone is cleared by reEncodeVideo and set by the trim completion event, and
        /// waitForTrim polls it.
        /// </summary>
        bool isPlaying, AutoReverseGoingForward = true, trimDone;
        /// <summary>
        /// openDepth counts nested entries into PlayBack_FileConvertEvent; captureTimeLimit is in
        /// seconds, 0 for no limit.
        /// </summary>
        int slowMoTicks, captureTimeLimit, openDepth;
        DateTime recordingStarted;
        Point lastMouse;
        bool panned;
        string[] beforeStrip;   // what the players showed before the film strip
        bool previewsWereVisible;
        enum exportOption { showDialog, mergeAllVideos }
        #endregion

        public PlayBack(string[] commandLineArgs)
        {
            this.commandLineArgs = commandLineArgs;
            InitializeComponent();
            // Always eight players; CaptureVideo builds one camera panel for each.
            Ucontrols = new PlayerControl[8];
            for (int i = 0; i < Ucontrols.Length; i++)
                Ucontrols[i] = new PlayerControl();
            language = lessonFileName = projectFolder = "";
            lessonFPS = 10;
            lessonWidth = 852;
            lessonHeight = 480;
            tools = new Dictionary<RadioButton, string> {
                { Step, "none" }, { SelectButton, "select" }, { LineButton, "line" }, { ArrowButton, "polylinearrow" }, { BoxButton, "square" },
                { CircleButton, "circle" }, { AngleButton, "angle" }, { QuickAngleButton, "quickangle" }, { FreeButton, "free" }, { TargetButton, "target" },
                { TextButton, "text" }, { PolyButton, "polyline" }, { PolyArrowButton, "polylinearrow" }, { CurveButton, "polycurve" },
                { CurveArrowButton, "polycurvearrow" }, { SineLeftButton, "sineleft" }, { SineRightButton, "sineright" }, { SineUpButton, "sineup" },
                { SineDownButton, "sinedown" }, { PortButton, "porthole" }, { SpotLightButton, "spotlight" }, { TrakButton, "polyline" },
                { ImageButton, "image" }, { ZoomButton, "none" } };
            // On dispose, a running thumbnail creator is killed and the listed windows, timer,
            // watcher and players disposed; null entries, such as windows never created or a data
            // collector already closed, are skipped.
            Disposed += delegate
            {
                if (thumbnailCreatorProc != null && !thumbnailCreatorProc.HasExited)
                    thumbnailCreatorProc.Kill();
                foreach (IDisposable d in new IDisposable[] { killTimer, fileSystemWatcher1, vm, easyFileManager, CaptureVideo, askAboutUSBCamera, askAboutConvertingVideos,
                    askAboutExportForm, cancelForm, askAboutLessonForm, askAboutPreset, audioTrigger, dataCollector, showsplash }.Concat(Ucontrols))
                    if (d != null)
                        d.Dispose();
            };
        }

        #region layout, brand and status
        void EnableLayout(bool on)
        {
            // layoutOn keeps SuspendLayout and ResumeLayout paired: a repeated call with the same
            // value does nothing.
            if (on == layoutOn)
                return;
            layoutOn = on;
            if (on)
                ResumeLayout(true);
            else
                SuspendLayout();
        }

        string brandFile(string name)
        {
            return Path.Combine(rebrandingFolder, name);
        }

        // read through a stream (GDI+ under Mono does not map the program's "\" paths) into a bitmap, which Mono's controls draw
        static Image loadImage(string file)
        {
            // The picture is copied into a new Bitmap before the stream image is disposed, so the
            // result depends on neither the file nor the stream.
            using (Image i = Image.FromStream(new MemoryStream(File.ReadAllBytes(file))))
                return new Bitmap(i);
        }

        // the brand's pictures: logo, bottom image, icon and the record button
        void HandleRebranding()
        {
            // Each picture is optional; a missing file leaves the designed one.
            if (File.Exists(brandFile("logo.jpg")))
                topRightLogoPicture.Image = loadImage(brandFile("logo.jpg"));
            if (File.Exists(brandFile("bottom.jpg")))
                BottomImagePanel.BackgroundImage = loadImage(brandFile("bottom.jpg"));
            if (File.Exists(brandFile("icon.ico")))
                Icon = new Icon(brandFile("icon.ico"));
            rebrandBackgroundImage(PlaybackCaptureBtn, "record.jpg", ImageLayout.Stretch, true);
            // setFeatures reads pitboxMode, which depends only on the folder's name, in any case,
            // and hides the camera settings button with it.
            pitboxMode = rebrandingFolder.ToLower().Contains("pitbox");
        }

        // shows the brand's picture on the control; hideText leaves the picture to tell what it is
        bool rebrandBackgroundImage(Control c, string fileName, ImageLayout layout, bool hideText)
        {
            // Returns false without the file, so HandleRecord can fall back to a red button with
            // text.
            if (!File.Exists(brandFile(fileName)))
                return false;
            c.BackgroundImage = loadImage(brandFile(fileName));
            c.BackgroundImageLayout = layout;
            if (hideText)
                c.Text = "";
            return true;
        }

        // what the brand offers: the data collector's button, the camera settings
        void setFeatures()
        {
            dataCollectionOk = File.Exists(brandFile("DataCollector.jpg"));
            showConfigBtn = !pitboxMode;
            ConfigButton.Visible = showConfigBtn;
        }

        // the players take the cameras of the capture window; each camera's live picture shows in its panel
        void camsHaveBeenRecreated()
        {
            // Stops at the shorter of the two arrays.
            for (int i = 0; i < CaptureVideo.Cam.Length && i < Ucontrols.Length; i++)
            {
                Ucontrols[i].motionCapture = CaptureVideo.Cam[i].axMotionCapture1;
                Ucontrols[i].captureCtl = CaptureVideo.Cam[i];
                // Reparenting moves the live picture out of the capture window into this player's
                // panel.
                CaptureVideo.Cam[i].VideoPanel.Parent = cameraPanels[i];
                CaptureVideo.Cam[i].VideoPanel.Dock = DockStyle.Fill;
            }
        }

        void showHideToolPanel(bool show)
        {
            toolPanel.Visible = show;
        }

        public void UpdateStatus(string status)
        {
            toolStripStatusLabel1.Text = status;
            // frame counts from the clip's start: BeginMoment 30 and slider 15 at 40 ms frames
            // give frame 45, shown as 0:01.800.
            int frame = BeginMoment.Value + trackBar1.Value;
            string time = TimeSpan.FromMilliseconds(frame * Ucontrols[0].frameLenMS).ToString(@"m\:ss\.fff");
            toolStripStatusLabel2.Text = Translate.TimingLabel + " " + time + " (" + frame + "/" + Ucontrols[0].numFrames + ")";
            // a player's stopwatch runs from the begin mark; its speed is its last line measured over that time
            PlayerControl p = stopwatchPlayers.FirstOrDefault();
            // Unlike frame, this time starts at the begin mark: slider 50 at 40 ms frames gives
            // 2.00 s.
            double secs = trackBar1.Value * Ucontrols[0].frameLenMS / 1000;
            if (p == null)
                return;
            toolStripStatusLabel2.Text += "  " + Translate.stopwatch + " " + secs.ToString("0.00") + " s";
            VectorSpace.LineShape line = p.vs.Shapes.OfType<VectorSpace.LineShape>().LastOrDefault();
            // Speed needs a scale and a nonzero time: a 200-pixel line at 0.01 units a pixel over
            // 2 s reads 1.00 units/s.
            if (line != null && p.vs.Settings.UnitsPerPixel > 0 && secs > 0)
                toolStripStatusLabel2.Text += "  " + (line.Length * p.vs.Settings.UnitsPerPixel / secs).ToString("0.00") + " " + p.vs.Settings.Units + "/s";
        }

        void logText(string sender, string message)
        {
            // Appends to a log named after the program in rootFolder, or the temp folder while
            // that is null; a failed write is ignored so logging never stops the caller.
            try { File.AppendAllText(Path.Combine(rootFolder ?? Path.GetTempPath(), myBaseName + ".log"), DateTime.Now.ToString("s") + " " + sender + ": " + message + Environment.NewLine); }
            catch (Exception) { }
        }

        private void PlayBack_ResizeBegin(object sender, EventArgs e)
        {
            // Layout is held off during a resize drag and done once at its end, followed by
            // adjustSplitters.
            EnableLayout(false);
        }

        private void PlayBack_ResizeEnd(object sender, EventArgs e)
        {
            EnableLayout(true);
            adjustSplitters();
        }

        private void UnDock_CheckedChanged(object sender, EventArgs e)
        {
            // Player 1 always, other players only when their show box is checked.
            for (int i = 0; i < Ucontrols.Length; i++)
                if (i == 0 || showVidCheckboxes[i].Checked)
                    setDocking(Ucontrols[i], true);
        }

        private void PlayBack_DockEventEvent(object sender, bool docked)
        {
            Control p = (Control)sender;
            // An undocked player's window is titled from its Tag counted from 1: Tag 2 gives #3.
            if (!docked && p.Parent != null)
                p.Parent.Text = Translate.microplayer + " #" + (Convert.ToInt32(p.Tag) + 1);
            adjustSplitters();
        }

        private void ShowTips_CheckedChanged(object sender, EventArgs e)
        {
            toolTip1.Active = ShowTips.Checked;
            foreach (PlayerControl p in Ucontrols)
                p.EnableToolTips(ShowTips.Checked);
        }

        private void ShowThumbs_Click(object sender, EventArgs e)
        {
            PreviewContainerPanel.Visible = !PreviewContainerPanel.Visible;
            // Shows the thumbnails' current folder, else the last folder opened, else rootFolder.
            updateThumbList(thumbMaker.ActiveFolder != "" ? thumbMaker.ActiveFolder : lastFolderOpened != "" ? lastFolderOpened : rootFolder, false);
        }
        #endregion

        #region settings
        string pathToDefaultSettings
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), myBaseName, "settings.resx"); }
        }

        CheckBox[] settingBoxes
        {
            // Each box is saved and loaded under its control Name.
            get { return new[] { AutoPlayCheckBox, AudioOnOff, ShowTips, AutoReverse, LockStepCB, AutoStepCheckBox, SlowMotion, PreviewDuringCapture, EmbedDrawingsCB, FilterThumbs, ContinuousRecord, AutoRecord }; }
        }

        void loadUserSettings()
        {
            loadUserSettings(pathToDefaultSettings);
        }

        // language, colour, tool, check boxes and sliders from a settings file
        void loadUserSettings(string file)
        {
            ResourceManagerCtl.ResourceManagerCtl s = new ResourceManagerCtl.ResourceManagerCtl() { pathToResxFile = file };
            foreach (CheckBox c in settingBoxes)
                c.Checked = s.readSetting(c.Name, c.Checked.ToString()) == bool.TrueString;
            foreach (TrackBar t in new[] { SpeedBar, VolumeBar })
            {
                int v;
                if (int.TryParse(s.readSetting(t.Name, ""), out v))
                    t.Value = Math.Max(t.Minimum, Math.Min(t.Maximum, v));
            }
            int argb;
            if (int.TryParse(s.readSetting("Color", ""), out argb))
            {
                ColorButton.ForeColor = Color.FromArgb(argb);
                foreach (PlayerControl p in Ucontrols)
                    p.setDrawingColor(ColorButton.ForeColor);
            }
            int tool;
            // The stored index counts the keys of tools; out-of-range values and the Image tool
            // are skipped, the latter because checking it opens a picture dialog.
            if (int.TryParse(s.readSetting("Tool", ""), out tool) && tool >= 0 && tool < tools.Count && tools.Keys.ElementAt(tool) != ImageButton)
                tools.Keys.ElementAt(tool).Checked = true;
            recentFiles = s.readSetting("RecentFiles", "").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string lang = s.readSetting("Language", language);
            if (lang != language)
            {
                // each caption of the language left to its key, so the players' menus follow
                Dictionary<string, string> keys = new Dictionary<string, string>();
                using (ResourceReader r = new ResourceReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Translate.resources")))
                    foreach (DictionaryEntry d in r)
                        keys[Translator.Translate.translate((string)d.Key)] = (string)d.Key;
                language = lang;
                ProcessTranslation();
                // Each menu caption found in keys is retranslated from its key; any other caption
                // passes through unchanged.
                foreach (PlayerControl p in Ucontrols)
                    p.translateMenus(c => keys.ContainsKey(c) ? Translator.Translate.translate(keys[c]) : c);
            }
            // Called directly because setting Value in code raises no Scroll event; the same holds
            // for each trackBar1_Scroll(null, null) below.
            SpeedBar_Scroll(null, null);
            VolumeBar_Scroll(null, null);
        }

        void saveUserSettings(string file)
        {
            ResourceManagerCtl.ResourceManagerCtl s = new ResourceManagerCtl.ResourceManagerCtl() { pathToResxFile = file };
            foreach (CheckBox c in settingBoxes)
                s.writeSetting(c.Name, c.Checked.ToString());
            s.writeSetting(SpeedBar.Name, SpeedBar.Value.ToString());
            s.writeSetting(VolumeBar.Name, VolumeBar.Value.ToString());
            s.writeSetting("Color", ColorButton.ForeColor.ToArgb().ToString());
            // FindIndex gives -1 when no tool is checked, which loadUserSettings then ignores.
            s.writeSetting("Tool", tools.Keys.ToList().FindIndex(b => b.Checked).ToString());
            // Joined with the same "\r\n" that loadUserSettings splits on.
            s.writeSetting("RecentFiles", string.Join("\r\n", recentFiles));
            s.writeSetting("Language", language);
        }

        // tells other programs where the videos are
        void saveSharedSettingsInRegistry()
        {
            try
            {
                // Written under HKEY_CURRENT_USER; a failure, such as a denied key, is ignored.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\" + myBaseName + @"\shared"))
                {
                    k.SetValue("RootFolder", rootFolder);
                    k.SetValue("CaptureFolder", captureFolder);
                    k.SetValue("Program", Application.ExecutablePath);
                }
            }
            catch (Exception) { }
        }

        // the ffdshow encoder shows its own settings at each capture only when asked
        void ConfigureFFDshow(bool showDialog)
        {
            try
            {
                // Sets the flag to 1 or 0; a failure to write it is ignored.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\GNU\ffdshow_enc"))
                    k.SetValue("showDialog", showDialog ? 1 : 0);
            }
            catch (Exception) { }
        }

        // the hidden capture control that trims and re-encodes files has no camera and no preview
        void initVideoGrabberControl()
        {
            motionCaptureTrim.Visible = false;
            motionCaptureTrim.MCAP_SetPreview(false);
        }

        string getVendorLink()
        {
            // The trimmed contents of vendorlink.txt, or empty without the file, which makes the
            // logo and bottom picture clicks do nothing.
            return File.Exists(brandFile("vendorlink.txt")) ? File.ReadAllText(brandFile("vendorlink.txt")).Trim() : "";
        }

        void openVendorLink(string page)
        {
            string url = getVendorLink();
            if (url == "")
                return;
            if (!url.ToLower().StartsWith("http"))
                url = "http://" + url;
            logText("link", url + page);
            try { Process.Start(url + page); }
            catch (Exception ex) { logText("link", ex.Message); }
        }

        private void topRightLogoPicture_Click(object sender, EventArgs e)
        {
            openVendorLink("");
        }

        private void BottomImagePanel_Click(object sender, EventArgs e)
        {
            openVendorLink("");
        }

        private void PlayBack_AboutEventEvent(object sender)
        {
            // The licensed name is shown only outside the trial, and a regId of the wrong length
            // shows the no-licence text.
            string about = myBaseName + " " + RELEASEVERSION + "\n\n" + (regId.Length == RequiredREGIDLength ? (evalMode ? "" : licensedName + ": ") + regId : Translate.no_license_detected);
            if (evalMode)
                about += "\n" + Translator.Translate.translate("TrialEnds") + " " + DemoStartTime.AddMinutes(20).ToShortTimeString();
            MessageBox.Show(about + "\n" + expirationMessage, myName);
        }

        // the items Load adds to the players' menus
        private void PlayBack_MenuSelectedEvent(object sender, ToolStripMenuItem item)
        {
            PlayerControl p = (PlayerControl)sender;
            string t = item.Text;
            // Items are matched by caption, so the translated strings must equal those the menu
            // was built with; captions matching nothing are only logged.
            if (t == Translate.Save_Configuration_As || t == Translate.Load_Saved_Configuration)
            {
                bool save = t == Translate.Save_Configuration_As;
                using (FileDialog d = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
                {
                    d.Filter = "Configuration|*.resx";
                    d.InitialDirectory = rootFolder;
                    if (d.ShowDialog(this) != DialogResult.OK)
                        return;
                    if (save)
                        saveUserSettings(d.FileName);
                    else
                    {
                        loadUserSettings(d.FileName);
                        // A loaded configuration is also written as the default, so it holds at
                        // the next start.
                        saveUserSettings(pathToDefaultSettings);
                    }
                }
            }
            else if (t == "WiFi Video Grabber")
                Process.Start(wifigrabber);
            else if (t == Translate.Emulate_Bowlers_Map)
            {
                // a bowler's map: the targets marked where each ball pitched stay over every clip
                if (item.Checked)
                    TargetButton.Checked = true;
                else
                {
                    // Unchecking clears the player's drawings and returns to the Step tool.
                    p.vs.ClearAll();
                    Step.Checked = true;
                }
            }
            else if (t == Translate.AudioTrigger)
                audioTrigger.Show(this);
            else if (t == Translate.DC_ShowDataCollector)
                showDataCollector(true);
            else if (t == Translate.StopWatchAndSpeed)
            {
                if (item.Checked)
                    stopwatchPlayers.Add(p);
                else
                    stopwatchPlayers.Remove(p);
                // Redrawn at once so the stopwatch text appears or vanishes.
                UpdateStatus(toolStripStatusLabel1.Text);
            }
            else if (t == "Login")
                openVendorLink("/login");
            else if (t == "Visit Dashboard")
                openVendorLink("/dashboard");
            else
                logText("menu", t);
        }
        #endregion

        #region data collector
        void showDataCollector(bool show)
        {
            // Hiding closes a window shown this way, which also disposes it.
            if (!show)
            {
                if (dataCollector != null)
                    dataCollector.Close();
                return;
            }
            // Created on demand; FormClosed clears the field, so after any close the next show
            // builds a fresh window.
            if (dataCollector == null)
            {
                dataCollector = new DataCollector.DataCollector(this);
                dataCollector.FormClosed += delegate { dataCollector = null; };
            }
            dataCollector.Show(this);
        }

        void TellDCSomethingHasChanged()
        {
            if (dataCollector != null)
                dataCollector.Refresh();
        }
        #endregion

        #region files and thumbnails
        void closeFile(string fileName)
        {
            // Full paths compared ignoring case, so a relative or differently cased name still
            // closes the clip.
            foreach (PlayerControl p in Ucontrols)
                if (p.currentVideoFile != "" && string.Equals(Path.GetFullPath(p.currentVideoFile), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
                    p.Close();
        }

        // the recently opened clips, kept with the settings
        void pushFileName(string fileName)
        {
            // An existing entry moves to the end, so the list holds at most 10 distinct names,
            // oldest first; an 11th drops the oldest.
            recentFiles.Remove(fileName);
            recentFiles.Add(fileName);
            if (recentFiles.Count > 10)
                recentFiles.RemoveAt(0);
        }

        // opens the clip in the player; a clip the player cannot step through may be converted first
        private void PlayBack_FileConvertEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            PlayerControl p = (PlayerControl)sender;
            // openDepth is 0 on a plain open, which goes straight to OpenFile; if OpenFile raises
            // this event again, the entry at depth 1 asks about converting, and a third level
            // returns at once.
            if (openDepth > 1 || !File.Exists(e.filename))
                return;
            openDepth++;
            try
            {
                if (openDepth == 1)
                    p.OpenFile(e.filename);
                else if (askAboutConvertingVideos.ShowDialog(this) == DialogResult.Yes)
                {
                    Directory.CreateDirectory(importFolder);
                    string converted = Path.Combine(importFolder, Path.GetFileNameWithoutExtension(e.filename) + ".avi");
                    // An end of 1000000000 ms lies past any clip, so the whole file is converted
                    // into importFolder as .avi.
                    if (reEncodeVideo(e.filename, converted, 0, 1000000000, "", true, 30) && File.Exists(converted))
                        p.OpenFile(converted);
                }
            }
            finally
            {
                openDepth--;
            }
        }

        private void PlayBack_FileOpenRequestedEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            PlayBack_FileConvertEvent(sender, e);
        }

        private void PlayBack_WillOpenFileEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            // Playback is stopped before any player opens a clip.
            PlayPause.Checked = false;
        }

        private void PlayBack_FileClosedEvent(object sender, EventArgs e)
        {
            // Only player 1 closing resets the marks and slider, since they count its frames.
            if (sender == Ucontrols[0])
            {
                PlayPause.Checked = false;
                BeginMoment.Value = EndMoment.Value = trackBar1.Value = 0;
                updateTrackBar();
            }
            TellDCSomethingHasChanged();
        }

        private void fileSystemWatcher1_Changed(object sender, FileSystemEventArgs e)
        {
            // Only clip files matter; other changes in the folder are ignored.
            if (!clipTypes.Contains(Path.GetExtension(e.FullPath).ToLower()))
                return;
            // Watcher events come on a worker thread, so the restart is posted to the window;
            // restarting on each event turns a burst of changes into one refresh after the last.
            // BeginInvoke throws InvalidOperationException when the window has no handle, and that
            // is ignored.
            try { BeginInvoke(new MethodInvoker(delegate { thumbTimer2.Stop(); thumbTimer2.Start(); })); }
            catch (InvalidOperationException) { }
        }

        void enableFileMonitoring(string folder)
        {
            // Does nothing when no watcher exists or the folder is unset or missing.
            if (fileSystemWatcher1 == null || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            fileSystemWatcher1.Path = Path.GetFullPath(folder);
            fileSystemWatcher1.EnableRaisingEvents = true;
        }

        void disableFileMonitoring()
        {
            if (fileSystemWatcher1 != null)
                fileSystemWatcher1.EnableRaisingEvents = false;
        }

        // the external thumbnail creator is running: show what it has made so far
        private void thumbTimer_Tick(object sender, EventArgs e)
        {
            // The tick that finds the creator gone still refreshes, so its final thumbnails show
            // before the timer stops.
            if (thumbnailCreatorProc == null || thumbnailCreatorProc.HasExited)
            {
                thumbTimer.Enabled = false;
                thumbnailCreatorProc = null;
            }
            thumbMaker.refreshThumbs(thumbMaker.ActiveFolder);
        }

        // a while after a clip opened or the folder changed, the list is brought up to date
        private void thumbTimer2_Tick(object sender, EventArgs e)
        {
            thumbTimer2.Enabled = false;
            // Skipped while a refresh or film strip is under way, or while the thumbnails are
            // hidden.
            if (thumbMaker != null && thumbMaker.ActiveFolder != "" && !thumbRefreshInProgress && !processingFilmStrip && PreviewContainerPanel.Visible)
                thumbMaker.refreshThumbs(thumbMaker.ActiveFolder);
        }

        private void thumbMaker_RefreshEvent(object sender, EventArgs e)
        {
            if (!thumbRefreshInProgress)
                enableFileMonitoring(thumbMaker.ActiveFolder);
        }

        private void thumbMaker_RefreshRequestedEvent(object sender, EventArgs e)
        {
            // An explicit refresh falls back to rootFolder when the thumbnails have no folder.
            updateThumbList(thumbMaker.ActiveFolder != "" ? thumbMaker.ActiveFolder : rootFolder, true);
        }

        string[] videoFolders()
        {
            // rootFolder first, then every subfolder at any depth sorted by name ignoring case,
            // leaving out the thumbnail folder and everything under it.
            return new[] { rootFolder }.Concat(Directory.GetDirectories(rootFolder, "*", SearchOption.AllDirectories)
                .Where(d => !Path.GetFullPath(d).StartsWith(Path.GetFullPath(thumbMaker.ThumbnailFolder))).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)).ToArray();
        }

        void stepFolder(int step)
        {
            string[] folders = videoFolders();
            // An unset or unlisted folder gives -1, so Next lands on the root and Previous stays
            // at it; both ends are clamped, not wrapped.
            int i = thumbMaker.ActiveFolder == "" ? -1 : Array.FindIndex(folders, f => string.Equals(Path.GetFullPath(f), Path.GetFullPath(thumbMaker.ActiveFolder), StringComparison.OrdinalIgnoreCase));
            updateThumbList(folders[Math.Max(0, Math.Min(folders.Length - 1, i + step))], false);
        }

        private void PreviousFolder_Click(object sender, EventArgs e)
        {
            stepFolder(-1);
        }

        private void NextFolder_Click(object sender, EventArgs e)
        {
            stepFolder(1);
        }

        // the clips of player 1's folder (camera 1's only when the thumbnails show camera 1 only)
        void stepFile(int step)
        {
            // Player 1's folder while it has a clip, otherwise the thumbnails' folder.
            string current = Ucontrols[0].currentVideoFile, folder = current != "" ? Path.GetDirectoryName(current) : thumbMaker.ActiveFolder;
            if (!Directory.Exists(folder))
                return;
            // With the defaults this matches _cam2 to _cam8 anywhere in the name, ignoring case.
            Regex otherCam = new Regex(Regex.Escape(camFilePrefix) + "[2-8]" + Regex.Escape(camFileSuffix), RegexOptions.IgnoreCase);
            string[] clips = Directory.GetFiles(folder).Where(f => clipTypes.Contains(Path.GetExtension(f).ToLower()) && !(thumbMaker.showCam1Only && otherCam.IsMatch(Path.GetFileName(f))))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
            // FindIndex gives -1 when nothing is open or the clip is not listed, so Forward opens
            // the first clip; the next check lets Back do the same when nothing is open.
            int i = Array.FindIndex(clips, f => string.Equals(Path.GetFileName(f), Path.GetFileName(current), StringComparison.OrdinalIgnoreCase)) + step;
            if (i < 0 && current == "")
                i = 0;
            if (i >= 0 && i < clips.Length)
                PlayBack_FileConvertEvent(userControl1, new PlayerControl.PlayControlFileInfoClass() { filename = clips[i] });
        }

        private void FileBack_Click(object sender, EventArgs e)
        {
            stepFile(-1);
        }

        private void FileForward_Click(object sender, EventArgs e)
        {
            stepFile(1);
        }

        private void ViewRecordings_Click(object sender, EventArgs e)
        {
            // The manager opens on the thumbnails' folder, as a modal dialog.
            vm.activeFolder = thumbMaker.ActiveFolder;
            vm.ShowDialog(this);
        }

        private void PlayBack_FileOverlayEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            // Another player's clip is laid over player 1's; a request from player 1 itself passes
            // an empty name.
            Ucontrols[0].OverlayVideo(sender == Ucontrols[0] ? "" : e.filename);
        }

        private void PlayBack_GrabPictureEvent(object sender, Image picture)
        {
            saveSnapshot((PlayerControl)sender, picture, "");
        }

        // the picture is kept beside the clip, named with the clip and the frame
        void saveSnapshot(PlayerControl p, Image picture, string kind)
        {
            if (p.currentVideoFile == "" || picture == null)
                return;
            // Clip swing.avi at 1000 ms with 40 ms frames saves swing_25.jpg, or
            // swing_25_strobe.jpg, in the clip's folder, replacing a file of that name.
            int frame = p.frameLenMS > 0 ? (int)(p.currentPos / p.frameLenMS) : 0;
            string file = Path.Combine(Path.GetDirectoryName(p.currentVideoFile), Path.GetFileNameWithoutExtension(p.currentVideoFile) + "_" + frame + kind + ".jpg");
            using (FileStream s = File.Create(file))
                picture.Save(s, ImageFormat.Jpeg);
            UpdateStatus(Path.GetFileName(file));
        }

        // what shows on screen of a control, scaled to width x height
        Bitmap grabArea(Control c, int width, int height)
        {
            // Copies the control's pixels from the screen, so whatever covers it is captured too,
            // and a failed copy gives black. The 1- and 2-pixel floors keep a hidden or empty
            // control from making a zero-sized bitmap; the caller disposes the result.
            Rectangle r = c.RectangleToScreen(c.ClientRectangle);
            Bitmap frame = new Bitmap(Math.Max(2, width), Math.Max(2, height));
            using (Bitmap shot = new Bitmap(Math.Max(1, r.Width), Math.Max(1, r.Height)))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    try { g.CopyFromScreen(r.Location, Point.Empty, r.Size); }
                    catch (Exception) { g.Clear(Color.Black); }
                using (Graphics g = Graphics.FromImage(frame))
                    g.DrawImage(shot, 0, 0, frame.Width, frame.Height);
            }
            return frame;
        }

        private void SnapShot_Click(object sender, EventArgs e)
        {
            using (Bitmap b = grabArea(active, active.Width, active.Height))
                saveSnapshot(active, b, "");
        }
        #endregion

        #region playing
        private void PlayPause_CheckedChanged(object sender, EventArgs e)
        {
            isPlaying = PlayPause.Checked;
            PlayPause.Text = isPlaying ? "||" : ">";
            ProcessPlayCommand();
        }

        private void SlowMotion_CheckedChanged(object sender, EventArgs e)
        {
            if (isPlaying)
                ProcessPlayCommand();
        }

        // every player goes to the begin mark plus the slider, each at its own sync offset
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            // Positions are in ms from player 1's frame length: BeginMoment 30 and slider 15 at 40
            // ms frames ask every player for 1800 ms, the mark being 1200 ms, and each applies its
            // own offset.
            double begin = BeginMoment.Value * Ucontrols[0].frameLenMS;
            foreach (PlayerControl p in Ucontrols)
                p.SetPosRelativeToSync(begin + trackBar1.Value * Ucontrols[0].frameLenMS, begin);
            UpdateStatus(toolStripStatusLabel1.Text);
            TellDCSomethingHasChanged();
        }

        // player 1 plays; the slider and the other players follow it
        private void fullSpeedTimer_Tick(object sender, EventArgs e)
        {
            PlayerControl master = Ucontrols[0];
            // Nothing to follow until player 1 has a positive frame length.
            if (master.frameLenMS <= 0)
                return;
            master.updateCurrentPosition();
            // Player 1's position in frames from the begin mark: 2000 ms at 40 ms frames with
            // BeginMoment 30 gives 20.
            int frame = (int)Math.Round(master.currentPos / master.frameLenMS) - BeginMoment.Value;
            trackBar1.Value = Math.Max(trackBar1.Minimum, Math.Min(trackBar1.Maximum, frame));
            for (int i = 1; i < Ucontrols.Length; i++)
                Ucontrols[i].SetPosRelativeToSync(master.currentPos, BeginMoment.Value * master.frameLenMS);
            UpdateStatus(toolStripStatusLabel1.Text);
            // player 1 may not start within its clip's last frames: the play ends there as at the end
            if (frame >= trackBar1.Maximum || !master.playerIsPlaying)
                PlayBack_VideoPlaybackEnded(master);
        }

        // at the end of a full-speed play: cycle again, or stop (and record with AutoRecord)
        private void PlayBack_VideoPlaybackEnded(object sender)
        {
            // Only player 1's end counts, and only in full-speed play.
            if (sender != Ucontrols[0] || !isPlaying || SlowMotion.Checked)
                return;
            if (dataCollector != null)
                dataCollector.dc_AtEndOfVideo(0);
            // AutoRecord outranks AutoReverse: with both checked, play stops and a recording
            // starts instead of looping.
            if (AutoReverse.Checked && !AutoRecord.Checked)
            {
                trackBar1.Value = trackBar1.Minimum;
                trackBar1_Scroll(null, null);
                ProcessPlayCommand();
                return;
            }
            PlayPause.Checked = false;
            if (AutoRecord.Checked)
                HandleRecord(true);
        }

        private void SpeedBar_Scroll(object sender, EventArgs e)
        {
            // The slow-motion timer fires SpeedBar.Value times a second, 10 giving 100 ms; the
            // floor of 1 ms keeps values above 1000 valid.
            SlowMoTimer.Interval = Math.Max(1, 1000 / SpeedBar.Value);
        }

        // index n puts the slider n seconds before the end mark
        private void AutoSeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            double frameLen = Ucontrols[0].frameLenMS;
            // Index 2 at 40 ms frames puts the slider 50 frames before its maximum, no lower than
            // its minimum; index 0 goes to the begin mark.
            trackBar1.Value = AutoSeek.SelectedIndex > 0 && frameLen > 0 ? Math.Max(trackBar1.Minimum, trackBar1.Maximum - (int)(AutoSeek.SelectedIndex * 1000 / frameLen)) : trackBar1.Minimum;
            trackBar1_Scroll(null, null);
        }

        private void AutoSkip_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateTrackBar();
        }

        private void AudioOnOff_CheckedChanged(object sender, EventArgs e)
        {
            VolumeBar_Scroll(sender, e);
        }

        private void VolumeBar_Scroll(object sender, EventArgs e)
        {
            foreach (PlayerControl p in Ucontrols)
                p.volume = AudioOnOff.Checked ? VolumeBar.Value : 0;
        }

        void restartAtMark(bool atEnd)
        {
            // The slider's range first, then its value at the chosen end, then every player
            // follows.
            updateTrackBar();
            trackBar1.Value = atEnd ? trackBar1.Maximum : trackBar1.Minimum;
            trackBar1_Scroll(null, null);
        }

        private void SetBeginBtn_Click(object sender, EventArgs e)
        {
            // The slider counts from the old mark, so adding it moves the mark to the current
            // frame: begin 30 with slider 15 becomes 45, and the slider restarts at its minimum.
            BeginMoment.Value += trackBar1.Value;
            restartAtMark(false);
        }

        private void SetEndBtn_Click(object sender, EventArgs e)
        {
            // The end mark is an absolute frame, begin plus slider.
            EndMoment.Value = BeginMoment.Value + trackBar1.Value;
            restartAtMark(true);
        }

        private void BeginMoment_Scroll(object sender, EventArgs e)
        {
            // Keeps end at or after begin by pushing the end mark along.
            EndMoment.Value = Math.Max(EndMoment.Value, BeginMoment.Value);
            restartAtMark(false);
        }

        private void EndMoment_Scroll(object sender, EventArgs e)
        {
            // Keeps begin at or before end by pulling the begin mark back.
            BeginMoment.Value = Math.Min(EndMoment.Value, BeginMoment.Value);
            restartAtMark(true);
        }

        private void PlayBack_SyncPositionChangedEvent(object sender)
        {
            UpdateStatus(toolStripStatusLabel1.Text);
            TellDCSomethingHasChanged();
        }

        private void PlayBack_MicroplayerSelectedEvent(object sender)
        {
            activeMicroPlayer = (PlayerControl)sender;
        }

        private void StopWatchButton_Click(object sender, EventArgs e)
        {
            // Time from the begin mark to the slider, to the millisecond.
            UpdateStatus(Translate.stopwatch + ": " + (trackBar1.Value * Ucontrols[0].frameLenMS / 1000).ToString("0.000") + " s");
        }

        // one turn from the begin mark to the current frame
        private void RPMButton_Click(object sender, EventArgs e)
        {
            double ms = trackBar1.Value * Ucontrols[0].frameLenMS;
            // One turn lasting ms gives 60000 / ms turns a minute: 25 frames of 40 ms make 1000
            // ms, 60.0 RPM; no time shows a dash.
            UpdateStatus(Translate.RPM + ": " + (ms > 0 ? (60000 / ms).ToString("0.0") : "-"));
        }
        #endregion

        #region trim and export
        bool waitForTrim()
        {
            cancelForm.Show(this);
            // Polls every 10 ms while pumping messages, so the cancel window and the trim's
            // progress and completion events stay live; other events of the main window are
            // handled meanwhile too.
            while (!trimDone && !cancelForm.canceled)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            bool done = !cancelForm.canceled;
            // A cancel tells the trim control to stop, and false is returned.
            if (!done)
                motionCaptureTrim.MCAP_CancelTrim = true;
            cancelForm.Hide();
            toolStripProgressBar1.Visible = false;
            return done;
        }

        // writes source's startMS-endMS into target; with wait, returns when done (false if cancelled)
        bool reEncodeVideo(string source, string target, int startMS, int endMS, string audioFile, bool wait, int fps)
        {
            // Cleared before starting, so a completion from an earlier trim cannot end this wait.
            trimDone = false;
            toolStripProgressBar1.Value = 0;
            toolStripProgressBar1.Visible = true;
            motionCaptureTrim.MCAP_TrimFile(source, audioFile, target, startMS, endMS);
            // Without wait this returns true at once, and only the completion event marks the end.
            return !wait || waitForTrim();
        }

        // the clip's range replaces target
        void trimFile(PlayerControl.PlayControlFileInfoClass pc, string target)
        {
            // Trims into a _trim sibling, a.avi into a_trim.avi, and replaces target only on
            // success; startMoment and endMoment are seconds, turned into ms here.
            string temp = Path.Combine(Path.GetDirectoryName(target), Path.GetFileNameWithoutExtension(target) + "_trim" + Path.GetExtension(target));
            if (reEncodeVideo(pc.filename, temp, (int)(pc.startMoment * 1000), (int)(pc.endMoment * 1000), "", true, 0) && File.Exists(temp))
            {
                File.Delete(target);
                File.Move(temp, target);
            }
            else
                File.Delete(temp);
        }

        private void motionCaptureTrim_TrimProgress(object sender, EventArgs e)
        {
            // Held to 0-100 for the status bar's progress bar.
            toolStripProgressBar1.Value = Math.Max(0, Math.Min(100, motionCaptureTrim.MCAP_TrimProgress));
        }

        private void motionCaptureTrim_TrimComplete(object sender, EventArgs e)
        {
            trimDone = true;
            toolStripProgressBar1.Visible = false;
        }

        // the export dialog names the new file beside the clip: the player's marked range alone, or the open players merged
        void handleFileExports(object sender, PlayerControl.PlayControlFileInfoClass e, exportOption option)
        {
            PlayPause.Checked = false;
            // The default name is the clip's name with _export, so swing.avi suggests
            // swing_export.
            askAboutExportForm.FileName.Text = Path.GetFileNameWithoutExtension(e.filename) + "_export";
            askAboutExportForm.MergeAll.Checked = option == exportOption.mergeAllVideos;
            askAboutExportForm.ThisVideo.Checked = option != exportOption.mergeAllVideos;
            if (askAboutExportForm.ShowDialog(this) != DialogResult.OK)
                return;
            string name = Utilities.sanitizeFilename(askAboutExportForm.FileName.Text);
            // A name that sanitizes to nothing aborts the export.
            if (name == "")
                return;
            string target = Path.Combine(Path.GetDirectoryName(e.filename), name + ".avi");
            if (File.Exists(target) && MessageBox.Show(Translate.OverWriteExistingFile, "!", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return;
            // written beside the target, which it replaces once done, so an open clip may be the target
            string temp = Path.ChangeExtension(target, ".tmp.avi");
            // clip_export.avi is first written as clip_export.tmp.avi.
            if (askAboutExportForm.MergeAll.Checked)
                mergeVideos(temp);
            else
            {
                // the marks hold for every player at its sync offset, as trimAllFiles reads them
                PlayerControl p = (PlayerControl)sender;
                // The range is read by moving the slider to its end, then its start, and taking
                // the player's position at each; the slider is left at the start.
                trackBar1.Value = trackBar1.Maximum;
                trackBar1_Scroll(null, null);
                int endMS = (int)p.currentPos;
                trackBar1.Value = trackBar1.Minimum;
                trackBar1_Scroll(null, null);
                if (!reEncodeVideo(e.filename, temp, (int)p.currentPos, endMS, "", true, 0))
                    File.Delete(temp);
            }
            if (!File.Exists(temp))
                return;
            // Any player showing the target is closed first, so it can be deleted and replaced.
            closeFile(target);
            File.Delete(target);
            File.Move(temp, target);
            UpdateStatus(Path.GetFileName(target));
        }

        // each step of the main slider over [begin, end), the players' area becomes a frame of the new file
        void mergeVideos(string target)
        {
            // & ~1 rounds each side down to even, 901 to 900; the rate is player 1's frames a
            // second, 25 for 40 ms frames, or 30 when its frame length is not positive.
            int w = SplitBase.Width & ~1, h = SplitBase.Height & ~1;
            axVideoCapX1.SingleFrameOpen(target, w, h, Ucontrols[0].frameLenMS > 0 ? 1000 / Ucontrols[0].frameLenMS : 30);
            // One frame per slider step from the minimum to one before the maximum; DoEvents lets
            // the players repaint before the grab, so the window must stay visible and uncovered
            // throughout.
            for (int f = trackBar1.Minimum; f < trackBar1.Maximum; f++)
            {
                trackBar1.Value = f;
                trackBar1_Scroll(null, null);
                Application.DoEvents();
                using (Bitmap frame = grabArea(SplitBase, w, h))
                    axVideoCapX1.SingleFrameAdd(frame);
            }
            axVideoCapX1.SingleFrameClose();
        }
        #endregion

        #region film strips
        // perClip frames of each of the first clips the players showed before the strip, evenly spread over the marked range, one a player
        void filmStrip(int perClip, int clipCount)
        {
            // Saved only when no strip shows, so going from one strip to another still remembers
            // the clips from before the first; hidden players count as empty.
            if (!processingFilmStrip)
                beforeStrip = Ucontrols.Select((p, i) => i == 0 || showVidCheckboxes[i].Checked ? p.currentVideoFile : "").ToArray();
            string[] clips = beforeStrip.Take(clipCount).ToArray();
            // A 2x4 strip needs players 1 and 2 shown with clips; otherwise nothing changes.
            if (clips.Any(c => c == ""))
                return;
            PlayPause.Checked = false;
            processingFilmStrip = true;
            // AutoPlay is switched off while the strip's clips open and then restored.
            bool autoPlay = AutoPlayCheckBox.Checked;
            AutoPlayCheckBox.Checked = false;
            // Player i shows clip i / perClip at slot i % perClip: in 2x4, players 1-4 take the
            // first clip and 5-8 the second, and with marks 100 and 180 the slots fall on frames
            // 100, 120, 140 and 160.
            int begin = BeginMoment.Value, span = Math.Max(0, EndMoment.Value - begin), used = perClip * clips.Length;
            for (int i = 1; i < Ucontrols.Length; i++)
            {
                showVidCheckboxes[i].Checked = i < used;
                if (i < used && !Ucontrols[i].currentVideoFile.Equals(clips[i / perClip], StringComparison.OrdinalIgnoreCase))
                    Ucontrols[i].OpenFile(clips[i / perClip]);
            }
            for (int i = 0; i < used; i++)
                Ucontrols[i].SetFrame(begin + span * (i % perClip) / perClip);
            AutoPlayCheckBox.Checked = autoPlay;
        }

        private void Film1x4_Click(object sender, EventArgs e)
        {
            filmStrip(4, 1);
        }

        private void Film1x8_Click(object sender, EventArgs e)
        {
            filmStrip(8, 1);
        }

        private void Film2x4_Click(object sender, EventArgs e)
        {
            filmStrip(4, 2);
        }

        // the players show again what they showed before the strip
        private void FilmStripNone_Click(object sender, EventArgs e)
        {
            bool autoPlay = AutoPlayCheckBox.Checked;
            AutoPlayCheckBox.Checked = false;
            if (processingFilmStrip)
                for (int i = 1; i < Ucontrols.Length; i++)
                {
                    // Each player shows again if it had a clip before, reopening it when another
                    // clip took its place.
                    showVidCheckboxes[i].Checked = beforeStrip[i] != "";
                    if (beforeStrip[i] != "" && Ucontrols[i].currentVideoFile != beforeStrip[i])
                        Ucontrols[i].OpenFile(beforeStrip[i]);
                }
            processingFilmStrip = false;
            AutoPlayCheckBox.Checked = autoPlay;
            adjustSplitters();
            trackBar1_Scroll(null, null);
        }
        #endregion

        #region drawing
        private void ToolButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton b = (RadioButton)sender;
            if (!b.Checked)
                return;
            // The tracking tool also turns on AutoStep, so each mark steps the players on.
            if (b == TrakButton)
                AutoStepCheckBox.Checked = true;
            // the Image tool places the clip art chosen here
            if (b == ImageButton && imageofd.ShowDialog(this) != DialogResult.OK)
            {
                Step.Checked = true;
                return;
            }
            currentDrawingTool = tools[b];
            // Every player gets the tool and the picture file last chosen in imageofd, whichever
            // tool this is.
            foreach (PlayerControl p in Ucontrols)
            {
                p.vs.Picture = imageofd.FileName;
                p.setDrawingTool(currentDrawingTool);
            }
            TellDCSomethingHasChanged();
        }

        private void ColorButton_Click(object sender, EventArgs e)
        {
            ProcessNewColor();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            active.deleteSelectedItems();
        }

        private void ClearAll_Click(object sender, EventArgs e)
        {
            // Clears the drawings of all eight players, shown or not.
            foreach (PlayerControl p in Ucontrols)
                p.vs.ClearAll();
        }

        // the active player's timing command; Reveal All Drawings stays checked while its timings are not honoured
        void showHideDrawing(string command)
        {
            active.ShowHideDrawing(Translator.Translate.translate(command));
            RevealAllDrawingsCB.Checked = !active.vs.TemporalRendering;
        }

        private void ShowDrawingNow_Click(object sender, EventArgs e)
        {
            showHideDrawing("ShowDrawingNow");
        }

        private void HideDrawingNow_Click(object sender, EventArgs e)
        {
            showHideDrawing("HideDrawingNow");
        }

        private void ShowDrawingAlways_Click(object sender, EventArgs e)
        {
            showHideDrawing("ShowDrawingAlways");
        }

        private void RevealAllDrawingsCB_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the box disagrees with the player, so the change showHideDrawing
            // makes to the box does not call it again.
            if (RevealAllDrawingsCB.Checked == active.vs.TemporalRendering)
                showHideDrawing("ShowAllDrawings");
        }

        private void AlphaLevelSlider_Scroll(object sender, EventArgs e)
        {
            foreach (PlayerControl p in Ucontrols)
                p.alphaLevel = AlphaLevelSlider.Value;
        }

        // a player's drawings kept under a name in the Presets folder, and drawn again from it
        void handlePreset(PlayerControl p, bool save)
        {
            string folder = Path.Combine(rootFolder, "Presets");
            Directory.CreateDirectory(folder);
            askAboutPreset.PresetName.Items.Clear();
            askAboutPreset.PresetName.Items.AddRange(Directory.GetFiles(folder, "*.preset").Select(Path.GetFileNameWithoutExtension).ToArray());
            // The dialog lists the existing presets; Cancel, or a name that sanitizes to nothing,
            // does nothing.
            if (askAboutPreset.ShowDialog(this) != DialogResult.OK || Utilities.sanitizeFilename(askAboutPreset.PresetName.Text) == "")
                return;
            string file = Path.Combine(folder, Utilities.sanitizeFilename(askAboutPreset.PresetName.Text) + ".preset");
            // Loading a name with no file does nothing.
            if (save)
                p.vs.Save(file);
            else if (File.Exists(file))
                p.vs.Load(file);
        }

        private void PresetsButton_Click(object sender, EventArgs e)
        {
            // A new menu is built at each click and shown under the button; both items act on the
            // active player.
            new ContextMenu(new[] { new MenuItem(Translate.LoadPreset, delegate { handlePreset(active, false); }), new MenuItem(Translate.SavePreset, delegate { handlePreset(active, true); }) })
                .Show(PresetsButton, new Point(0, PresetsButton.Height));
        }

        // the players' context menu: play, sync, the tools and the presets
        private void ContextMenuClicked(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            ContextMenu menu = item.GetContextMenu();
            // The player the menu was opened on, else the active one; either becomes the active
            // player.
            PlayerControl p = menu != null && menu.SourceControl is PlayerControl ? (PlayerControl)menu.SourceControl : active;
            activeMicroPlayer = p;
            string t = item.Text;
            // A tool is found by its button caption equalling the item's; the empty-text check
            // keeps an item without text from picking a button without one.
            RadioButton tool = new[] { Step, SelectButton, LineButton, PolyButton, BoxButton, CircleButton, FreeButton, ArrowButton, AngleButton, TargetButton, TextButton, PortButton, SpotLightButton, CurveButton, ZoomButton }
                .FirstOrDefault(b => b.Text == t);
            if (t == Translate.PlayPauseTip)
                PlayPause.Checked = !PlayPause.Checked;
            else if (t == Translate.SyncBtn)
                p.setMomentOfInterestToCurrentFrame();
            else if (t == Translate.delete)
                p.deleteSelectedItems();
            else if (t == Translate.clear_all)
                p.vs.ClearAll();
            else if (t == Translate.LoadPreset || t == Translate.SavePreset)
                handlePreset(p, t == Translate.SavePreset);
            else if (tool != null && t != "")
                tool.Checked = true;
        }

        private void PlayBack_VideoMouseDownEvent(object sender, MouseEventArgs e)
        {
            activeMicroPlayer = (PlayerControl)sender;
            lastMouse = e.Location;
            // the right click that ends a shape or zooms out opens no context menu
            activeMicroPlayer.noContextMenu = e.Button == MouseButtons.Right && (ZoomButton.Checked || activeMicroPlayer.vs.PolyActive);
            panned = false;
        }

        // with the zoom tool, dragging pans the zoomed picture
        private void PlayBack_VideoMouseMoveEvent(object sender, MouseEventArgs e)
        {
            PlayerControl p = (PlayerControl)sender;
            // Moves of 5 pixels or less on both axes are ignored; dragging 10 pixels left calls
            // panVideoRight once, and lastMouse moves on so each pan is measured from the last.
            if (!ZoomButton.Checked || e.Button != MouseButtons.Left || (Math.Abs(e.X - lastMouse.X) <= 5 && Math.Abs(e.Y - lastMouse.Y) <= 5))
                return;
            if (e.X < lastMouse.X - 5)
                p.panVideoRight();
            else if (e.X > lastMouse.X + 5)
                p.panVideoLeft();
            if (e.Y < lastMouse.Y - 5)
                p.panVideoDown();
            else if (e.Y > lastMouse.Y + 5)
                p.panVideoUp();
            lastMouse = e.Location;
            panned = true;
        }

        // with the zoom tool a click zooms in (a right click out); with AutoStep, each mark made steps the players on
        private void PlayBack_VideoMouseUpEvent(object sender, MouseEventArgs e)
        {
            if (ZoomButton.Checked && !panned)
                ((PlayerControl)sender).zoom += e.Button == MouseButtons.Right ? -0.5 : 0.5;
            if (AutoStepCheckBox.Checked && !isPlaying && !ZoomButton.Checked && e.Button == MouseButtons.Left)
            {
                // AutoSkip index 0 steps one frame, index 2 three, held at the slider's maximum.
                trackBar1.Value = Math.Min(trackBar1.Maximum, trackBar1.Value + AutoSkip.SelectedIndex + 1);
                trackBar1_Scroll(null, null);
            }
            TellDCSomethingHasChanged();
        }

        private void PlayBack_VideoMouseDoubleClickEvent(object sender, MouseEventArgs e)
        {
            ((PlayerControl)sender).centerVideo();
        }

        private void PlayBack_NeedSelectToolEvent(object sender)
        {
            if (!ZoomButton.Checked)	// a double click with the zoom tool centres the picture
                SelectButton.Checked = true;
        }

        private void PlayBack_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are left alone while text is being typed or a text or combo box has focus.
            if (TextButton.Checked || ActiveControl is TextBoxBase || ActiveControl is ComboBox)
                return;
            if (e.KeyCode == Keys.Space)
                PlayPause.Checked = !PlayPause.Checked;
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                // Left steps back and Right forward by AutoSkip's index plus one frames, within
                // the slider's range.
                int step = (AutoSkip.SelectedIndex + 1) * (e.KeyCode == Keys.Left ? -1 : 1);
                trackBar1.Value = Math.Max(trackBar1.Minimum, Math.Min(trackBar1.Maximum, trackBar1.Value + step));
                trackBar1_Scroll(null, null);
            }
            else if (e.KeyCode == Keys.Delete)
                active.deleteSelectedItems();
            else
                return;
            // Only handled keys are suppressed; others pass on.
            e.Handled = e.SuppressKeyPress = true;
        }

        // typed text goes to the active player's text tool
        private void PlayBack_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!TextButton.Checked)
                return;
            // Each typed character is marked handled so the window does nothing else with it.
            active.SendKeys(this, e);
            e.Handled = true;
        }

        // a strobe: frames over the player's range laid over each other, kept as a picture beside the clip
        void processStrobe(PlayerControl sp)
        {
            if (sp.currentVideoFile == "")
                return;
            PlayPause.Checked = false;
            // Eight frames from BeginFrame to EndFrame, 0 to 70 giving 0, 10, and so on to 70.
            // Each is drawn at opacity 1/(k+1) over the result so far, which keeps the result the
            // plain average of all frames taken.
            const int n = 8;
            using (Bitmap strobe = new Bitmap(Math.Max(1, sp.Width), Math.Max(1, sp.Height)))
            {
                for (int k = 0; k < n; k++)
                {
                    sp.SetFrame(sp.BeginFrame + (sp.EndFrame - sp.BeginFrame) * k / (n - 1));
                    Application.DoEvents();
                    using (Bitmap f = grabArea(sp, strobe.Width, strobe.Height))
                    using (Graphics g = Graphics.FromImage(strobe))
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        ia.SetColorMatrix(new ColorMatrix() { Matrix33 = 1f / (k + 1) });
                        g.DrawImage(f, new Rectangle(Point.Empty, strobe.Size), 0, 0, f.Width, f.Height, GraphicsUnit.Pixel, ia);
                    }
                }
                saveSnapshot(sp, strobe, "_strobe");
            }
        }

        private void PlayBack_CaptureControlSelectedEvent(object sender)
        {
            CaptureControl.CaptureControl camera = (CaptureControl.CaptureControl)sender;
            // The camera's index picks the matching player as active; each selection toggles the
            // camera's own controls.
            int i = Array.IndexOf(CaptureVideo.Cam, camera);
            if (i >= 0)
                activeMicroPlayer = Ucontrols[i];
            camera.showCamControls = !camera.showCamControls;
        }
        #endregion

        #region recording
        // the time limits in the order Load lists them: none, 4-60 s, 2-10 min, 20-120 min
        private void CaptureTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = CaptureTime.SelectedIndex;
            // Index 1 gives 4 s and each step adds 2, up to 60 s at 29; 30 gives 2 min up to 10
            // min at 38; 39 gives 20 min and each step adds 10.
            captureTimeLimit = i < 1 ? 0 : i <= 29 ? 2 + 2 * i : i <= 38 ? 60 * (i - 28) : 60 * (20 + 10 * (i - 39));
        }

        void HandleRecord()
        {
            // Starts when not recording, stops otherwise.
            HandleRecord(!CaptureVideo.IsRecording);
        }

        void alert(SoundPlayer sound)
        {
            try
            {
                // A missing or unplayable sound is ignored.
                if (sound != null)
                    sound.Play();
            }
            catch (Exception) { }
        }

        // starts or stops recording every connected camera into the capture folder
        void HandleRecord(bool start)
        {
            if (!start)
            {
                // The stop sound plays whether or not a recording ran.
                CaptureVideo.StopRecording();
                alert(RecordStopAlert);
                return;
            }
            // A second start does nothing; with no camera connected the camera prompt is shown
            // instead.
            if (CaptureVideo.IsRecording)
                return;
            PlayPause.Checked = false;
            if (!CaptureVideo.StartRecording(captureTimeLimit))
            {
                askAboutUSBCamera.ShowDialog(this);
                return;
            }
            alert(RecordStartAlert);
            recordingStarted = DateTime.Now;
            ConfigButton.Visible = false;
            // The caption goes in Tag whether or not a branded picture hides the text; without
            // recording.jpg the button turns red and shows it.
            PlaybackCaptureBtn.Tag = Translator.Translate.translate("recording");
            if (!rebrandBackgroundImage(PlaybackCaptureBtn, "recording.jpg", ImageLayout.Stretch, true))
            {
                PlaybackCaptureBtn.BackColor = Color.Red;
                PlaybackCaptureBtn.Text = (string)PlaybackCaptureBtn.Tag;
            }
            // With PreviewDuringCapture, live preview is switched on for the recording.
            if (PreviewDuringCapture.Checked)
                PreviewLive.Checked = true;
            CaptureTimer.Enabled = true;
        }

        private void CaptureTimer_Tick(object sender, EventArgs e)
        {
            UpdateStatus(Translator.Translate.translate("recording_time") + " " + (DateTime.Now - recordingStarted).ToString(@"m\:ss"));
        }

        private void PlaybackCaptureBtn_Click(object sender, EventArgs e)
        {
            HandleRecord();
        }

        private void ConfigButton_Click(object sender, EventArgs e)
        {
            // After the camera window closes, the camera pictures return to the main window's
            // panels, with preview as PreviewLive says.
            CaptureVideo.ShowDialog(this);
            PreviewLive_CheckedChanged(sender, e);
        }

        private void PreviewLive_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < CaptureVideo.Cam.Length; i++)
            {
                CaptureVideo.Cam[i].VideoPanel.Parent = cameraPanels[i];
                // Preview is switched for every camera, connected or not.
                CaptureVideo.Cam[i].axMotionCapture1.MCAP_SetPreview(PreviewLive.Checked);
            }
        }

        private void EmbedDrawingsCB_CheckedChanged(object sender, EventArgs e)
        {
            foreach (CaptureControl.CaptureControl c in CaptureVideo.Cam)
                c.axMotionCapture1.MCAP_EmbedDrawings = EmbedDrawingsCB.Checked;
        }

        private void ContinuousRecord_CheckedChanged(object sender, EventArgs e)
        {
            // Checking ContinuousRecord clears AutoRecord, so the two are not on together from
            // this side.
            if (ContinuousRecord.Checked)
                AutoRecord.Checked = false;
        }

        private void axAudioTrigger1_AudioTriggerEvent(object sender, EventArgs e)
        {
            // Ignored while a recording runs, as HandleRecord(true) returns then.
            HandleRecord(true);
        }
        #endregion

        #region lessons
        // the lesson records the players' area; the thumbnails make way for it
        void configureScreenForLessons(bool on, ref int width, ref int height)
        {
            if (on)
            {
                // The thumbnail panel's visibility is saved before it is hidden, for the off
                // branch to restore.
                previewsWereVisible = PreviewContainerPanel.Visible;
                PreviewContainerPanel.Visible = false;
                width = lessonWidth;
                height = lessonHeight;
                return;
            }
            // Undoing also stops the frame timer and clears the lesson's name, so the next
            // Instruct click starts a new lesson.
            PreviewContainerPanel.Visible = previewsWereVisible;
            lessonTimer.Enabled = false;
            lessonFileName = "";
            lessonLabel.Text = "";
            Instruct.Text = Translate.instruct;
            PauseLesson.Enabled = false;
            PauseLesson.BackColor = SystemColors.Control;
        }

        // starts a narrated lesson, or resumes the paused one
        private void Instruct_Click(object sender, EventArgs e)
        {
            // An empty lessonFileName means no lesson is under way; otherwise the paused narration
            // resumes.
            if (lessonFileName == "")
            {
                int w = 0, h = 0;
                configureScreenForLessons(true, ref w, ref h);
                string folder = rootFolder + "\\Video Commentaries";
                Directory.CreateDirectory(folder);
                // Named by the time it starts, in Video Commentaries under rootFolder; the
                // narration goes to the same name plus .wav.
                lessonFileName = folder + "\\lesson " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".avi";
                axVideoCapX1.SingleFrameOpen(lessonFileName, w, h, lessonFPS);
                try
                {
                    axVideoCapX3.CaptureAudio = true;
                    axVideoCapX3.Connected = true;
                    axVideoCapX3.CapFilename = lessonFileName + ".wav";
                    axVideoCapX3.StartCapture();
                }
                catch (Exception ex)
                {
                    // A failure to start the sound is logged, and the picture part goes on.
                    logText("lesson", ex.Message);
                }
            }
            else
                axVideoCapX3.ResumeCapture();
            // lessonFPS 10 grabs a frame every 100 ms.
            lessonTimer.Interval = 1000 / lessonFPS;
            lessonTimer.Enabled = true;
            lessonLabel.ForeColor = Color.Red;
            lessonLabel.Text = Translator.Translate.translate("lesson_recording");
            Instruct.Text = "";
            PauseLesson.Enabled = true;
            PauseLesson.BackColor = Color.Red;
        }

        private void lessonTimer_Tick(object sender, EventArgs e)
        {
            // Each tick adds the players' area, scaled to the lesson size, as one frame.
            using (Bitmap frame = grabArea(SplitBase, lessonWidth, lessonHeight))
                axVideoCapX1.SingleFrameAdd(frame);
        }

        // the credits picture, where it exists, closes the lesson for three seconds
        void pasteTrailer(string picture)
        {
            // Does nothing without the picture or outside a lesson.
            if (!File.Exists(picture) || lessonFileName == "")
                return;
            using (Image credits = loadImage(picture))
            using (Bitmap frame = new Bitmap(lessonWidth, lessonHeight))
            {
                using (Graphics g = Graphics.FromImage(frame))
                    g.DrawImage(credits, 0, 0, lessonWidth, lessonHeight);
                // lessonFPS * 3 copies of one frame, 30 at 10 frames a second.
                for (int i = 0; i < lessonFPS * 3; i++)
                    axVideoCapX1.SingleFrameAdd(frame);
            }
        }

        private void PlayBack_lessonCompressionProgress(object sender, int percent)
        {
            toolStripProgressBar1.Value = Math.Max(0, Math.Min(100, percent));
        }

        private void PlayBack_lessonCompressionComplete(object sender, EventArgs e)
        {
            lessonFinalized = true;
            toolStripProgressBar1.Visible = false;
            // The window's controls are enabled again once compression completes.
            setAppEnabled(true);
        }
        #endregion

        // cameras released, settings kept
        private void PlayBack_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Playback and undocking end first; a camera error is logged but does not keep the
            // settings from being saved.
            PlayPause.Checked = false;
            UnDock.Checked = false;
            try { CaptureVideo.DisconnectCamerasAndAudio(); }
            catch (Exception ex) { logText("close", ex.Message); }
            saveUserSettings(pathToDefaultSettings);
        }
    }
}
