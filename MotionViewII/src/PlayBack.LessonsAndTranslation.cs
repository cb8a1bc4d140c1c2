/*
 * Records, finalizes and saves audio-video lesson commentaries, translates the form's captions and
 * tooltips, and handles several player events, including trimming every open clip at once. A
 * lesson is captured into lessonFileName plus a companion .wav file. PauseLesson_Click pauses the
 * lesson through doPauseLesson and asks through askAboutLessonForm whether to save, resume or drop
 * it. A saved lesson is compressed through the first player control to .wmv, then re-encoded when
 * MOV or MP4 was chosen. ProcessTranslation resolves a UI culture from the language field or the
 * installed .resources files before filling control texts from Translate. trimAllFiles samples
 * each player's position at both ends of trackBar1, closes the players, trims their files and
 * reopens them in their original slots.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using CSUtilities;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;

using System.Collections.Generic;



using MotionControl;

using C1.Win.C1Ribbon;
using DataCollectorInterface;
namespace MotionViewII
{
    public partial class PlayBack : C1RibbonForm, DataCollectorToPlayer
    {
        public string projectFolder { get; set; } // if they are using Microplayers from a Project, there will be one.  Otherwise it's ""


        #region Fields (160) 

        /// <summary>
        /// Base folder for lesson output when projectFolder is empty; a credits.jpg trailer image
        /// is also taken from here.
        /// </summary>
        public string rootFolder;
        /// <summary>
        /// Cleared just before lesson compression starts. PauseLesson_Click then pumps messages
        /// until this turns true, so whatever completes the compression has to set it or that wait
        /// does not end.
        /// </summary>
        private bool lessonFinalized = false;
        /// <summary>
        /// Reused save dialog; its decision, filename, size radios and format radios are read after
        /// each ShowDialog returns.
        /// </summary>
        private AskAboutLesson askAboutLessonForm;
        /// <summary>
        /// Flipped on each show-controls event while undocked: true raises the form, false sends it
        /// behind other windows.
        /// </summary>
        private bool ShowOrHide;
	private System.Windows.Forms.CheckBox ShowVid7;
	private System.Windows.Forms.CheckBox ShowVid8;
	private System.Windows.Forms.CheckBox ShowVid4;
	private System.Windows.Forms.CheckBox ShowVid6;
	private System.Windows.Forms.CheckBox ShowVid3;
	private System.Windows.Forms.CheckBox ShowVid2;
	private System.Windows.Forms.CheckBox ShowVid5;
	private System.Windows.Forms.CheckBox ResetSliders;
	private System.Windows.Forms.CheckBox SlowMotion;
	private System.Windows.Forms.CheckBox PlayPause;
	private System.Windows.Forms.RadioButton ZoomButton;
	private System.Windows.Forms.RadioButton AngleButton;
	private System.Windows.Forms.RadioButton ArrowButton;
	private System.Windows.Forms.RadioButton FreeButton;
	private System.Windows.Forms.RadioButton CircleButton;
	private System.Windows.Forms.RadioButton BoxButton;
	private System.Windows.Forms.RadioButton LineButton;
	private System.Windows.Forms.ToolTip toolTip1;
	private System.Windows.Forms.Button ColorButton;
	private System.Windows.Forms.Button ConfigButton;
	private System.Windows.Forms.Button Film2x4;
	private System.Windows.Forms.Button Film1x8;
	private System.Windows.Forms.Button Film1x4;
	private System.Windows.Forms.Button FilmStripNone;
	private System.Windows.Forms.Button ViewRecordings;
	private System.Windows.Forms.CheckBox AudioOnOff;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Button NextFolder;
	private System.Windows.Forms.Button PreviousFolder;
	private System.Windows.Forms.CheckBox AutoReverse;
	private System.Windows.Forms.TrackBar SpeedBar;
	public System.Windows.Forms.Panel Cam1Panel;
	private System.Windows.Forms.Button PlaybackCaptureBtn;
	private System.Windows.Forms.Button Instruct;
	private System.Windows.Forms.Timer lessonTimer;
	private System.Windows.Forms.Button PauseLesson;
	private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
	private System.Windows.Forms.CheckBox ShowTips;
    public System.Windows.Forms.Panel Cam2Panel;
	private System.Windows.Forms.TrackBar EndMoment;
	private System.Windows.Forms.TrackBar BeginMoment;
	private System.Windows.Forms.Button SetEndBtn;
	private System.Windows.Forms.Button SetBeginBtn;
	private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
	private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
	private System.Windows.Forms.Button ClearAll;
	private System.Windows.Forms.RadioButton TargetButton;
	private System.Windows.Forms.CheckBox PreviewLive;
    /// <summary>
    /// Its path text picks the lesson output folder name, and it supplies a second credits.jpg
    /// trailer.
    /// </summary>
    public string rebrandingFolder;
	private System.Windows.Forms.Button FileForward;
	private System.Windows.Forms.Button FileBack;
	private System.Windows.Forms.RadioButton TextButton;
	private System.Windows.Forms.RadioButton Step;
	private System.Windows.Forms.RadioButton SelectButton;
	private System.Windows.Forms.Button DeleteButton;
	private System.Windows.Forms.RadioButton PolyButton;
	private System.Windows.Forms.RadioButton CurveButton;
	private System.Windows.Forms.CheckBox AutoPlayCheckBox;
	private System.Windows.Forms.CheckBox AutoRecord;
	private System.Windows.Forms.RadioButton SineLeftButton;
	private System.Windows.Forms.CheckBox AutoStepCheckBox;
	private System.Windows.Forms.TrackBar AlphaLevelSlider;
	private System.Windows.Forms.RadioButton PortButton;
	private System.Windows.Forms.RadioButton SpotLightButton;
	private System.Windows.Forms.RadioButton SineRightButton;
	private System.Windows.Forms.RadioButton SineDownButton;
	private System.Windows.Forms.RadioButton SineUpButton;
	private System.Windows.Forms.RadioButton TrakButton;
	private System.Windows.Forms.Button PresetsButton;
	private System.Windows.Forms.RadioButton QuickAngleButton;
	private System.Windows.Forms.Label label6;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.CheckBox LockStepCB;
	private System.Windows.Forms.Button RPMButton;
	private System.Windows.Forms.Button SnapShot;
	private System.Windows.Forms.CheckBox UnDock;
	private System.Windows.Forms.Button ShowThumbs;
	private System.Windows.Forms.CheckBox PreviewDuringCapture;
	private System.Windows.Forms.Button StopWatchButton;
	private System.Windows.Forms.CheckBox EmbedDrawingsCB;
	private System.Windows.Forms.RadioButton ImageButton;
	private System.Windows.Forms.RadioButton CurveArrowButton;
	private System.Windows.Forms.RadioButton PolyArrowButton;
	private System.Windows.Forms.Button HideDrawingNow;
	private System.Windows.Forms.Button ShowDrawingNow;
	private System.Windows.Forms.Button ShowDrawingAlways;
	private System.Windows.Forms.CheckBox RevealAllDrawingsCB;
	private System.Windows.Forms.TrackBar VolumeBar;
	/// <summary>
	/// Lesson capture control: paused when a lesson pauses, stopped and given an empty capture
	/// filename when the lesson ends.
	/// </summary>
	private AxVIDEOCAPXLib.AxVideoCapX axVideoCapX3;
	/// <summary>
	/// Its single-frame session is closed and its capture filename cleared when a lesson ends.
	/// </summary>
	private AxVIDEOCAPXLib.AxVideoCapX axVideoCapX1;
    private RibbonButton ribbonShowDrawingNowBtn;
    private RibbonButton ribbonHideDrawingNowBtn;
    private RibbonButton ribbonShowDrawingsAlwaysBtn;
    private RibbonToggleButton RibbonRevealAllDrawingsBtn;
    private RibbonToggleButton ribbonPreviewLiveBtn;
    private RibbonButton ribbonConfigBtn;
    private RibbonToggleButton ribbonSelectBtn;
    private RibbonButton ribbonDeleteBtn;
    private RibbonButton ribbonClearAllBtn;
    private CheckBox ContinuousRecord;
    /// <summary>
    /// Player controls. The first one compresses lessons, and trimAllFiles walks all of them and
    /// reopens files by index counting down from 7.
    /// </summary>
    public MotionControl.PlayerControl[] Ucontrols;
    /// <summary>
    /// English display name of the UI language, such as "French"; ProcessTranslation matches it
    /// against CultureInfo.EnglishName and may replace it.
    /// </summary>
    public string language;
    private CheckBox FilterThumbs;
    private Button TrimAllFilesBtn;
    /// <summary>
    /// Path of the raw lesson video; its audio sits at the same path plus .wav. An empty string
    /// makes doPauseLesson return without doing anything.
    /// </summary>
    private string lessonFileName;
    private int lessonHeight;
    /// <summary>
    /// Preselects the size radio in the save dialog and chooses the .prx profile; set together with
    /// lessonHeight from the size the user picks.
    /// </summary>
    private int lessonWidth;
    private Label lessonLabel;
    /// <summary>
    /// Frame rate handed to reEncodeVideo when the lesson is saved as MOV or MP4.
    /// </summary>
    private int lessonFPS;
    /// <summary>
    /// trimAllFiles drives this slider to its extremes through trackBar1_Scroll to read every
    /// player's end and start positions.
    /// </summary>
    private TrackBar trackBar1;

        private void PauseLesson_Click(object sender, EventArgs e)
        {
            // Becomes true only when the user chose save and both raw files exist; false leads to
            // the branch that deletes the raw files instead of compressing them.
            bool lessonMade = false;
            string outputFilename = "";


            // Playback is stopped and capture paused before any dialog appears; doPauseLesson then
            // replaces this empty instruction text with the resume text.
            Instruct.Text = "";
            PlayPause.Checked = false;

            doPauseLesson();
            askAboutLessonForm.filename = Path.GetFileNameWithoutExtension(lessonFileName);
            // Preselects the dialog's size radio from the current width. A width of 852 and any
            // width not listed both select the smallest size.
            switch (lessonWidth)
            {
                case 852:
                    askAboutLessonForm.size862x480.Checked = true;
                    break;
                case 1024:
                    askAboutLessonForm.size1024x576.Checked = true;
                    break;
                case 1280:
                    askAboutLessonForm.size1280x720.Checked = true;
                    break;
                default:
                    askAboutLessonForm.size862x480.Checked = true;
                    break;
            }
  
            // Shows the dialog until it yields a usable answer. An invalid filename or a declined
            // overwrite shows it again; any non-save decision, or a save with an accepted name,
            // leaves the loop.
            while (true)
            {

                // The decision is reset to save before each showing, so a dialog closed without
                // changing it is handled as a save.
                askAboutLessonForm.decision = "save";
                askAboutLessonForm.ShowDialog();
                if (askAboutLessonForm.decision.ToLower().Equals("save"))
                {
                    string aContent = askAboutLessonForm.filename;
                    askAboutLessonForm.filename = Utilities.sanitizeFilename(aContent);
                    // Only a change in length is caught: the name is rejected and the dialog
                    // reopened when sanitizing removed characters from it.
                    if (aContent.Length != askAboutLessonForm.filename.Length)
                    {
                        MessageBox.Show("Filename contains invalid characters. Please correct.");
                        continue;
                    }
                    // Output subfolder name; a rebranding folder whose path contains the marker
                    // string gets a different folder name.
                    string whichFolder = "\\Video Commentaries";
                    if (rebrandingFolder.ToLower().Contains("drararo"))
                        whichFolder = "\\CoachedVideos";
                    outputFilename = rootFolder + whichFolder;
                    // A non-empty projectFolder replaces rootFolder as the base, and the resulting
                    // folder is created if it does not exist.
                    if (projectFolder != "")
                    {
                        outputFilename = projectFolder+whichFolder;
                        if (!Directory.Exists(projectFolder + whichFolder))
                            Directory.CreateDirectory(projectFolder + whichFolder);
                    }
                    if (!Directory.Exists(outputFilename))
                        Directory.CreateDirectory(outputFilename);
                    outputFilename = outputFilename + "\\" + askAboutLessonForm.filename;
                    // The extension follows the format radios; WMV is used when neither MOV nor
                    // MP4 is checked.
                    if (askAboutLessonForm.SaveMOV.Checked)
                        outputFilename += ".mov";
                    else if (askAboutLessonForm.SaveMP4.Checked)
                        outputFilename += ".mp4";
                    else
                        outputFilename += ".wmv";


                    // Yes deletes the existing file at once and accepts the name; No reopens the
                    // dialog so another name can be chosen.
                    if (File.Exists(outputFilename))
                    {
                        DialogResult dresult = MessageBox.Show(Path.GetFileName(outputFilename) + ":\n\n" + Translate.OverWriteExistingFile, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dresult == DialogResult.Yes)
                        {
                            File.Delete(outputFilename);
                            break;
                        }
                        continue;
                    }
                }
                break;
            }
            // Resume returns with capture still paused; doPauseLesson has already stopped the
            // lesson timer.
            if (askAboutLessonForm.decision.ToLower().Equals("resume"))
                return;
            if (askAboutLessonForm.decision.ToLower().Equals("save"))
                lessonMade = true;
            else
                lessonMade = false;

                // From here the lesson ends whether it is saved or discarded: the credits images
                // from the root folder and then the rebranding folder go to pasteTrailer before
                // both capture controls are released.
                lessonTimer.Enabled = false;
            pasteTrailer(rootFolder+"\\credits.jpg");
            pasteTrailer(rebrandingFolder+"\\credits.jpg");

            axVideoCapX3.StopCapture();
            axVideoCapX3.CapFilename = "";
            axVideoCapX1.SingleFrameClose();
            axVideoCapX1.CapFilename = "";
            int aWidth = 0;
            int aHeight = 0;
            // Both the raw video and its .wav must exist. If either is absent, an error is shown
            // and the run switches to the discard branch.
            if (lessonMade)
            {
                FileInfo aFile = new FileInfo(lessonFileName);
                if (!aFile.Exists)
                {
                    MessageBox.Show(Translate.MissingVideoFile, Translate.Error, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    lessonMade = false;
                }
                aFile = new FileInfo(lessonFileName + ".wav");
                if (!aFile.Exists)
                {
                    MessageBox.Show(Translate.MissingAudioFile, Translate.Error, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    lessonMade = false;
                }

            }

            if (lessonMade)
            {
                // Width and height come from the dialog's size choice; if no size radio is
                // checked, the previous lessonWidth and lessonHeight stay.
                if (askAboutLessonForm.size862x480.Checked)
                {
                    lessonWidth = 862;
                    lessonHeight = 480;
                }
                else if (askAboutLessonForm.size1024x576.Checked)
                {
                    lessonWidth = 1024;
                    lessonHeight = 576;
                }
                else if (askAboutLessonForm.size1280x720.Checked)
                {
                    lessonWidth = 1280;
                    lessonHeight = 720;
                }
                // The app is disabled and messages are pumped so the disabled state is drawn
                // before the long compression starts.
                setAppEnabled(false);
                Application.DoEvents();

                // Reset before compression begins, so a true value left over from an earlier
                // lesson cannot end the wait below early.
                lessonFinalized = false;
                // The profile path is the executable's folder plus AVCommentary and a size suffix,
                // such as AVCommentary1024x576.prx. A width of 862 from the smallest size matches
                // no case and falls to the default, which gives the same 852x480 profile.
                string profile = Path.GetDirectoryName(Application.ExecutablePath) + "\\AVCommentary";
                switch (lessonWidth)
                {
                    case 1024:
                        profile += "1024x576.prx";
                        break;
                    case 852:
                        profile += "852x480.prx";
                        break;
                    case 1280:
                        profile += "1280x720.prx";
                        break;
                    default:
                        profile += "852x480.prx";
                        break;

                }
                // The profile is handed to the first player only when the file exists; otherwise
                // that player keeps the profile it already had.
                if (File.Exists(profile))
                    Ucontrols[0].lessonProfile = profile;
                toolStripProgressBar1.Value = 0;
                toolStripProgressBar1.Visible = true;
                // Compression always writes .wmv whatever format was chosen; for MOV or MP4 a
                // temporary .tmp.wmv, so a .wmv of the same name stays, re-encoded to the chosen name.
                string chosenFilename = outputFilename;
                // For a chosen Lessons\Swing.mp4 this gives Lessons\Swing.tmp.wmv; for
                // Lessons\Swing.wmv the name stays unchanged.
                outputFilename = Path.GetDirectoryName(outputFilename) + "\\" + Path.GetFileNameWithoutExtension(outputFilename) + (outputFilename.EndsWith(".wmv") ? ".wmv" : ".tmp.wmv");
                Ucontrols[0].CompressLesson(lessonFileName, outputFilename);
                UpdateStatus(Translate.finalizing);
                // Blocks here while pumping messages until lessonFinalized becomes true; the form
                // stays disabled the whole time.
                while (!lessonFinalized)
                    Application.DoEvents();

                // The raw capture files are removed once compression is done, before any
                // re-encoding.
                File.Delete(lessonFileName);
                File.Delete(lessonFileName + ".wav");

                // For MOV or MP4, any earlier file with the chosen name is deleted, the temporary
                // .wmv is re-encoded into that name, and the temporary file is then deleted. The
                // two branches differ only in which format radio was checked.
                if (File.Exists(outputFilename) && askAboutLessonForm.SaveMOV.Checked)
                {
                    string tempFile = outputFilename;
                    outputFilename = chosenFilename;
                    File.Delete(outputFilename);
                    reEncodeVideo(tempFile, outputFilename, 0, 1000000000, "", true, lessonFPS);
                    File.Delete(tempFile);

                }
                else if (File.Exists(outputFilename) && askAboutLessonForm.SaveMP4.Checked)
                {
                    string tempFile = outputFilename;
                    outputFilename = chosenFilename;
                    File.Delete(outputFilename);
                    reEncodeVideo(tempFile, outputFilename, 0, 1000000000, "", true, lessonFPS);
                    File.Delete(tempFile);
                }

                // The user is offered to open the result only when the final file exists.
                // Process.Start opens it through the shell's file association, and any failure to
                // launch is ignored.
                if (File.Exists(outputFilename))
                {
                    if (MessageBox.Show(Translate.your_new_a_v + "\n\n" + outputFilename + ".\n\n" + Translate.view_it_now, Translate.open_a_v_commentary, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            Process.Start(outputFilename);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            else
            {
                // Discard branch: both raw files are deleted. File.Delete does not throw for a
                // path that does not exist, so an absent raw file passes quietly; any other
                // exception is shown with its stack trace.
                try
                {
                    File.Delete(lessonFileName);
                    File.Delete(lessonFileName + ".wav");
                }
                catch (Exception exx)
                {
                    MessageBox.Show(exx.Message + "\n\n" + exx.StackTrace, "Exception!");
                }
            }

            // Restores the non-lesson screen layout; aWidth and aHeight go in by reference as zero
            // and are not read afterwards.
            configureScreenForLessons(false, ref aWidth, ref aHeight);

        }

        /// <summary>
        /// Pauses the lesson capture, stops the lesson timer and turns the label, button and
        /// instruction text into a resume prompt. It does nothing while lessonFileName is empty.
        /// </summary>
        void doPauseLesson()
        {
            if (lessonFileName == "")
                return;
            lessonLabel.ForeColor = Color.Black;
            lessonLabel.Text = Translate.press_to_resume_a_v;
            PauseLesson.BackColor = Color.LightGreen;
            axVideoCapX3.PauseCapture();
            Instruct.Text = Translate.Resume;
            lessonTimer.Enabled = false;
        }

        /// <summary>
        /// Chooses the UI culture, updates language to match it, then sets every caption and
        /// tooltip from Translate.
        /// </summary>
        private void ProcessTranslation()
        {
            // English is set first so the UI culture has a value even if none of the later steps
            // picks another one.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            string culture = "en";
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            int aSpot = -1;
            // Compares the language field with every culture's English name, ignoring case; for
            // example, "german" matches the culture named de.
            for (int i = 0; i < cultures.Count(); i++)
            {
                if (cultures[i].EnglishName.ToLower().Equals(language.ToLower()))
                {
                    aSpot = i;
                    break;
                }
            }

            if (aSpot != -1)
            {
                culture = cultures[aSpot].Name;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            }


            else
            {
                // With no match, the .resources files in the executable's folder decide. Exactly
                // one file named translate.resources means English. A single file named like
                // translate.fr.resources gives language translate.fr and culture fr, because
                // GetExtension yields .fr and splitting on dots leaves fr. No files, or several,
                // open the ChooseLanguage dialog.
                string exeFolder = Path.GetDirectoryName(Application.ExecutablePath);
                DirectoryInfo dir = new DirectoryInfo(exeFolder);
                FileInfo[] files = dir.GetFiles("*.resources");
                if (files.Count() == 1)
                {
                    if (files[0].Name.ToLower().Equals("translate.resources"))
                    {
                        language = "english";
                        culture = "en";

                    }
                    else
                    {
                        language = Path.GetFileNameWithoutExtension(files[0].Name);
                        culture = Path.GetExtension(language).Split('.')[1];
                    }
                }
                else
                {
                    ChooseLanguage dialog = new ChooseLanguage();
                    dialog.ShowDialog();
                    culture = dialog.Language;
                }

                // Maps the chosen culture name back to its English name, so fr turns language into
                // French; a name found in no culture leaves language as it was set above.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                aSpot = -1;
                for (int i = 0; i < cultures.Count(); i++)
                {
                    if (cultures[i].Name.ToLower().Equals(culture.ToLower()))
                    {
                        aSpot = i;
                        break;
                    }
                }
                if (aSpot != -1)
                {
                    language = cultures[aSpot].EnglishName;
                }
            }

            // Any non-English language switches six buttons to an 8.25-point font of the same
            // family.
            if (language.ToLower() != "english")
            {
                Font fontToUse = new Font(ColorButton.Font.FontFamily, 8.25f);
                ColorButton.Font = Step.Font = SelectButton.Font = DeleteButton.Font = ClearAll.Font = PresetsButton.Font = fontToUse;
            }
            // Every Translate string below is read after the UI culture was set above; the window
            // title is fixed text.
            this.Text = "Video Analyzer";
            ColorButton.Text = Translate.color;
            ClearAll.Text = Translate.clear_all;
            Step.Text = Translate.none;
            PresetsButton.Text = Translate.Presets;
            ShowTips.Text = Translate.show_tips;
            AudioOnOff.Text = Translate.sound;
            toolTip1.SetToolTip(VolumeBar, Translate.sound);
            AutoReverse.Text = Translate.auto_cycle;
            AutoPlayCheckBox.Text = Translate.AutoPlay;
            AutoRecord.Text = Translate.AutoRecord;
            EmbedDrawingsCB.Text = Translate.EmbedDrawings;
            toolTip1.SetToolTip(EmbedDrawingsCB, Translate.EmbedDrawingsTip);
            label1.Text = Translate.microplayer_options;
            label6.Text = Translate.live_video_feed;
            label4.Text = Translate.teach;
            ShowThumbs.Text = Translate.thumbs;
            UnDock.Text = Translate.undock;
            SnapShot.Text = Translate.snap;
            PreviewLive.Text = Translate.preview;
            ConfigButton.Text = Translate.config;
            PlaybackCaptureBtn.Text = Translate.record;
            PlaybackCaptureBtn.Tag = Translate.record;
            PreviewDuringCapture.Text = Translate.record + " " +Translate.preview;
            PreviewDuringCapture.Tag = Translate.record + " " +Translate.preview;
            TrimAllFilesBtn.Text = Translate.TrimAllFiles;
            toolTip1.SetToolTip(TrimAllFilesBtn, Translate.TrimAllFiles_Tip);
            this.ContinuousRecord.Text = Translate.ContinuousRecord;
            this.toolTip1.SetToolTip(this.ContinuousRecord, Translate.ContinuousRecord);
            toolTip1.SetToolTip(PreviewDuringCapture, Translate.display_full_size);
            Instruct.Text = Translate.instruct;
            toolStripStatusLabel1.Text = Translate.StatusLabel;
            toolStripStatusLabel2.Text = Translate.TimingLabel;
            SlowMotion.Text = Translate.SlowMotionBtn;
            FilterThumbs.Text = Translate.FilterThumbs;
            toolTip1.SetToolTip(FilterThumbs, Translate.Filter_Thumbs_Tip);
            LineButton.Text = Translate.line;
            toolTip1.SetToolTip(LineButton, Translate.line);
            BoxButton.Text = Translate.box;
            toolTip1.SetToolTip(BoxButton, Translate.box);
            ImageButton.Text = Translate.Image;
            toolTip1.SetToolTip(ImageButton, Translate.ImageToolTip);
            CircleButton.Text = Translate.circle;
            toolTip1.SetToolTip(CircleButton, Translate.circle);
            FreeButton.Text = Translate.free;
            toolTip1.SetToolTip(FreeButton, Translate.free);
            AngleButton.Text = Translate.angle;
            toolTip1.SetToolTip(AngleButton, Translate.angle);
            QuickAngleButton.Text = Translate.angle;
            toolTip1.SetToolTip(QuickAngleButton, Translate.angle);
            ZoomButton.Text = Translate.zoom;
            toolTip1.SetToolTip(ZoomButton, Translate.zoom);
            StopWatchButton.Text = Translate.stopwatch;
            toolTip1.SetToolTip(StopWatchButton, Translate.stopwatch);
            TargetButton.Text = Translate.target;
            toolTip1.SetToolTip(TargetButton, Translate.target);
            TextButton.Text = Translate.Text;
            toolTip1.SetToolTip(TextButton, Translate.Text);
            PolyButton.Text = Translate.Poly;
            toolTip1.SetToolTip(PolyButton, Translate.Poly);
            PolyArrowButton.Text = Translate.PolyArrow;
            toolTip1.SetToolTip(PolyArrowButton, Translate.PolyArrow);
            CurveArrowButton.Text = Translate.CurveArrow;
            toolTip1.SetToolTip(CurveArrowButton, Translate.CurveArrow);
            CurveButton.Text = Translate.Curve;
            toolTip1.SetToolTip(CurveButton, Translate.Curve);
            TrakButton.Text = Translate.Trak;
            toolTip1.SetToolTip(TrakButton, Translate.Trak);
            SpotLightButton.Text = Translate.Spotlight;
            toolTip1.SetToolTip(SpotLightButton, Translate.Spotlight);
            PortButton.Text = Translate.Porthole;
            toolTip1.SetToolTip(PortButton, Translate.Porthole);
            toolTip1.SetToolTip(ArrowButton, Translate.arrow);
            SineRightButton.Text = Translate.SineRight;
            SineLeftButton.Text = Translate.SineLeft;
            SineDownButton.Text = Translate.SineDown;
            SineUpButton.Text = Translate.SineUp;
            SelectButton.Text = Translate.Select;
            DeleteButton.Text = Translate.DeleteButton;
            AutoStepCheckBox.Text = Translate.AutoStep;
            RPMButton.Text = Translate.RPM;
            LockStepCB.Text = Translate.LockStep;
            ViewRecordings.Text = Translate.VideoManager;
            ShowDrawingAlways.Text = Translate.On;
            toolTip1.SetToolTip(ShowDrawingAlways, Translate.ShowDrawingAlways);
            ShowDrawingNow.Text = Translate.In;
            toolTip1.SetToolTip(ShowDrawingNow, Translate.ShowDrawingNow);
            HideDrawingNow.Text = Translate.Out;
            toolTip1.SetToolTip(HideDrawingNow, Translate.HideDrawingNow);
            RevealAllDrawingsCB.Text = Translate.reveal_all_drawings;
            toolTip1.SetToolTip(RevealAllDrawingsCB, Translate.reveal_all_drawings);
            toolTip1.SetToolTip(LockStepCB, Translate.LockStepTip);
            toolTip1.SetToolTip(AutoRecord, Translate.AutoRecordTip);
            toolTip1.SetToolTip(AutoPlayCheckBox, Translate.AutoPlayTip);
            toolTip1.SetToolTip(ResetSliders, Translate.ResizeAllMicroplayers);
            toolTip1.SetToolTip(ColorButton, Translate.SetDrawingColor);
            toolTip1.SetToolTip(Step, Translate.glide_tip);
            toolTip1.SetToolTip(SelectButton, Translate.select_tip);
            toolTip1.SetToolTip(DeleteButton, Translate.delete_tip);
            toolTip1.SetToolTip(ClearAll, Translate.clear_all_tip);
            toolTip1.SetToolTip(PresetsButton, Translate.presets_tip);
            toolTip1.SetToolTip(ShowTips, Translate.ShowToolTips);
            toolTip1.SetToolTip(AudioOnOff, Translate.PlayAudio);
            toolTip1.SetToolTip(AutoReverse, Translate.AutoReverseTip);
            toolTip1.SetToolTip(FilmStripNone, Translate.CloseMicroplayers);
            toolTip1.SetToolTip(Film1x4, Translate.Film1X4);
            toolTip1.SetToolTip(Film1x8, Translate.Film1X8);
            toolTip1.SetToolTip(Film2x4, Translate.Film2X4);
            toolTip1.SetToolTip(ShowThumbs, Translate.ShowThumbsTip);
            toolTip1.SetToolTip(UnDock, Translate.UndockTip);
            toolTip1.SetToolTip(SnapShot, Translate.SnapshotTip);
            toolTip1.SetToolTip(PlayPause, Translate.PlayPauseTip);
            toolTip1.SetToolTip(SetBeginBtn, Translate.BeginMomentTip);
            toolTip1.SetToolTip(BeginMoment, Translate.BeginMomentTip);
            toolTip1.SetToolTip(EndMoment, Translate.EndMomentTip);
            toolTip1.SetToolTip(SetEndBtn, Translate.EndMomentTip);
            toolTip1.SetToolTip(SpeedBar, Translate.SpeedBarTip);
            toolTip1.SetToolTip(Cam1Panel, Translate.Cam1Tip);
            toolTip1.SetToolTip(Cam2Panel, Translate.Cam1Tip);
            toolTip1.SetToolTip(ConfigButton, Translate.ToolTipConfig);
            toolTip1.SetToolTip(PlaybackCaptureBtn, Translate.RecordButtonTip);
            toolTip1.SetToolTip(Instruct, Translate.InstructTip);
            toolTip1.SetToolTip(PauseLesson, Translate.stop_a_v_recording);
            toolTip1.SetToolTip(PreviousFolder, Translate.PreviousFolderTip);
            toolTip1.SetToolTip(NextFolder, Translate.NextFolderTip);
            toolTip1.SetToolTip(ViewRecordings, Translate.ViewRecordingsTip);
            toolTip1.SetToolTip(FileBack, Translate.BackOneFile);
            toolTip1.SetToolTip(FileForward, Translate.ForwardOneFile);
            toolTip1.SetToolTip(AutoStepCheckBox, Translate.AutoStepTip);
            toolTip1.SetToolTip(RPMButton, Translate.RpmTip);
            toolTip1.SetToolTip(AlphaLevelSlider, Translate.AlphaSliderTip);
            // Each microplayer toggle shares one tooltip text with its player number appended.
            toolTip1.SetToolTip(this.ShowVid2, Translate.OpenCloseMicroplayer + " #2.");
            toolTip1.SetToolTip(this.ShowVid3, Translate.OpenCloseMicroplayer + " #3.");
            toolTip1.SetToolTip(this.ShowVid4, Translate.OpenCloseMicroplayer + " #4.");
            toolTip1.SetToolTip(this.ShowVid5, Translate.OpenCloseMicroplayer + " #5.");
            toolTip1.SetToolTip(this.ShowVid6, Translate.OpenCloseMicroplayer + " #6.");
            toolTip1.SetToolTip(this.ShowVid7, Translate.OpenCloseMicroplayer + " #7.");
            toolTip1.SetToolTip(this.ShowVid8, Translate.OpenCloseMicroplayer + " #8.");
            // The ribbon buttons take the same texts as their classic counterparts, apart from the
            // delete button, which uses a different Translate entry.
            ribbonShowDrawingNowBtn.Text = Translate.In;
            ribbonShowDrawingsAlwaysBtn.Text = Translate.On;
            ribbonHideDrawingNowBtn.Text = Translate.Out;
            RibbonRevealAllDrawingsBtn.Text  = Translate.reveal_all_drawings;
            ribbonConfigBtn.Text =Translate.config;
            ribbonPreviewLiveBtn.Text = Translate.preview;
            ribbonSelectBtn.Text = Translate.Select;
            ribbonDeleteBtn.Text = Translate.delete;
            ribbonClearAllBtn.Text = Translate.clear_all;

        }

        /// <summary>
        /// Passes a player's close request on to closeFile, using the file name carried in the
        /// event.
        /// </summary>
        private void PlayBack_FileCloseRequestedEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            closeFile(e.filename);
        }

        /// <summary>
        /// Strobe requires an Elite license; any other level gets a message and nothing else. The
        /// sender is cast to PlayerControl, so a sender of another type throws
        /// InvalidCastException.
        /// </summary>
        void PlayBack_StrobeEvent(object sender)
        {
            if (getLicenseLevel() != LicenseType.Elite)
            {
                MessageBox.Show(Translate.FeatureNotIncluded);
                return;
            }
            PlayerControl sp = (PlayerControl)sender;

            processStrobe(sp);


        }

        /// <summary>
        /// Acts only while undocked, alternating on each call: the first call raises the form, the
        /// next raises it and then sends it behind other windows.
        /// </summary>
        private void PlayBack_ShowControlsEventEvent(object sender)
        {
            if (!UnDock.Checked)
                return;
            ShowOrHide = !ShowOrHide;
            if (ShowOrHide)
                BringToFront();
            else
            {
                BringToFront();
                this.SendToBack();
            }
        }

        /// <summary>
        /// Permanently cuts every open player's file. It returns early when the first player has no
        /// file, when BeginMoment and EndMoment still cover their full ranges, or when the user
        /// cancels the warning.
        /// </summary>
        void trimAllFiles()
        {
            if (Ucontrols[0].currentVideoFile == "")
                return;
            if (BeginMoment.Value == BeginMoment.Minimum && EndMoment.Value == EndMoment.Maximum)
                return;
            if (MessageBox.Show(Translate.permanently_trim_files, Translate.are_you_sure, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                return;

            // Playback stops and messages are pumped so the players are still when their positions
            // are read.
            PlayPause.Checked = false;
            Application.DoEvents();
            List<PlayerControl.PlayControlFileInfoClass> filesToCopy = new List<PlayerControl.PlayControlFileInfoClass>();

            // Setting trackBar1 to its maximum and calling its scroll handler directly lets each
            // player's currentPos, divided by 1000, be read as an end moment; players without a
            // file keep their own endMoment.
            trackBar1.Value = trackBar1.Maximum;
            trackBar1_Scroll(null, null);
            foreach (MotionControl.PlayerControl u in Ucontrols)
            {
                PlayerControl.PlayControlFileInfoClass movie = u.getFileInfo();
                if (movie.filename != "")
                    movie.endMoment = u.currentPos / 1000;
                filesToCopy.Add(movie);
            }
            // Start moments are read at the slider's minimum and written by list index, so
            // filesToCopy[i] pairs with Ucontrols[i], including players without a file.
            trackBar1.Value = trackBar1.Minimum;
            trackBar1_Scroll(null, null);
            {
                int spot = 0;
                foreach (MotionControl.PlayerControl u in Ucontrols)
                {
                    filesToCopy[spot].startMoment = u.currentPos / 1000;
                    spot++;
                }

                // All players are closed before any trimFile call rewrites their files.
                foreach (MotionControl.PlayerControl u in Ucontrols)
                {
                    u.Close();

                }
                // After the reversal the list runs from the last player to the first, so spot
                // counts down from 7 to track the original index; this pairing holds when
                // Ucontrols has eight entries. In the trimming loop spot is only decremented.
                filesToCopy.Reverse();

                spot = 7;
                foreach (PlayerControl.PlayControlFileInfoClass pc in filesToCopy)
                {
                    if (pc.filename != "")
                    {
                        trimFile(pc, pc.filename);

                    }
                    spot--;
                }
                spot = 7;
                // Each trimmed file reopens in the slot it came from and is skipped when its name
                // is empty or the file no longer exists. For example, the file from Ucontrols[0]
                // is last in the list and opens when spot reaches 0.
                foreach (PlayerControl.PlayControlFileInfoClass pc in filesToCopy)
                {
                    if (pc.filename != "" && File.Exists(pc.filename))
                    {

                        Ucontrols[spot].OpenFile(pc.filename);

                    }
                    spot--;
                }
            }
        }

        /// <summary>
        /// Ignores senders that are not player controls, then passes the file info to
        /// handleFileExports with the option to show the export dialog.
        /// </summary>
        private void PlayBack_FileTrimEvent(object sender, PlayerControl.PlayControlFileInfoClass e)
        {
            if (!(sender is MotionControl.PlayerControl))
                return;
            handleFileExports(sender, e, exportOption.showDialog);

        }

        #endregion Methods 
    }
}
