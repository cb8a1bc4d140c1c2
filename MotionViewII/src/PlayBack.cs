/*
 * Runs the player window's start-up. It first finds a license code by trying the executable's base
 * name with the release version and up to three lower versions. It then builds the helper forms,
 * folders, thumbnail list, capture controls and player controls, and wires their events to
 * handlers on this form. The setup sits inside a do-while loop that repeats only when the
 * activation prompt reports a USB key; every other path leaves through break, or through return
 * after Application.Exit. The form stays hidden and off-screen while loading and is shown
 * maximized at the end, before user settings, the vendor link, renderer preloading and the
 * command-line file are applied. Checks on the rebranding folder switch paths, menus and layout,
 * and a separate routine sets up players for one rebranding.
 */
using MotionViewII;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.Win32;                  // for Registry
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Media;

using System.Net.Sockets;
using VIDEOCAPXLib;
using MotionControl;
using System.Resources;
using C1.Win.C1Ribbon;
using DataCollectorInterface;
using IPCameraSelector;

namespace MotionViewII
{
    public partial class PlayBack : C1RibbonForm, DataCollectorToPlayer
    {
        
        private void PlayBack_Load(object sender, EventArgs e)
        {
            myBaseName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);

            // myName is built from the executable's own name before the rebranding check below, so
            // it keeps that name. licensedName and the registry settings key use the overridden
            // base name.
            myName = myBaseName + RELEASEVERSION;

            if ( rebrandingFolder.ToLower().Contains("pitview") )
            {
                myBaseName = "JGRPitView";
            }            

