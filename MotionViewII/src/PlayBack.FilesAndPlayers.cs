/*
 * Runs the playback form's file-level work: a trial countdown, thumbnail context-menu actions,
 * deleting and renaming grouped camera recordings, opening files into the player controls,
 * clean-up after a recording, play and slow-motion stepping, the trackbar range, and the splitter
 * layout. Files recorded together share the cam1 key in their names. Delete and rename find camera
 * 2 to 8 siblings by replacing that key with camFilePrefix + number + camFileSuffix. Opening a
 * file in the player tagged "0" resets the shared Begin/End/trackBar ranges and opens its sibling
 * files in the other players; allDoneOpening then refreshes thumbnails and may start AutoPlay.
 * updateThumbList does nothing while thumbRefreshInProgress is set, and recordingIsFinished sets
 * that flag itself, so refreshes triggered during its own work are skipped until it clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MotionControl;
using System.IO;
using ThumbList;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing;
using DataCollectorInterface;
using DataCollector;
using CaptureControl;
using VectorSpace;
using System.Xml.Serialization;
using System.Xml.Schema;
using C1.Win.C1Ribbon;
using ICloudProvider;


namespace MotionViewII
{
    public partial class PlayBack : C1RibbonForm, DataCollectorToPlayer
    {

        private void killTimer_Tick(object sender, EventArgs e)
        { 
            // The timer is disabled for the whole tick and re-enabled at the end, so a modal
            // MessageBox shown below cannot let a second tick run inside this one.
            System.Windows.Forms.Timer TimerIn = (System.Windows.Forms.Timer)sender;
            TimerIn.Enabled = false;
            killIntervals++;
            // A timer started with a 1 ms interval marks its first tick: that tick records the
            // trial start time and switches the timer to one-minute ticks.
            if (TimerIn.Interval == 1)
            {
                DemoStartTime = System.DateTime.Now;
                TimerIn.Interval = 1000 * 60;
            }


            // Tick 1 set the start time, so tick 11 comes about ten minutes later; the slider is
            // locked there and forced to 120.
            if (killIntervals == 11)
            {
                AlphaLevelSlider.Enabled = false;
                AlphaLevelSlider.Value = 120;
            }

            if (killIntervals > 10 && AlphaLevelSlider.Value < AlphaLevelSlider.Maximum)
            {
                // Each tick after the tenth moves the value a tenth of the way toward 200 with
                // integer division: 120 -> 128 -> 135 -> 141, and so on. The value is only applied
                // while it stays within the slider's Maximum.
                int iNewVal = AlphaLevelSlider.Value + (200 - AlphaLevelSlider.Value) / 10;
                if (iNewVal <= AlphaLevelSlider.Maximum)
                {
                    AlphaLevelSlider.Value = iNewVal;
                    AlphaLevelSlider_Scroll(null, null);
                }
            }

            for (int i = 0; i < Ucontrols.Count(); i++)
            {
                // Every player gets the current drawing tool, and the flag turns true from tick 11
                // onward.
                Ucontrols[i].handleNoLicense(currentDrawingTool, killIntervals > 10);
            }


            // Runs once 20 minutes have passed since DemoStartTime.
            if (DemoStartTime.AddMinutes(20).CompareTo(DateTime.Now) < 0)
            {
                this.Text = this.Text + " " + Translate.trial_over;
                MessageBox.Show(Path.GetFileNameWithoutExtension(Application.ExecutablePath) + " " + Translate.evaluation_now_ending, Translate.missing_license);
                licenseTimeout = true;
                setAppEnabled(false);
                exitAllForms();
            }
            TimeSpan ts = DemoStartTime.AddMinutes(20).Subtract(DateTime.Now);
            // Shows the remaining time as unpadded minute and second components; 12 minutes 5
            // seconds left shows as "12:5".
            this.Text = ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
            TimerIn.Enabled = true;
        }

        private void exitAllForms()
        {
            try
            {
                // The capture devices are disconnected before the capture form closes, and only
                // then does this form close. Any exception is shown with its stack trace.
                CaptureVideo.DisconnectCamerasAndAudio();
                CaptureVideo.Close();
                Close();

            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message + "\n\n" + exception.StackTrace, "Exception!");
            }
        }
        private void thumbMaker_MenuEvent(object sender, ThumbList.ThumbList.ThumbListEventArgs e)
        {

            // Dispatch compares the clicked menu text with Translate strings, so it depends on the
            // menu being built from those same values.
            if (e.menuText == Translate.open_in_player_1)
            {
                PlayerControl.PlayControlFileInfoClass t = new PlayerControl.PlayControlFileInfoClass();
                t.filename = e.fileName;
                // Opening goes through the file-convert path with userControl1 as the target
                // player.
                PlayBack_FileConvertEvent(userControl1, t);
            }
            else if (e.menuText == Translate.delete_file)
            {
                thumbMaker_DeleteFileEvent(sender, e);
            } else if (e.menuText == Translate.Rename)
            {
               renameFile(e.fileName);
            }
            else if (e.menuText == Translate.SendToKloud || e.menuText == Translate.SendToCoachesClipboard)
            {
                //stop playing video first, otherwise a crash
                PlayPause.Checked = false;
                // Sending requires the Elite license. Any other level shows a message and returns,
                // which also skips the thumbnail refresh at the end.
                if (getLicenseLevel() != LicenseType.Elite)
                {
                    MessageBox.Show(Translate.FeatureNotIncluded, Translate.NotLicensed);
                    return;
                }
                else
                {

                    // A helper executable next to the application takes priority over the built-in
                    // cloud provider.
                    string FtpSender = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + "\\ftpsender.exe";
                    if (File.Exists(FtpSender))
                    {
                        string strArgs = "-p ";
                        // The -p argument is the last folder name of projectFolder, or of the
                        // file's own folder when no project is set. For example,
                        // C:\Videos\Golf\a.avi with no project gives -p "Golf"
                        // "C:\Videos\Golf\a.avi".
                        if (projectFolder == "")
                            strArgs += "\"" + Path.GetFileName(Path.GetDirectoryName(e.fileName)) + "\"";
                        else
                            strArgs += "\"" + Path.GetFileName(projectFolder) + "\"";
                        strArgs += " \"" + e.fileName + "\"";
                        System.Diagnostics.Process.Start(FtpSender, strArgs);
                    }
                    else
                    {
                        List<string> CfileName = new List<string>();
                        CfileName.Add(e.fileName);
                        // The form stays hidden while the provider sends the one-file list and is
                        // shown again afterward.
                        Visible = false;
                        icloud.sendFiles(CfileName);
                        Visible = true;
                    }
                }
            }

            // Every action except the license refusal ends by rebuilding the thumbnail list for
            // the current folder.
            String refreshFolder = thumbMaker.ActiveFolder;
            updateThumbList(refreshFolder, false);
        }

        public bool renameFile(String origName)
        {
            // An empty name tells the two-argument overload to ask the user for one.
            String d = "";
            return renameFile(origName, ref d);
        }
        /// <summary>
        /// Returns true when the file ends up under newName, or when the new name matches the old
        /// one ignoring case. A missing source, a cancelled or empty dialog, a refused overwrite or
        /// a failed move returns false.
        /// </summary>
        public bool renameFile(String origName, ref String newName)
        {

            if (!File.Exists(origName))
                return false;

            // The dialog only appears when the caller gave no name. processDeleteOrRenameFile
            // passes a full name per camera file, so those calls skip it.
            if (newName.Length == 0)
            using (Rename RenameDlg = new Rename())
            {
                RenameDlg.canceled = true;
                String FileName = Path.GetFileNameWithoutExtension(origName);
                RenameDlg.FileName.Text = FileName;
                // For a grouped recording, the dialog only shows the part of the name before the
                // cam1 key, which is the root that all camera files share.
                if (FileName.Contains(cam1FileKey))
                    RenameDlg.FileName.Text = FileName.Substring(0, FileName.IndexOf(cam1FileKey));

                RenameDlg.ShowDialog();
                if (RenameDlg.canceled)
                    return false;

                if (RenameDlg.FileName.Text == "")
                    return false;

                // A cam1 file is renamed as a group: every existing camera sibling gets the new
                // root. This path returns false even though the group rename has run.
                if (origName.Contains(cam1FileKey))
                {
                    processDeleteOrRenameFile(origName, RenameDlg.FileName.Text);
                    return false;
                }
                // Path.GetFileName drops any directory typed into the dialog, so the file stays in
                // its own folder.
                newName = Path.GetDirectoryName(origName) + "\\" + Path.GetFileName(RenameDlg.FileName.Text);
            }

            String Ext = Path.GetExtension(origName);
            // Both extensions are compared lower-cased: "take" gets the original ".AVI", "take.AVI" keeps its one.
            if (!Path.GetExtension(newName).ToLower().Equals(Ext.ToLower()))
                newName += Ext;
            // A rename that only changes letter case is treated as already done, and nothing is
            // moved.
            if (origName.ToLower().Equals(newName.ToLower()))
                return true;

            bool retVal = false;
            try
            {
                if (File.Exists(newName))
                    if (MessageBox.Show(Translate.OverWriteExistingFile, "!", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return false;
                // closeFile is called on both paths before File.Delete and File.Move touch them.
                closeFile(origName);
                closeFile(newName);
                // File.Delete does nothing for a path that does not exist, so this line only has
                // an effect after the overwrite was confirmed.
                File.Delete(newName);
                File.Move(origName, newName);
                // refreshThumbs("") can change ActiveFolder, so the folder is saved and put back.
                String SavedActiveFolder = thumbMaker.ActiveFolder;
                thumbMaker.refreshThumbs("");
                thumbMaker.ActiveFolder = SavedActiveFolder;
                retVal = true;
            }
            catch
            {
                MessageBox.Show(Translate.FailedToRenameFile, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return retVal;

        }
        private void thumbMaker_DeleteFileEvent(object sender, ThumbList.ThumbList.ThumbListEventArgs e)
        {
            processDeleteFile(e.fileName);
        }
        private void processDeleteFile(string file)
        {
            processDeleteOrRenameFile(file, "");
        }
        public void processDeleteOrRenameFile(string fnameToDeleteOrRename, string newFnameRoot)
        {
            // An empty root means delete; any other root means rename the file, and its camera
            // siblings, to that root.
            bool isDelete =(newFnameRoot.Length == 0) ;

            List<String> fNames = new List<string>();
            fNames.Add(fnameToDeleteOrRename);
            String msgToConfirm = Translate.delete + ": " + Path.GetFileName(fnameToDeleteOrRename);

            // Only cameras 2 to 8 whose derived file exists are added, and each one is also listed
            // in the confirmation text.
            if (fnameToDeleteOrRename.Contains(cam1FileKey))
                for (int i = 2; i <= 8; i++)
                {
                    String otherName = "";

                    otherName = fnameToDeleteOrRename.Replace(cam1FileKey, camFilePrefix + i.ToString() + camFileSuffix);
                    if (File.Exists(otherName))
                    {
                        fNames.Add(otherName);
                        msgToConfirm += System.Environment.NewLine + System.Environment.NewLine + Translate.delete + ": " + Path.GetFileName(otherName);
                    }
                }

            // Only deletion asks for confirmation, once, for all the collected files together.
            if (isDelete)
                if (MessageBox.Show(msgToConfirm + "?", Translate.are_you_sure, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    return;


            foreach (String fName in fNames)
            {
                if (isDelete)
                {
                    // Each file is closed before it is deleted. A failure is reported for that
                    // file and the loop moves on to the next one.
                    closeFile(fName);
                    try
                    {
                        System.IO.File.Delete(fName);
                        continue;

                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message + "\n\n" + exception.StackTrace, "Exception!");
                    }
                    continue;
                }// end of isDelete
                
                // it it's a rename, we need to parse here because it's a multi-file
                String otherFname = newFnameRoot;
                if (fnameToDeleteOrRename.Contains(cam1FileKey))
                {
                    // tagBegin is where the key starts in the cam1 name. Siblings were built by
                    // replacing that key, so they share the same prefix, and Substring(tagBegin)
                    // keeps each file's own camera tag and extension. For example, with root
                    // "jump", a camera 3 file becomes jump + camera 3 tag + ".avi" in the same
                    // folder.
                    int tagBegin = fnameToDeleteOrRename.IndexOf(cam1FileKey);
                    otherFname = Path.GetDirectoryName(fnameToDeleteOrRename) + "\\" + newFnameRoot + fName.Substring(tagBegin);
                }
                // otherFname is not empty here, so renameFile applies it directly without showing
                // the dialog.
                renameFile(fName, ref otherFname);
            }

            updateThumbList(thumbMaker.ActiveFolder, false);
        }
        private void PlayBack_FileModifiedEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
        }


        private void ProcessNewColor()
        {
            // The dialog result is not checked. Cancelling leaves Color at its initial value, so
            // the current color is simply applied again.
            ColorDialog MyDialog = new ColorDialog();
            // Sets the initial color select to the current text color.
            MyDialog.Color = ColorButton.ForeColor;
            MyDialog.ShowDialog();
            ColorButton.ForeColor = MyDialog.Color;

            foreach (PlayerControl p in Ucontrols)
            {
                // Every player gets the new drawing color before the data collector is told about
                // the change.
                p.setDrawingColor(MyDialog.Color);
            }
            TellDCSomethingHasChanged();
        }
        private void PlayBack_FileOpenedEvent(object sender, EventArgs e)
        {
            // sender is the player that opened a file, and it becomes the active player.
            PlayerControl pControl = ((PlayerControl)sender);

            activeMicroPlayer = pControl;
            PlayPause.Checked = false;

            bool scanning = false;
            // When a key is required, the loop retries until the check returns the expected value.
            // Choosing Cancel closes the player and exits the application.
            if (keyLokRequired)
            {
                String key = "";
                while (scanning == false)
                {
                    axrtactctl1.Code(Path.GetFileNameWithoutExtension(Application.ExecutablePath) + PlayBack.RELEASEVERSION, ref key);
                    if (key == "W")
                        break;

                    if (MessageBox.Show(Translate.UsbRemoved, Translate.MissingKey, MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
                    {
                        pControl.Close();
                        scanning = true;
                        Application.Exit();
                        return;
                    }
                }
            }

            // A player that has no file, whether null or empty, stops here before any range or
            // sync work.
            if (pControl.currentVideoFile == null)
                return;

            if (pControl.currentVideoFile == "")
                return;

            vm.selectedFile = pControl.currentVideoFile;
            if (vm.selectedFile != "")
                vm.activeFolder = Path.GetDirectoryName(vm.selectedFile);


            // Only the master player, tagged "0", has its file pushed to the file history, and it
            // starts AutoReverse going forward.
            if (pControl.Tag.ToString().Equals("0"))
            {
                pushFileName(pControl.currentVideoFile);
                AutoReverseGoingForward = true;
            }
            PreviewLive.Checked = false;

            if (pControl.Tag.Equals("0"))
            {
                #region master control file opened
                // Each Value is zeroed before its range is changed, and End is then moved to the
                // new maximum. The selection ends up as the whole file: Begin 0, End numFrames.
                EndMoment.Value = 0;
                EndMoment.Minimum = 0;
                EndMoment.Maximum = pControl.numFrames;
                EndMoment.Value = EndMoment.Maximum;
                BeginMoment.Value = 0;
                BeginMoment.Minimum = 0;
                BeginMoment.Maximum = EndMoment.Maximum;


                // Non-master players rewind to frame 0. Every player then recomputes its sync
                // offset against a master position of 0.
                foreach (PlayerControl p in Ucontrols)
                {
                    if (p.Tag.ToString() != "0")
                        p.SetPos(0);
                    p.masterVideoPosition = 0;
                    p.recalculateSyncMoment();
                }

                // Reapplies speed, rewinds the shared trackbar, and recomputes its range for the
                // new file.
                SpeedBar_Scroll(null, null);
                trackBar1.Value = trackBar1.Minimum;
                trackBar1_Scroll(null, null);
                updateTrackBar();

                String fNameToOpen = pControl.currentVideoFile;

                #region handle cam2..cam8 filename parsing
                if (fNameToOpen.Contains(cam1FileKey))
                {
                    String secondFileName = "";
                    // Index i is camera i + 1: player Ucontrols[i] and checkbox
                    // showVidCheckboxes[i]. A sibling that exists gets its checkbox ticked, and is
                    // opened only if that player does not already show it.
                    for (int i = 1; i < 8; i++)
                    {
                        secondFileName = fNameToOpen.Replace(cam1FileKey, camFilePrefix + (i + 1).ToString() + camFileSuffix);
                        if (File.Exists(secondFileName))
                        {
                            showVidCheckboxes[i].Checked = true;
                            if (!Ucontrols[i].currentVideoFile.Equals(secondFileName))
                                Ucontrols[i].OpenFile(secondFileName);
                        }
                    }
                }
                #endregion
                #endregion
            }
            else
            {
                // A non-master file only needs its own sync offset reset against the master.
                pControl.masterVideoPosition = 0;
                pControl.recalculateSyncMoment();
            }

            // The data collector gets the player index parsed from Tag, plus whether this open
            // came from a file that was just recorded.
            if (dataCollector != null)
                dataCollector.dc_fileOpened(Convert.ToInt32(pControl.Tag), pControl.currentVideoFile, processingNewlyRecordedFiles);


            // While a recording is being finished, this step is deferred; recordingIsFinished
            // calls allDoneOpening for player 0 itself.
            if (!endOfRecordIsProcessing)
                allDoneOpening(pControl);
        }

        private void allDoneOpening(PlayerControl mpl)
        {
            // Finishes an open. The master re-runs auto-seek, while other players re-sync to the
            // trackbar position.
            if (mpl.currentVideoFile == "")
                return;

            if (mpl.Tag.ToString() == "0")
            {
                AutoSeek_SelectedIndexChanged(null, null);
            }
            else
            {
                trackBar1_Scroll(null, null);
            }
            // The thumbnail list is rebuilt only when the file's folder differs, ignoring case,
            // from the last folder opened.
            if (!lastFolderOpened.ToLower().Equals(Path.GetDirectoryName(mpl.currentVideoFile).ToLower()))
                updateThumbList(Path.GetDirectoryName(mpl.currentVideoFile), false);
            thumbTimer2.Enabled = true;
            lastFolderOpened = Path.GetDirectoryName(mpl.currentVideoFile);
            lastFileOpened = mpl.currentVideoFile;
            // The status shows "folder\file" using only the last folder name.
            UpdateStatus(Translate.LastFileOpened + " " + Path.GetFileName(lastFolderOpened) + "\\" + Path.GetFileName(mpl.currentVideoFile));

            // AutoPlay starts playback by checking PlayPause, and focus goes to the trackbar.
            if (AutoPlayCheckBox.Checked)
                PlayPause.Checked = true;
            trackBar1.Focus();
        }
        #region  Recording Processing
        /// <summary>
        /// Opens a window in which file-open events skip allDoneOpening until recordingIsFinished
        /// clears the flag.
        /// </summary>
        public void recordingIsFinishing()
        {
            // after it's finished, they will call recordingIsFinished
            endOfRecordIsProcessing = true;

        }

        public void recordingIsFinished()
        {
            // ignore events we may have generated by turning off preview
            CaptureTimer.Enabled = false;
            ConfigButton.Visible = showConfigBtn; // enable config button
            // remove changes to logo for the recording button.
            processingNewlyRecordedFiles = true;
            // Puts the capture button back into its record state, with an image when the button
            // uses one and green text otherwise.
            PlaybackCaptureBtn.Tag = Translate.record;
            // File monitoring is suspended and any external thumbnail process is killed.
            // thumbRefreshInProgress is set so that updateThumbList calls made while the capture
            // is opened return at once.
            disableFileMonitoring();
            killThumbnailMaker();
            thumbRefreshInProgress = true;
            // AutoPlay is switched off while the captured file opens, so the open does not start
            // playback, and is restored afterward.
            bool savedAutoPlay = AutoPlayCheckBox.Checked;
            AutoPlayCheckBox.Checked = false;
            if (Visible)
            {
                if (PlaybackCaptureBtn.BackgroundImage != null)
                    rebrandBackgroundImage(PlaybackCaptureBtn, "record.jpg", ImageLayout.Stretch, true);
                else
                {
                    PlaybackCaptureBtn.BackColor = Color.LightGreen;
                    PlaybackCaptureBtn.Text = Translate.record;
                }
                PlaybackCaptureBtn.Invalidate();

                // Only with AutoPlay on: each camera's video panel goes back under its CamN panel,
                // and camera 1's last capture is opened into player 0, which stays hidden during
                // the open.
                if (savedAutoPlay)
                {
                    this.CaptureVideo.Cam[0].VideoPanel.Parent = Cam1Panel;
                    this.CaptureVideo.Cam[1].VideoPanel.Parent = Cam2Panel;
                    this.CaptureVideo.Cam[2].VideoPanel.Parent = Cam3Panel;
                    this.CaptureVideo.Cam[3].VideoPanel.Parent = Cam4Panel;
                    this.CaptureVideo.Cam[4].VideoPanel.Parent = Cam5Panel;
                    this.CaptureVideo.Cam[5].VideoPanel.Parent = Cam6Panel;
                    this.CaptureVideo.Cam[6].VideoPanel.Parent = Cam7Panel;
                    this.CaptureVideo.Cam[7].VideoPanel.Parent = Cam8Panel;

                    Ucontrols[0].Visible = false;
                    if (File.Exists(CaptureVideo.Cam[0].lastFileCaptured))
                    {
                        PlayerControl.PlayControlFileInfoClass t = new PlayerControl.PlayControlFileInfoClass();
                        t.filename = CaptureVideo.Cam[0].lastFileCaptured;
                        // Zero start and end moments are passed for the captured file.
                        t.endMoment = 0;
                        t.startMoment = 0;

                        PlayBack_FileConvertEvent(Ucontrols[0], t);
                    }
                    Ucontrols[0].Visible = true;

                }

                // The suppression flags are cleared and monitoring is re-enabled on the watcher's
                // current path before the one deliberate thumbnail refresh.
                processingNewlyRecordedFiles = false;
                thumbRefreshInProgress = false;
                enableFileMonitoring(fileSystemWatcher1.Path);
                if (PreviewContainerPanel.Visible)
                    updateThumbList(lastFolderOpened, false);
                UpdateStatus(toolStripStatusLabel1.Text);
                AutoPlayCheckBox.Checked = savedAutoPlay;

                if (AutoPlayCheckBox.Checked)
                {

                    // With AutoPlay on, the file is seeked, paused, rewound to the trackbar
                    // minimum, and then playback starts again.
                    AutoSeek_SelectedIndexChanged(null, null);
                    PlayPause.Checked = false;
                    trackBar1.Value = trackBar1.Minimum;
                    trackBar1_Scroll(null, null);
                    PlayPause.Checked = AutoPlayCheckBox.Checked;
                }

                trackBar1.Focus();
            }
            else
            {
                // hidden: file monitoring, thumbnail refreshes and AutoPlay come back all the same
                processingNewlyRecordedFiles = thumbRefreshInProgress = false;
                enableFileMonitoring(fileSystemWatcher1.Path);
                AutoPlayCheckBox.Checked = savedAutoPlay;
            }

            endOfRecordIsProcessing = false;    // done processing
            // This is the open step that PlayBack_FileOpenedEvent skipped while
            // endOfRecordIsProcessing was true.
            allDoneOpening(Ucontrols[0]);

            if (ContinuousRecord.Checked)
            {
                // Continuous recording waits about six seconds in three 2-second sleeps, pumping
                // UI messages between them, and then starts the next recording.
                Application.DoEvents();
                Thread.Sleep(2000);
                Application.DoEvents();
                Thread.Sleep(2000);
                Application.DoEvents();
                Thread.Sleep(2000);
                HandleRecord(true);
                
            }
        }
        #endregion
        private void killThumbnailMaker()
        {
            /// kill thumbnail maker, if it is running
            if (thumbnailCreatorProc != null)
                if (!thumbnailCreatorProc.HasExited)
                {
                    // Waits up to three seconds after Kill. The reference is cleared only when the
                    // process has exited; otherwise it is kept for the next call.
                    thumbnailCreatorProc.Kill();
                    thumbnailCreatorProc.WaitForExit(3000);
                    if (thumbnailCreatorProc.HasExited)
                        thumbnailCreatorProc = null;
                }
        }
        private void updateThumbList(string activeFolder, bool BuildThumbsSynchronously)
        {
            // Skipped while another refresh or the film strip is in progress, or while the preview
            // panel is hidden.
            if (thumbRefreshInProgress)
                return;
            if (processingFilmStrip)
                return;
            if (!PreviewContainerPanel.Visible)
                return;

            killThumbnailMaker();
            disableFileMonitoring();
            thumbRefreshInProgress = true;
            bool savedViewOnly = thumbMaker.viewerOnly;
            String thumbnailCreatorPath = Application.StartupPath + "\\ThumbnailCreator.exe";

            // When asynchronous building is allowed and ThumbnailCreator.exe exists, it builds
            // thumbnails for the folder into the thumbnail folder. Meanwhile thumbMaker runs in
            // viewer-only mode and thumbTimer is enabled.
            if (!BuildThumbsSynchronously && File.Exists(thumbnailCreatorPath))
            {
                thumbMaker.viewerOnly = true;
                String args = "\"" + thumbMaker.ThumbnailFolder + "\" \"" + activeFolder + "\"";

                thumbnailCreatorProc?.Dispose();
                thumbnailCreatorProc = System.Diagnostics.Process.Start(thumbnailCreatorPath, args);
                thumbMaker.refreshThumbs(activeFolder);
                thumbTimer.Enabled = true;
            }

            else
            {
                // The in-process path disables the application, clears every thumbnail and
                // rebuilds the folder before re-enabling it and restoring the saved status text.
                thumbTimer.Enabled = false;
                String savedStatus = toolStripStatusLabel1.Text;
                UpdateStatus(Translate.BuildingThumbnails);
                setAppEnabled(false);
                thumbMaker.viewerOnly = false;
                thumbMaker.clearAllThumbnails();
                thumbMaker.refreshThumbs(activeFolder);
                setAppEnabled(true);
                UpdateStatus(savedStatus);
            }
            // viewerOnly is restored on both paths, and monitoring is re-enabled on the folder
            // that was just shown.
            thumbMaker.viewerOnly = savedViewOnly;
            // hook up the fileListMonitoring that will automatically rebuild whenever there's a file change in the folder
            enableFileMonitoring(activeFolder);
            thumbRefreshInProgress = false;
        }
        private void ProcessPlayCommand()
        {
            /// going to play or pause

            /// default to not stepping at least until we've pressed play and turing on SlowMoTimer
            SlowMoTimer.Enabled = false;
            fullSpeedTimer.Enabled = false;

            // Every player is stopped and marked not playing first; the loop below restarts only
            // what the current mode needs.
            for (int i = 0; i < Ucontrols.Count(); i++)
            {
                /// All videos paused until we know what to do
                Ucontrols[i].Stop();
                Ucontrols[i].videoIsPlaying = false;
            }

            /// starting at position x
            /// ending at position y
            /// starting a time
            /// moving forward 1 frame per x seconds, analyzing each frame
            /// until moment = y frame

            for (int i = 0; i < Ucontrols.Count(); i++)
            {
                // Player 0's position drives the trackbar, and the other players are re-synced
                // from it.
                if (i == 0)
                {
                    Ucontrols[i].updateCurrentPosition();
                    updateTrackBar();
                    trackBar1_Scroll(null, null);
                }

                
                if (isPlaying)
                {
                    // With a data collector, playback that starts at the very end rewinds to the
                    // trackbar minimum.
                    if (dataCollector != null)
                        if (trackBar1.Value == trackBar1.Maximum)
                        {
                            trackBar1.Value = trackBar1.Minimum;
                            trackBar1_Scroll(null, null);
                        }

                    // Slow motion marks every player as playing but calls Play on none of them;
                    // SlowMoTimer steps the frames. At full speed only player 0 is played and
                    // marked playing.
                    if (SlowMotion.Checked)
                    {
                        Ucontrols[i].videoIsPlaying = true;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            if (trackBar1.Value >= trackBar1.Maximum - 10)
                            {      // This does not equal zero because some files stopped
                                // without playing to the file end by about
                                // 10/30 of a second.
                                trackBar1.Value = trackBar1.Minimum;
                                trackBar1_Scroll(null, null);
                            }
                            Ucontrols[i].Play();
                            Ucontrols[i].videoIsPlaying = true;
                        }
                    }
                }
                
            }

            if (isPlaying)
            {
                if (SlowMotion.Checked)
                {
                    SlowMoTimer.Enabled = true;
                }
                else
                {
                    // A 33 ms interval gives about 30 ticks per second.
                    fullSpeedTimer.Interval = 33;
                    fullSpeedTimer.Enabled = true;
                }
            }

        }

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            SplitVid1and2Base.Panel2Collapsed = true;

            SplitBase.Panel2Collapsed = true;
        }

        private void toolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            SplitBase.Panel2Collapsed = false;

            SplitVid1and2Base.Panel2Collapsed = true;
            SplitBase.SplitterDistance = this.Width / 2;
        }



        private void SlowMoTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops at each tick and is re-enabled at the end only when playing with
            // LockStepCB checked. The early returns below leave it stopped.
            SlowMoTimer.Enabled = false;
            // slowMoTicks counts to 10 and then resets to 0.
            if (++slowMoTicks >= 10)
            {
                SlowMoTimer.Enabled = false;
                slowMoTicks = 0;
            }

            updateTrackBar();

            // The step is the AutoSkip index plus one. No selection gives index -1, which is
            // clamped to a step of 1.
            int scrollStep = AutoSkip.SelectedIndex + 1;

            if (scrollStep < 1)
                scrollStep = 1;

            if (!AutoReverseGoingForward)
            {
                // Reverse stepping, for example with range 0 to 100 and step 3 at value 2: 2 - 3
                // is not above 0, so the value becomes 0. With AutoReverse it turns forward at 3;
                // without it, it wraps to 100.
                if (trackBar1.Value - scrollStep > trackBar1.Minimum)
                    trackBar1.Value -= scrollStep;
                else
                {
                    trackBar1.Value = trackBar1.Minimum;
                    if (AutoReverse.Checked)
                    {
                        AutoReverseGoingForward = true;
                        if (trackBar1.Maximum > scrollStep)
                            trackBar1.Value += scrollStep;
                    }
                    else
                        if (trackBar1.Value - scrollStep < trackBar1.Maximum)
                            trackBar1.Value = trackBar1.Maximum;
                }
            }
            else
            {
                // Forward stepping. Past the end, the value is clamped to Maximum and the
                // end-of-video rules below decide what happens next.
                if (trackBar1.Value + scrollStep <= trackBar1.Maximum)
                {

                    trackBar1.Value += scrollStep;
                }
                else
                {
                    trackBar1.Value = trackBar1.Maximum;

                    // With a data collector and no AutoReverse, playback pauses and the collector
                    // is told that stream 0 reached its end.
                    if (dataCollector != null)
                        if (!AutoReverse.Checked)
                        {
                            /// notify the winfowms code that we are close to file end on primary strem 
                            PlayPause.Checked = false;
                            dataCollector.dc_AtEndOfVideo(0);
                            return; // done with this.
                        }
                    // In a rebranding folder containing "equine" with a lesson file open, playback
                    // pauses at the end.
                    if ((rebrandingFolder.ToLower().Contains("equine")) && (lessonFileName != ""))
                    {
                        { PlayPause.Checked = false; return; }
                    }
                    // With AutoRecord, reaching the end starts a new recording instead of looping.
                    if (AutoRecord.Checked)
                    {
                        HandleRecord();
                        return;
                    }
                    // Otherwise AutoReverse turns back one step, or else the position wraps to the
                    // minimum.
                    if (AutoReverse.Checked)
                    {
                        AutoReverseGoingForward = false;
                        if (trackBar1.Value - scrollStep >= trackBar1.Minimum)
                            trackBar1.Value -= scrollStep;
                    }
                    else
                        trackBar1.Value = trackBar1.Minimum;
                }
            }
            // Pushes the new position to the players.
            trackBar1_Scroll(null, null);
            /// we were playing, and we're going to continue to play, until we reach end of video time
            if (isPlaying && LockStepCB.Checked) 
                SlowMoTimer.Enabled = true;
        }

        private void SplitVid1and2_Paint(object sender, PaintEventArgs e)
        {
            // Keeps the lower row's splitter at the same distance as the upper row's, so the
            // columns line up.
            SplitVid5And6Base.SplitterDistance = SplitVid1and2Base.SplitterDistance;
        }

        #region trackbar processing
        private void updateTrackBar()
        {
            // Begin and End are bounded by userControl1's frame count.
            BeginMoment.Minimum = 0;
            BeginMoment.Maximum = userControl1.numFrames;
            EndMoment.Minimum = 0;
            EndMoment.Maximum = userControl1.numFrames;

            trackBar1.Minimum = 0;
            // The trackbar spans only the selected range, End minus Begin frames.
            if (trackBar1.Maximum != (EndMoment.Value - BeginMoment.Value))
            {
                trackBar1.Maximum = EndMoment.Value - BeginMoment.Value;
            }

            Double frameCount = EndMoment.Value - BeginMoment.Value;
            Double durationMS = frameCount * userControl1.frameLenMS;
            // Selections longer than five minutes move one second per step. At 33.3 ms per frame,
            // that is 30 frames per arrow press. Shorter selections step by AutoSkip index + 1.
            if (durationMS > 300000.0 && userControl1.frameLenMS > 0.0)
            {
                Double framesPerSecond = 1000.0 / userControl1.frameLenMS;
                trackBar1.SmallChange = trackBar1.LargeChange = (int)framesPerSecond;
            }
            else
                trackBar1.LargeChange = trackBar1.SmallChange = AutoSkip.SelectedIndex + 1;

            Double BeginTime, EndTime;
            // The selection is converted to milliseconds and back, so player 0 gets frame bounds
            // from Begin and End.
            BeginTime = BeginMoment.Value * Ucontrols[0].frameLenMS;
            EndTime = EndMoment.Value * Ucontrols[0].frameLenMS;


            Ucontrols[0].BeginFrame = (int)(BeginTime / Ucontrols[0].frameLenMS);
            Ucontrols[0].EndFrame = (int)(EndTime / Ucontrols[0].frameLenMS);

            UpdateStatus(toolStripStatusLabel1.Text);

        }
        #endregion
        private void setDocking(PlayerControl mpl, bool PlayerButtonEnabled)
        {
            // The ribbon checkboxes mirror the ShowVid checkboxes.
            ribbonVideoCB2.Checked = ShowVid2.Checked;
            ribbonVideoCB3.Checked = ShowVid3.Checked;
            ribbonVideoCB4.Checked = ShowVid4.Checked;
            ribbonVideoCB5.Checked = ShowVid5.Checked;
            ribbonVideoCB6.Checked = ShowVid6.Checked;
            ribbonVideoCB7.Checked = ShowVid7.Checked;
            ribbonVideoCB8.Checked = ShowVid8.Checked;


            mpl.Visible = PlayerButtonEnabled;

            if (!PlayerButtonEnabled)
            {
                
                // A player being hidden is closed, its zoom is reset to 1, and it is docked back
                // into the form.
                mpl.Close();
                mpl.zoom = 1;
                mpl.DockUndockControl(true);
                
            }
            else
            {
                // A shown player is docked unless UnDock is checked.
                mpl.DockUndockControl(!UnDock.Checked);

                if (UnDock.Checked)
                {
                    // The undocked window title numbers the player from Tag + 1, so Tag "2" shows
                    // "#3". Every undocked player window is then brought to the front.
                    int i = Convert.ToInt32(mpl.Tag) + 1;
                    mpl.Parent.Text = Translate.microplayer + " #" + i.ToString();
                    foreach (PlayerControl p in Ucontrols)
                        if (p.TopLevelControl != this)
                            p.TopLevelControl.BringToFront();
                }
            }
            // The layout is recomputed after every show or hide.
            adjustSplitters();
        }
        private void ShowVid2_CheckedChanged(object sender, EventArgs e)
        {
            // Each ShowVidN checkbox shows or hides userControlN.
            setDocking(userControl2, ShowVid2.Checked);
        }

        private void ShowVid3_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl3, ShowVid3.Checked);
        }

        private void ShowVid4_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl4, ShowVid4.Checked);
        }

        private void ShowVid5_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl5, ShowVid5.Checked);
        }

        private void ShowVid6_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl6, ShowVid6.Checked);
        }

        private void ShowVid7_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl7, ShowVid7.Checked);
        }

        private void ShowVid8_CheckedChanged(object sender, EventArgs e)
        {
            setDocking(userControl8, ShowVid8.Checked);
        }


        #region Start of structured splitters
        private void adjustSplitters()
        {
            // The bottom area keeps at least half of its container's height.
            if (BottomMostSplitContainer.SplitterDistance < BottomMostSplitContainer.Height / 2)
                BottomMostSplitContainer.SplitterDistance = BottomMostSplitContainer.Height / 2;

            // The right half of the top row collapses unless video 3 or 4 is shown; otherwise the
            // row is split evenly.
            SplitVid1and2Base.Panel2Collapsed = !ShowVid3.Checked && !ShowVid4.Checked;
            if (!SplitVid1and2Base.Panel2Collapsed)
                SplitVid1and2Base.SplitterDistance = SplitVid1and2Base.Width / 2;
            SplitVid1And2.Panel2Collapsed = !ShowVid2.Checked;
            if (ShowVid2.Checked)
                SplitVid1And2.SplitterDistance = SplitVid1And2.Width / 2;

            SplitVid3And4.Panel1Collapsed = !ShowVid3.Checked;
            SplitVid3And4.Panel2Collapsed = !ShowVid4.Checked;
            // With both 3 and 4 shown they share their half equally. With only one, the outer
            // splitter moves to 66 percent, so the left pair gets two thirds of the width.
            if (ShowVid3.Checked && ShowVid4.Checked)
                SplitVid3And4.SplitterDistance = SplitVid3And4.Width / 2;
            else if (ShowVid3.Checked || ShowVid4.Checked)
                SplitVid1and2Base.SplitterDistance = (int)(SplitVid1and2Base.Width * .66);

            // Any of videos 5 to 8 opens the lower row at half height. With none, the splitter
            // moves to the full height. Both moves apply only when SplitBase is taller than 100
            // pixels.
            if (ShowVid5.Checked || ShowVid6.Checked || ShowVid7.Checked || ShowVid8.Checked)
            {
                SplitBase.Panel2Collapsed = false;
                if (SplitBase.Height > 100)
                    SplitBase.SplitterDistance = SplitBase.Height / 2;
            }
            else if (SplitBase.Height > 100)
                SplitBase.SplitterDistance = SplitBase.Height;

            // The lower row repeats the top-row rules for videos 5 to 8.
            SplitVid5And6Base.Panel2Collapsed = !ShowVid7.Checked && !ShowVid8.Checked;
            if (!SplitVid5And6Base.Panel2Collapsed)
                SplitVid5And6Base.SplitterDistance = SplitVid5And6Base.Width / 2;
            SplitVid5and6.Panel2Collapsed = !ShowVid6.Checked;
            if (ShowVid6.Checked)
                SplitVid5and6.SplitterDistance = SplitVid5and6.Width / 2;


            SplitVid7and8.Panel1Collapsed = !ShowVid7.Checked;
            SplitVid7and8.Panel2Collapsed = !ShowVid8.Checked;
            if (ShowVid7.Checked && ShowVid8.Checked)
                SplitVid7and8.SplitterDistance = SplitVid7and8.Width / 2;
            else if (ShowVid7.Checked || ShowVid8.Checked)
                SplitVid5And6Base.SplitterDistance = (int)(SplitVid5And6Base.Width * .66);

            // Videos are re-centered, and the capture panels of players 0 and 1 are resized to the
            // new layout.
            foreach (PlayerControl p in Ucontrols)
                p.centerVideo();
            Ucontrols[0].captureCtl.resizePanels();
            Ucontrols[1].captureCtl.resizePanels();
        }

        private void ResetSliders_Click(object sender, EventArgs e)
        {
            // Resets the layout from the current ShowVid checkboxes.
            adjustSplitters();
        }
        #endregion


    }
}