            // license check
            string st;
            ActivatePrompt ap;
            // The loop body normally runs once and ends with break. Only the continue after the
            // activation prompt reaches the while condition, and that condition is then true, so
            // the license lookup and the whole setup below run again.
            do
            {
                // st is reset on each pass so that a failed Code call leaves an empty string,
                // which the length checks below treat as "no license found".
                st = ""; // licence workaround

                // Each of the four tries lowers the version by 0.1 and formats it with one
                // decimal. For example, 3.2 tries base+"3.2", "3.1", "3.0" and "2.9", and stops at
                // the first code whose length marks a hardware key (24) or a software key
                // (RequiredREGIDLength).
                double rVersion = Convert.ToDouble(RELEASEVERSION);

                // try different name variations until match licence code
                for (int i = 0; i < 4; i++)
                {
                    licensedName = myBaseName + rVersion.ToString("F1");
                    // Exceptions from the activation control are swallowed, so st stays empty for
                    // that try and the next version is attempted.
                    try {
                        st = axrtactctl1.Code(licensedName, ref keyLokMagic);
                    }
                    catch (Exception) { }

                    if (st.Length == 24 || st.Length == RequiredREGIDLength)  // Hardware key or software key found
                        break;

                    rVersion -= 0.1;
                }

                // if hardware key, append the current version numbers
                if (st.Length == 24 && keyLokMagic == "?")
                {
                    // The version's dot is removed and the result is appended after a dash. For
                    // example, release "3.2" turns a 24-character hardware code into code+"-32".
                    // The eval IDs set later use the same suffix format.
                    st = st + "-" + RELEASEVERSION.Remove(RELEASEVERSION.IndexOf('.'), 1);
                }

                // no license of above 20 characters are found, exit
                if (st.Length == RequiredREGIDLength)
                {
                    // A code of the required length becomes the registration ID. Codes starting
                    // with "TL" while keyLokMagic is "?" also get an expiry message.
                    regId = st;
                    if ( (keyLokMagic == "?") && (st.StartsWith("TL")) )
                    {
                        string days, m, y;

                        m = "";
                        days = "";
                        y = "";

                        // m is read as a month number and turned into the current culture's month
                        // name; for example, "7" gives July in English. If GETEXPDATE returns
                        // false, expirationMessage is left as it was.
                        bool rslt = axrtactctl1.GETEXPDATE(licensedName, ref days, ref m, ref y);
                        if (rslt)
                        {
                            expirationMessage = "Your license will expire on " + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(m)) + " " + days + ", " + y + ".";
                        }

                    }
                }
                else if (st.Length > 1)
                {
                    // Any other code longer than one character is treated as an error text: it is
                    // kept in licenseError, shown, and start-up stops. A length of 0 or 1 falls
                    // through as "no license", which is handled after the second activateControls
                    // call.
                    licenseError = st;
                    MessageBox.Show(Translate.InvalidLicense + Environment.NewLine + Environment.NewLine + st, Translate.missing_license, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Application.Exit();
                    Application.DoEvents();
                    return;
                }

                // For "W" the found regId is kept and keyLokRequired is set. Any other value
                // except "?" discards the ID by setting regId to "?", which later fails the
                // RequiredREGIDLength check.
                if (keyLokMagic != "?")
                {
                    if (keyLokMagic == "W")
                    {
                        // flag to not override regID when computer is accesible to internet
                        keyLokRequired = true;
                    }
                    else
                        regId = "?";
                }


                // The alert sounds are optional; when a .wav file is missing from the rebranding
                // folder, the matching SoundPlayer field is left unassigned here.
                if (File.Exists(rebrandingFolder + @"\RecordStarted.wav"))
                    RecordStartAlert = new SoundPlayer(rebrandingFolder + @"\RecordStarted.wav");
                if (File.Exists(rebrandingFolder + @"\RecordStopped.wav"))
                    RecordStopAlert = new SoundPlayer(rebrandingFolder + @"\RecordStopped.wav");


                // WOODO - These would often cause the form to not load properly until it is resized by the user
                Visible = false;
                // Layout stays disabled until the end of loading, where EnableLayout(true) runs
                // together with Visible = true and Left = 0.
                EnableLayout(false);
                // WOODO - End


                initVideoGrabberControl();

                // Trim completion and progress from motionCaptureTrim are routed to handlers on
                // this form.
                motionCaptureTrim.TrimComplete += new MotionCapture2010.MotionCapture2010.TrimCompleteEvent(motionCaptureTrim_TrimComplete);
                motionCaptureTrim.TrimProgress += new MotionCapture2010.MotionCapture2010.TrimProgressEvent(motionCaptureTrim_TrimProgress);

                // Slot 0 holds ResetSliders, while slots 1 to 7 hold ShowVid2 to ShowVid8. Code
                // indexing showVidCheckboxes by camera therefore gets ResetSliders for the first
                // camera.
                showVidCheckboxes[0] = ResetSliders;
                showVidCheckboxes[1] = ShowVid2; showVidCheckboxes[2] = ShowVid3; showVidCheckboxes[3] = ShowVid4;
                showVidCheckboxes[4] = ShowVid5; showVidCheckboxes[5] = ShowVid6; showVidCheckboxes[6] = ShowVid7; showVidCheckboxes[7] = ShowVid8;

                // cameraPanels[i] holds the panel for camera i+1; the order must match the
                // Ucontrols indices.
                cameraPanels[0] = Cam1Panel;
                cameraPanels[1] = Cam2Panel;
                cameraPanels[2] = Cam3Panel;
                cameraPanels[3] = Cam4Panel;
                cameraPanels[4] = Cam5Panel;
                cameraPanels[5] = Cam6Panel;
                cameraPanels[6] = Cam7Panel;
                cameraPanels[7] = Cam8Panel;

                // ConfigureFFDshow is given false before the codec index and the ffdshow registry
                // key below are handled.
                ConfigureFFDshow(false);

                KeyPreview = true;

                // The negative Left pairs with Left = 0 near the end of the method; an early
                // return leaves the form off-screen.
                Left = -Width;      // WOODO PART 2 - Form is Translated off-screen until finished loading, so it doesn't
                                    // jump around while loading.  Visibility is re-enable after it finishes

                int j = 0;
                // search for ffdshow - "Settings for ffdshow Video Encoder"
                foreach (string codecName in Ucontrols[0].axMotionCapture1.MCAP_CodecList)
                {
                    // j counts the position in the first player's codec list. The first name
                    // containing the substring sets axVideoCapX1.VideoCodecIndex; if none matches,
                    // the index is left unchanged.
                    if (codecName.ToLower().Contains("ffdshow video codec"))
                    {
                        axVideoCapX1.VideoCodecIndex = j;
                        break;
                    }
                    j++;

                }
                


                var key = Registry.CurrentUser;           // WOODO PART 3, Begin: Do it to Ensure ffdshow pop opens mode field when starting
                // CreateSubKey opens the key, or creates it when missing. The value read from
                // "mode", with 1 as its default, is discarded, and the key is closed right away.
                var subKey = key.CreateSubKey(@"Software\GNU\ffdshow_enc");
                subKey.GetValue("mode", 1);
                subKey.Close();

                // ap is created on every pass of the loop, so the prompt shown after a USB-key
                // retry is a fresh instance.
                ap = new ActivatePrompt();

                userSettings = new ResourceManagerCtl.ResourceManagerCtl();
                // The settings file path must be set before readSetting. An empty language string
                // is passed on to ProcessTranslation as read.
                userSettings.pathToResxFile = pathToDefaultSettings;

                // read all localized resources
                language = userSettings.readSetting("Language", "");
                try
                {
                    // Translation failures are ignored, and start-up continues with whatever
                    // Translate strings are already loaded.
                    ProcessTranslation();
                }
                catch (Exception) { }

                // The watcher's path is not set here. Both Changed and Created events go to the
                // same handler.
                fileSystemWatcher1 = new FileSystemWatcher();       // WOODO MP01 - Watchs for file changes

                ResizeRedraw = false;
                this.ResizeBegin += new EventHandler(PlayBack_ResizeBegin);

                this.ResizeEnd += new EventHandler(PlayBack_ResizeEnd);
                this.KeyDown += new KeyEventHandler(PlayBack_KeyDown);
                this.KeyPress += new KeyPressEventHandler(PlayBack_KeyPress);

                BottomImagePanel.Click += new EventHandler(BottomImagePanel_Click);
                topRightLogoPicture.Click += new EventHandler(topRightLogoPicture_Click);

                // The logo picture and the bottom image panel share the hand cursor because both
                // have click handlers.
                topRightLogoPicture.Cursor = BottomImagePanel.Cursor = Cursors.Hand;

                fileSystemWatcher1.Changed += new FileSystemEventHandler(fileSystemWatcher1_Changed);
                fileSystemWatcher1.Created += new FileSystemEventHandler(fileSystemWatcher1_Changed);

                askAboutUSBCamera = new AskAboutCamera(rebrandingFolder);
                askAboutConvertingVideos = new AskAboutConversion();

                askAboutExportForm = new AskAboutExport();
                cancelForm = new AskAboutCancel();

                // automatically set the SaveMov option as true if it's an eCoach player
                askAboutLessonForm = new AskAboutLesson();
                // For one rebranding, the lesson dialog starts with SaveMOV checked.
                if (rebrandingFolder.ToLower().Contains("ecoach"))
                {
                    askAboutLessonForm.SaveMOV.Checked = true;
                }
                
                askAboutPreset = new AskAboutPreset();
                audioTrigger = new AudioTriggerForm(this);       // WOODO PART 4
                audioTrigger.audioTrigger1.AudioTriggerEvent += new AudioTrigger.AudioTrigger.AudioTriggerDetected(axAudioTrigger1_AudioTriggerEvent);

                string  defaultRootFolder;

                // specify default folder
                defaultRootFolder = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "/") + "VideosForAnalysis";
                if (rebrandingFolder.ToLower().Contains("ecoach"))
                {
                    defaultRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\OSCVideoFiles";
                }
                rootFolder = defaultRootFolder;
                try
                {
                    // retrieve key for preferred folder
                    key = Registry.LocalMachine;
                    // A machine-wide RootFolder setting overrides the default folder. If the key
                    // is missing or cannot be read, rootFolder stays defaultRootFolder.
                    subKey = key.OpenSubKey(@"Software\" + myBaseName + @"\settings");
                    // A missing settings key leaves rootFolder at the default. A present key
                    // without a "RootFolder" value also falls back to defaultRootFolder through
                    // GetValue's default.
                    if (subKey != null)
                        rootFolder = (string)subKey.GetValue("RootFolder", defaultRootFolder);

                }
                catch
                {
                }
                finally
                {

                    // subKey may still be the HKCU ffdshow key, closed above, when this block throws
                    // before reassignment; closing it again does nothing.
                    if (subKey != null)
                        subKey.Close();
                }

                // Doubled backslashes from the registry value are collapsed. For example,
                // "D:\\Videos" becomes "D:\Videos".
                rootFolder = rootFolder.Replace(@"\\", @"\");

                // The capture folder name depends on the rebranding. defaultCaptureFolder keeps
                // this start-up value, and unlike the root and import folders it is not created
                // here.
                captureFolder = rootFolder + @"\Captured Videos";

                if (rebrandingFolder.ToLower().Contains("ecoach"))
                {
                    captureFolder = rootFolder + @"\CaptureVideos";
                }

                defaultCaptureFolder = captureFolder;

                if (!Directory.Exists(rootFolder))
                {
                    Directory.CreateDirectory(rootFolder);
                }

                imageofd.InitialDirectory = rootFolder;
                // The image dialog opens in a Clipart subfolder when one exists under the root,
                // and in the root otherwise.
                if (Directory.Exists(rootFolder + @"\Clipart"))
                {
                    imageofd.InitialDirectory = rootFolder + @"\Clipart";
                }

                importFolder = rootFolder + @"\Imported Videos";
                if (!Directory.Exists(importFolder))
                {
                    Directory.CreateDirectory(importFolder);
                }

                // The file manager, cloud provider and video manager are created after rootFolder
                // is final, because the two managers take it as their base path.
                easyFileManager = new EasyFileManager(rootFolder, this);

				icloud = new ICloudProvider.ICloudProvider();
                icloud.initialize();

                vm = new VideoManager(rootFolder, this);        // WOODO MP02 - Creates the video manager for the player

                // If no license key is detected or is invalid quit the program.
                if ( !activateControls(vm) )
                {
                    Application.Exit();
                    Application.DoEvents();
                    return;
                }


            //
            // setup thumbnail list on left
            //

                thumbMaker = new ThumbList.ThumbList(rootFolder + @"\Thumbnails", Translate.thumbs);
                // Translation runs before the menus are created, so the menu texts added below
                // come from the current language.
                thumbMaker.ProcessTranslation();

                thumbMaker.viewerOnly = true;
                // showCam1Only is the inverse of the FilterThumbs check box.
                thumbMaker.showCam1Only = !FilterThumbs.Checked;

                thumbMaker.createMenu(Translate.open_in_player_1);
                thumbMaker.createMenu(Translate.delete_file);
                thumbMaker.createMenu(Translate.Rename);
				
                // A fourth thumbnail menu entry is added only for two specific cloud provider
                // names. Other providers get only the open, delete and rename entries.
                if (icloud.getProviderName().ToLower().Equals("onlineskillscoach"))
                {
					thumbMaker.createMenu(Translate.SendToKloud);
                }
                else if(icloud.getProviderName().ToLower().Equals("allsportsystems"))
                {
                    thumbMaker.createMenu(Translate.SendToCoachesClipboard);
                }

                thumbMaker.toolTipText = "\n\n" + Translate.thumbmaker_tooltiptext;

                thumbMaker.MenuEvent += new ThumbList.ThumbList.MenuEventHandler(thumbMaker_MenuEvent);
                thumbMaker.RefreshEvent += new ThumbList.ThumbList.RefreshEventHandler(thumbMaker_RefreshEvent);
                thumbMaker.RefreshRequestedEvent += new ThumbList.ThumbList.RefreshRequestedHandler(thumbMaker_RefreshRequestedEvent);


                // thumbMaker is docked to fill panel5 and brought to the front of it.
                panel5.Controls.Add(thumbMaker);
                thumbMaker.Dock = DockStyle.Fill;
                thumbMaker.BringToFront();

                // WOODO Apr 25 2016 ===================
                // Created shortcuts for the user controls referenced in the VideoAnalyser.UserControls array
                userControl1 = Ucontrols[0];
                userControl2 = Ucontrols[1];
                userControl3 = Ucontrols[2];
                userControl4 = Ucontrols[3];
                userControl5 = Ucontrols[4];
                userControl6 = Ucontrols[5];
                userControl7 = Ucontrols[6];
                userControl8 = Ucontrols[7];



                // setup capture control
                CaptureVideo = new CaptureVideo(this);

                // The list starts with a label at index 0. Indices 1 to 29 are 4 to 60 seconds in
                // 2-second steps, 30 to 38 are 2 to 10 minutes, and 39 to 49 are 20 to 120 minutes
                // in 10-minute steps, for 50 entries in all.
                CaptureTime.Items.Clear();
                CaptureTime.Items.Add(Translate.RecordTimeLimit);
                for (int i = 4; i <= 60; i += 2)
                    CaptureTime.Items.Add(i.ToString() + " " + Translate.secs);
                for (int i = 2; i <= 10; i++)
                    CaptureTime.Items.Add(i.ToString() + " " + Translate.minutes);
                for (int i = 20; i <= 120; i += 10)
                    CaptureTime.Items.Add(i.ToString() + " " + Translate.minutes);
                // The change handler is attached before the initial selection of index 0 is set.
                CaptureTime.SelectedIndexChanged += new EventHandler(CaptureTime_SelectedIndexChanged);
                if (CaptureTime.Items.Count > 0)
                    CaptureTime.SelectedIndex = 0;


                // The loop bound is the number of capture cameras, and Ucontrols is indexed with
                // the same i, so there must be at least as many players as cameras. Each player
                // gets its camera's capture control and its motion capture object.
                for (int i = 0; i < CaptureVideo.Cam.Count(); i++)
                {
                    CaptureVideo.Cam[i].CaptureControlSelectedEvent += new CaptureControl.CaptureControl.CaptureControlSelected(PlayBack_CaptureControlSelectedEvent);

                    Ucontrols[i].motionCapture = CaptureVideo.Cam[i].axMotionCapture1;      // WOODO - These user controls know about the captureCtl
                    Ucontrols[i].captureCtl = CaptureVideo.Cam[i];
                    
                }

                // Layout the panels on the window
                SplitVid1And2.Panel1.Tag = 0; SplitVid1And2.Panel2.Tag = 1;
                SplitVid3And4.Panel1.Tag = 2; SplitVid3And4.Panel2.Tag = 3;
                SplitVid5and6.Panel1.Tag = 4; SplitVid5and6.Panel2.Tag = 5;
                SplitVid7and8.Panel1.Tag = 6; SplitVid7and8.Panel2.Tag = 7;


                // The window size is fixed to 1024x700 before the players are added to the split
                // panels.
                Size = new Size(1024, 700); // WOODO PART 9
                
                SplitVid1And2.Panel1.Controls.Add(userControl1);
                SplitVid1And2.Panel2.Controls.Add(userControl2);
                SplitVid3And4.Panel1.Controls.Add(userControl3);
                SplitVid3And4.Panel2.Controls.Add(userControl4);

                SplitVid5and6.Panel1.Controls.Add(userControl5);
                SplitVid5and6.Panel2.Controls.Add(userControl6);

                SplitVid7and8.Panel1.Controls.Add(userControl7);
                SplitVid7and8.Panel2.Controls.Add(userControl8);


                 // WOODO ============================
                // Setup the In on the fly lesson handlers for Compression and completed lessons for camera1
                Ucontrols[0].lessonCompressionProgress += new PlayerControl.LessonCompressionProgressEvent(PlayBack_lessonCompressionProgress);
                Ucontrols[0].lessonCompressionComplete += new PlayerControl.LessonCompressionCompleteEvent(PlayBack_lessonCompressionComplete);

                Ucontrols[0].createMenuItem("file", Translate.Save_Configuration_As, 6);    // WOODO PART 8
                Ucontrols[0].createMenuItem("file", Translate.Load_Saved_Configuration, 7);
                // The WiFi grabber menu entry appears only when the file named by wifigrabber
                // exists.
                if (File.Exists(wifigrabber))
                {
                    Ucontrols[0].createMenuItem("file", "WiFi Video Grabber", 8);
                }
                Ucontrols[0].createMenuItem("settings", Translate.Emulate_Bowlers_Map, -1);


               
                // WOODO Required by eCoach ===================
                if (rebrandingFolder.ToLower().Contains("ecoach"))
                {
                    // One rebranding adds its own file menu entries, including a dashed line
                    // entry, ahead of the data collector and audio trigger entries.
                    Ucontrols[0].createMenuItem("file", "Login", 0);
                    Ucontrols[0].createMenuItem("file", "Visit Dashboard", 1);
                    Ucontrols[0].createMenuItem("file", "Monitor QualeLin Simulator", 2);
                    Ucontrols[0].createMenuItem("file", "Toggle Lighting", 3);
					Ucontrols[0].createMenuItem("file", "---------------------------------", 4);
                }
                Ucontrols[0].createMenuItem("file", Translate.DC_ShowDataCollector, 6);
                Ucontrols[0].createMenuItem("file", Translate.AudioTrigger, 7);

                // WOODO ====================================
                // Setup the player controls and their menus
                for (int i = 0; i < Ucontrols.Count(); i++)
                {
                    // The loop configures every player in the same way; the layout widths inside
                    // the rebranding check are assigned again on each pass.
                    Ucontrols[i].ProcessTranslation();

                    if (rebrandingFolder.ToLower().Contains("t2motion"))
                    {
                        // For this rebranding, player controls stay visible, and the ribbon panels
                        // and buttons get fixed widths with the two buttons docked to opposite
                        // sides.
                        Ucontrols[i].autoHideControls = false;

                        panel9.Width = 132;
                        panel6.Width = 66;

                        PlaybackCaptureBtn.Width = 65;
                        ConfigButton.Width = 65;

                        PlaybackCaptureBtn.Dock = DockStyle.Right;
                        ConfigButton.Dock = DockStyle.Left;

                        Instruct.Width = 62;
                        PauseLesson.Width = 62;
                    }

                    Ucontrols[i].rebrandingFolder = rebrandingFolder;       // WOODO T3 - This contained a typo


                    // Each player's Tag is its zero-based index as a string, and its label shows
                    // the one-based number. For example, i = 2 gives Tag "2" and "Microplayer
                    // #3.".
                    Ucontrols[i].Tag = i.ToString();
                    Ucontrols[i].defaultFolder = rootFolder;
                    // Every player's file, mouse, selection, playback and menu events are routed
                    // to shared handlers on this form, so one handler serves all players.
                    Ucontrols[i].FileOpenRequestedEvent += new PlayerControl.FileOpenRequested(PlayBack_FileOpenRequestedEvent);
                    Ucontrols[i].OpenFileEvent += new PlayerControl.FileOpened(PlayBack_FileOpenedEvent);
                    Ucontrols[i].FileClosedEvent += new PlayerControl.FileClosed(PlayBack_FileClosedEvent);
                    Ucontrols[i].WillOpenFileEvent += new PlayerControl.WillOpenFile(PlayBack_WillOpenFileEvent);
                    Ucontrols[i].LogMessageEvent += new PlayerControl.LogMessage(PlayBack_LogMessageEvent);
                    Ucontrols[i].GrabPictureEvent += new PlayerControl.GrabPictureRequested(PlayBack_GrabPictureEvent);
                    Ucontrols[i].FileModifiedEvent += new PlayerControl.FileModified(PlayBack_FileModifiedEvent);
                    // pass along events
                    Ucontrols[i].FileConvertEvent += new PlayerControl.FileConvertRequest(PlayBack_FileConvertEvent);
                    Ucontrols[i].FileTrimEvent += new PlayerControl.FileTrimRequest(PlayBack_FileTrimEvent);
                    Ucontrols[i].FileOverlayEvent += new PlayerControl.FileOverlayRequest(PlayBack_FileOverlayEvent);
                    Ucontrols[i].DockEventEvent += new PlayerControl.DockEvent(PlayBack_DockEventEvent);
                    Ucontrols[i].AboutEventEvent += new PlayerControl.AboutEvent(PlayBack_AboutEventEvent);
                    Ucontrols[i].ShowControlsEventEvent += new PlayerControl.ShowControlsEvent(PlayBack_ShowControlsEventEvent);
                    Ucontrols[i].FileCloseRequestedEvent += new PlayerControl.FileCloseRequested(PlayBack_FileCloseRequestedEvent);
                    Ucontrols[i].StrobeEvent += new PlayerControl.Strobe(PlayBack_StrobeEvent);



                    Ucontrols[i].SetLabel("Microplayer #" + (i + 1) + ".");

                    Ucontrols[i].Dock = DockStyle.Fill;
                    Ucontrols[i].VideoMouseDownEvent += new PlayerControl.VideoMouseDown(PlayBack_VideoMouseDownEvent);
                    Ucontrols[i].VideoMouseMoveEvent += new PlayerControl.VideoMouseDown(PlayBack_VideoMouseMoveEvent);
                    Ucontrols[i].VideoMouseUpEvent += new PlayerControl.VideoMouseUp(PlayBack_VideoMouseUpEvent);
                    Ucontrols[i].VideoMouseDoubleClickEvent += new PlayerControl.VideoMouseDoubleClick(PlayBack_VideoMouseDoubleClickEvent);
                    Ucontrols[i].MicroplayerSelectedEvent += new PlayerControl.MicroplayerSelected(PlayBack_MicroplayerSelectedEvent);
                    Ucontrols[i].NeedSelectToolEvent += new PlayerControl.NeedSelectTool(PlayBack_NeedSelectToolEvent);
                    Ucontrols[i].VideoPlaybackEnded += new PlayerControl.VideoPlaybackEndedEvent(PlayBack_VideoPlaybackEnded);
                    Ucontrols[i].SyncPositionChangedEvent += new PlayerControl.SyncPositionChanged(PlayBack_SyncPositionChangedEvent);

                    // Each player is centered after it is docked to fill its panel.
                    Ucontrols[i].centerVideo();

                    Ucontrols[i].MenuSelectedEvent += new PlayerControl.MenuSelected(PlayBack_MenuSelectedEvent);
                    Ucontrols[i].createMenuItem("view", Translate.StopWatchAndSpeed);

                    // All players except the first start hidden with their range selector off; the
                    // first is shown after the loop.
                    if (i > 0)
                    {
                        Ucontrols[i].Visible = false;
                        Ucontrols[i].ShowHideRangeSelector(false);
                    }


                    // WOODO Added for Equine: made the corner markers bigger
                    if (rebrandingFolder.ToLower().Contains("equine"))
                    {
                        // One rebranding enlarges the drawing handles to 2.5 by 2.5.
                        SizeF squareHandles = new SizeF(2.5f, 2.5f);
                        Ucontrols[i].setDrawingHandleSize(squareHandles);
                    }
                }

                Ucontrols[0].Visible = true;
                Ucontrols[0].ShowHideRangeSelector(true);



                // AutoSeek index 0 is the label, and index n from 1 to 60 means the final n
                // seconds. AutoSkip index 0 plays all, and index n from 1 to 10 skips n.
                AutoSeek.Items.Add(Translate.autoseek);
                for (int i = 1; i < 61; i++)
                    AutoSeek.Items.Add(Translate.final + " " + i.ToString() + " " + Translate.secs);
                AutoSeek.SelectedIndex = 0;
                AutoSkip.Items.Clear();
                AutoSkip.Items.Add(Translate.PlayAll);
                for (int i = 1; i < 11; i++)
                    AutoSkip.Items.Add(Translate.Skip + " " + i.ToString());
                AutoSkip.SelectedIndex = 0;



                //
                // color scheme
                //
                ColorScheme cs = new ColorScheme(rebrandingFolder);
                cs.InitializeColors(this);
                cs.InitializeColors(vm);
                cs.InitializeColors(askAboutExportForm);
                askAboutExportForm.Icon = this.Icon;
                cs.InitializeColors(easyFileManager);


                if (icloud.getProviderName().ToLower().Equals("allsportsystems"))
                {
					icloud.customColorScheme(cs.InitializeColors);
				}
				
                cs.Dispose();
                
                // WOODO ===========================
                // Special rebrandings
                HandleRebranding();

                // WOODO ===========================
                // Check licensing again

                if (!activateControls(this))
                {
                    Application.Exit();
                    Application.DoEvents();
                    return;
                }

                // if regId is not found at program launch
                if (regId.Length != RequiredREGIDLength )
                {
                    string exebase = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                    // The two executable names checked here are treated as one. They get the
                    // activation prompt dialog, while any other executable gets a yes/no message
                    // box.
                    if (exebase.ToLower() == "motionviewii")
                        exebase = "MotionView";

                    // if it's executable is MotionView (no nothing about activation)
                    if (exebase.ToLower() == "motionview")
                    {
                        ap.ShowDialog();
                        // A USB key answer jumps to the while condition and reruns the whole
                        // license and setup block. Declining trial mode launches the activator and
                        // ends start-up.
                        if (ap.UsbKey.Checked)      // license provided with USB key after prompt, check again
                            continue;
                        if (!ap.RunInTrialMode.Checked)
                        {
                            LaunchActivator();
                            return;
                        }
                    }
                    else
                    {
                        if ( MessageBox.Show( Translate.PromptForActivation, Translate.no_license_detected, MessageBoxButtons.YesNo) == DialogResult.Yes )
                        {
                            LaunchActivator();
                            return;
                        }
                        // For other executables, any license error text kept earlier is shown with
                        // instructions that include the executable name.
                        if ( licenseError != "")
                        {
                            string markup = Translate.no_license_detected + "\n\n" + licenseError;
                            markup += "\n\n" + Translate.how_to_activate + exebase + ".";
                            MessageBox.Show(markup, Translate.missing_license, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }

                    // show Demo prompt
                    AskAboutDemo ad = new AskAboutDemo();
                    ad.Icon = this.Icon;
                    ad.ShowDialog();

                    // The suffix matches the hardware-key format, for example "-32" for release
                    // "3.2". regId stays "?" unless Basic or Elite is chosen.
                    string extraChars = "-" + RELEASEVERSION.Remove(RELEASEVERSION.IndexOf('.'), 1);

                    regId = "?";
                    if (ad.Basic.Checked)
                        regId = "EVAL-D5T4-BASI-CEDI-TION" + extraChars;
                    else if (ad.Elite.Checked)
                        regId = "EVAL-D7S8-ELIT-EEDI-TION" + extraChars;

                    // Evaluation mode is flagged, and a timer with a 1 ms interval is started
                    // whose ticks go to killTimer_Tick.
                    evalMode = true;

                    killTimer = new System.Windows.Forms.Timer();
                    killTimer.Interval = (1);
                    killTimer.Tick += new EventHandler(killTimer_Tick);
                    killTimer.Enabled = true;
                }
                break;
                
            } while (ap.UsbKey.Checked);    // used to check if the license has been provided with USB key after prompt

            // Setup the context menus
            for (int i = 0; i < Ucontrols.Count(); i++)
            {
                // The menu arrays are built inside the loop so that each player gets its own
                // MenuItem instances; a WinForms MenuItem can belong to only one menu at a time.
                // Every item, including the empty-text entry, goes to ContextMenuClicked.
                MenuItem[] toolItems = new MenuItem[] {
                    new MenuItem(Translate.none, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Select, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.delete, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.clear_all, new EventHandler(ContextMenuClicked)),
                    new MenuItem("", new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.line, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Poly, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.box, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.circle, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.free, new EventHandler(ContextMenuClicked)),
                    new MenuItem("<-", new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.angle, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.target, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Text, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Porthole, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Spotlight, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Curve, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.zoom, new EventHandler(ContextMenuClicked))
                };
                MenuItem[] presetItems = new MenuItem[] {
                    new MenuItem(Translate.LoadPreset, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.SavePreset, new EventHandler(ContextMenuClicked))
                };
                MenuItem[] contextItems = new MenuItem[] {
                    new MenuItem(Translate.PlayPauseTip, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.SyncBtn, new EventHandler(ContextMenuClicked)),
                    new MenuItem(Translate.Tools, toolItems),
                    new MenuItem(Translate.Presets, presetItems)
                };
                // The second argument is true only when the license level is Elite.
                Ucontrols[i].addToContextMenu(contextItems, getLicenseLevel() == LicenseType.Elite);
            }

            camsHaveBeenRecreated();    // pop up about pre-procesing -  forms that rely on say, two
                                        // cams, would not have been loaded due to wrong number of cams

            setFeatures();

            // Showing the window is skipped if the form has already been disposed by this point.
            if (!IsDisposed)
            {
                // if splash exists, hide it
                if (showsplash != null)
                    showsplash.Hide();

                Visible = true;
                WindowState = FormWindowState.Maximized;
                // Left = 0 undoes the off-screen placement made earlier, and EnableLayout(true)
                // undoes the earlier EnableLayout(false).
                Left = 0;
                EnableLayout(true);
                BringToFront();

                FilmStripNone_Click(null, null);

                adjustSplitters();

                // Thumbnails for the literal "Captured Videos" folder load only when no folder is
                // active yet. For the rebranding that uses a different capture folder name, this
                // check looks at a different path than captureFolder.
                if (thumbMaker.ActiveFolder == "" && Directory.Exists(rootFolder + @"\Captured Videos"))
                    updateThumbList(rootFolder + @"\Captured Videos", false);

            }
                
            // The closing handler is attached only on this path; the early returns above never
            // attach it.
            FormClosing += new FormClosingEventHandler(PlayBack_FormClosing);

            if ( rebrandingFolder.ToLower().Contains("pitview") )
            {
                setupPitView();
            }

            // WOODO =====================
            // read configuration from local storage
            loadUserSettings();

            // The colour button is set to red, and every player's drawing colour is set from the
            // button's ForeColor.
            ColorButton.ForeColor = System.Drawing.Color.Red;
            foreach (PlayerControl p in Ucontrols)
                p.setDrawingColor(ColorButton.ForeColor);

            string url = getVendorLink();
            if (url != "")
            {
                if ( !url.ToLower().Contains("http://") && !url.ToLower().Contains("https://"))
                {
                    url = "http://"+url;
                }
                // If the Uri constructor throws, the exception is swallowed, and that player and
                // all later ones keep their previous Url.
                try
                {
                    for ( int i = 0; i < Ucontrols.Count(); i++)
                        Ucontrols[i].Url = new Uri(url);
                }
                catch
                {
                }
            }

            // WOODO ====
            // Loads up the empty video so that the VideoRenderer can be passed to the other cameras
            string emptyVideo = "c:\\doNotDelete.avi";

            // The renderer setup runs only when the file exists. It opens the file hidden, sets
            // the audio volume to 0 and then to 10, starts and stops playback, and seeks to
            // position 0.
            if (File.Exists(emptyVideo))
            {
                hackVideoCapx.VideoRenderer = VIDEOCAPXLib.vcxVideoRendererEnum.vcxVRenderer_Default;
                hackVideoCapx.PreviewAudio = false;
                hackVideoCapx.SetAudioVolume(0);
                hackVideoCapx.Visible = false;
                hackVideoCapx.PlayerOpen(emptyVideo);
                hackVideoCapx.StretchMode = vcxStretchModeEnum.vcxSM_PanAndScan;
                hackVideoCapx.PreviewAudio = false;
                hackVideoCapx.SetAudioVolume(10);
                hackVideoCapx.PlayerStart();
                hackVideoCapx.PlayerStop();
                hackVideoCapx.PlayerSetPos(0);
            }


                // force player control to draw panels
            foreach (PlayerControl pc in Ucontrols)
            {
                // paintTheControl(true) is called on every player after the window is visible.
                pc.paintTheControl(true);
            }

            // ===============================
            // Show the datacollector if the license is of equal level and
            // the special button for DC has been detected
            if ((dataCollectionOk && rebrandingFolder.ToLower().Contains("motionview") && (int)getLicenseLevel() == 0) )
            {
                showDataCollector(true);
            }


            // WOODO ====
            // for  "open with" command line param (opens the video specified for the first motionplayer)
            if (commandLineArgs.Count() > 1)
            {
                // The second command-line entry is opened in the first player when it names an
                // existing file. Any exception from opening it is ignored.
                try
                {
                    if (File.Exists(commandLineArgs[1]))
                    {
                        Ucontrols[0].OpenFile(commandLineArgs[1]);
                    }
                }
                catch
                {
                }

            }

            saveSharedSettingsInRegistry();    // let any other product know where we are
        }

        private void setupPitView()
        {
            // decide in which mode
            if (pitboxMode)
            {
                // turn off autoplay
                AutoPlayCheckBox.Checked = false;

                foreach (PlayerControl pc in Ucontrols)
                {
                    pc.mediaPlayerMode = true;                    
                }

                showHideToolPanel(false);

                SpeedBar.Value = SpeedBar.Maximum;

                AutoPlayCheckBox.Checked = false;
            }
            else   // normal venue mode
            {
                showDataCollector(true);
            }
        }


        private void PlayBack_LogMessageEvent( string sender, string message )
        {
            // Log messages from every player are forwarded unchanged, with the sender, to logText.
            logText( sender, message );
        }
    }
}
