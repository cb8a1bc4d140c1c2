/*
 * Drives the recording and lesson features of PlayBack through its own buttons, check boxes and
 * reflected fields, while User answers the modal dialogs in order: the two startup answers first,
 * then each test's own. Takes are counted from the Captured Videos folder, sorted by name, so a
 * clip a test adds there counts as one of them. Lesson tests pair User, which answers only the
 * first showing of the lesson dialog, with AtLessonDialog, which names every showing and answers
 * the later ones. The message boxes that follow take User's remaining answers in turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MotionViewII;
using Xunit;

public class RecordingAndLessonTests : ProgramTest
{
    // the user picks the stand-in camera for camera 1 in the capture window
    static void Connect(PlayBack pb) { F<ComboBox[]>(pb.CaptureVideo, "cameraChoice")[0].SelectedIndex = 1; }

    /// <summary>
    /// Waits by pumping messages rather than sleeping, so the program's timers and events keep
    /// running during the wait.
    /// </summary>
    static void Wait(int ms) { DateTime end = DateTime.Now.AddMilliseconds(ms); Pump(() => DateTime.Now > end); }

    static Button Btn(PlayBack pb, string name) { return F<Button>(pb, name); }

    static CheckBox Box(PlayBack pb, string name) { return F<CheckBox>(pb, name); }

    string[] Takes() { return Directory.GetFiles(Path.Combine(root, "Captured Videos")).OrderBy(f => f).ToArray(); }

    string Lessons { get { return Path.Combine(root, "Video Commentaries"); } }

    // the user at the lesson dialog types the next name each time it opens; User answers a form
    // only once, so the later showings are answered here with the next words
    static Queue<string> AtLessonDialog(PlayBack pb, string[] names, params string[][] later)
    {
        Queue<string> n = new Queue<string>(names);
        Queue<string[]> w = new Queue<string[]>(later);
        AskAboutLesson d = F<AskAboutLesson>(pb, "askAboutLessonForm");
        bool first = true;
        // VisibleChanged fires on hiding as well as on showing, so only a showing uses up a name
        // or an answer.
        d.VisibleChanged += delegate
        {
            if (!d.Visible)
                return;
            // Every showing, the first included, takes the next name; once the queue is empty, the
            // dialog keeps whatever name it already holds.
            if (n.Count > 0)
                d.filename = n.Dequeue();
            if (!first && w.Count > 0)
            {
                string[] words = w.Dequeue();
                foreach (RadioButton r in words.Select(x => d.Controls.Find(x, true)[0]).OfType<RadioButton>())
                    r.Checked = true;
                // The click is posted with BeginInvoke, so it runs from the message loop after
                // this handler returns, not in the middle of the dialog being shown.
                d.BeginInvoke(new MethodInvoker(delegate { ((Button)d.Controls.Find(words.Last(), true)[0]).PerformClick(); }));
            }
            first = false;
        };
        // Returned so a test can check that every name was used.
        return n;
    }

    [Fact]
    public void AFourSecondTakeIsFiledAsCam1OpensInPlayer1AndTheThumbnailsAndRecordAgainStopsEarly()
    {
        // The third answer clicks Done in the capture window that ConfigButton opens, after the
        // handler below has picked the camera.
        using (User user = new User(trial, elite, User.Says("Done")))
        {
            PlayBack pb = Start(user);
            Button record = Btn(pb, "PlaybackCaptureBtn");
            pb.CaptureVideo.VisibleChanged += delegate { if (pb.CaptureVideo.Visible) Connect(pb); };
            Btn(pb, "ConfigButton").PerformClick();
            Assert.True(pb.CaptureVideo.Cam[0].axMotionCapture1.MCAP_QueryConnected());
            // Index 1 limits the take to 120 frames, four seconds at 30 frames a second; index 0
            // means no limit, as the next test checks.
            F<ComboBox>(pb, "CaptureTime").SelectedIndex = 1;
            record.PerformClick();
            Assert.True(pb.CaptureVideo.IsRecording);
            Assert.Equal(Color.Red, record.BackColor);
            Assert.Equal(Translator.Translate.translate("recording"), record.Text);
            // The time limit alone ends this take; Pump gives up after ten seconds.
            Pump(() => !pb.CaptureVideo.IsRecording);
            string take = Takes().Single();
            Assert.EndsWith("_cam1.avi", take);
            Assert.Equal(120, StandIns.AviHeader.Read(take).frames);
            // The path the program keeps may use backslashes, so they are turned into slashes
            // before comparing.
            Assert.Equal(take, pb.Ucontrols[0].currentVideoFile.Replace('\\', '/'));
            Assert.Contains(F<ListView>(F<object>(pb, "thumbMaker"), "list").Items.Cast<ListViewItem>(), i => i.Text == Path.GetFileName(take));
            Assert.Equal(Color.LightGreen, record.BackColor);

            // a take that ends while the window is hidden still gives back monitoring and AutoPlay
            record.PerformClick();
            // The window is hidden in the middle of the take, so recording ends while it is not
            // visible.
            pb.Visible = false;
            Pump(() => !pb.CaptureVideo.IsRecording);
            pb.Visible = true;
            Assert.True(F<CheckBox>(pb, "AutoPlayCheckBox").Checked);
            Assert.False(F<bool>(pb, "thumbRefreshInProgress"));
            Assert.True(F<FileSystemWatcher>(pb, "fileSystemWatcher1").EnableRaisingEvents);

            record.PerformClick();
            // The take is stopped by hand after about one second, which is near 30 frames; the
            // range 25 to 90 allows for timing while staying under the 120 frames of the limit.
            Wait(1000);
            record.PerformClick();
            Assert.False(pb.CaptureVideo.IsRecording);
            // Index 2 of the name-sorted list is taken as this third take.
            int frames = StandIns.AviHeader.Read(Takes()[2]).frames;
            Assert.InRange(frames, 25, 90);
            Assert.Equal(Takes()[2], pb.Ucontrols[0].currentVideoFile.Replace('\\', '/'));
        }
    }

    [Fact]
    public void EachTimeLimitEntryGivesItsSecondsAndWithNoCameraRecordAsksForOne()
    {
        // The third answer presses OK on the message box that recording without a camera brings
        // up.
        using (User user = new User(trial, elite, User.Says("OK")))
        {
            PlayBack pb = Start(user);
            ComboBox limit = F<ComboBox>(pb, "CaptureTime");
            // Index 0 counts as zero seconds. Every other entry starts with a count and a unit, so
            // "2 minutes" gives 120 and "10 seconds" gives 10.
            Assert.Equal(50, limit.Items.Count);
            for (int i = 0; i < limit.Items.Count; i++)
            {
                limit.SelectedIndex = i;
                Match m = Regex.Match(limit.Text, @"^(\d+) (\w+)");
                int secs = i == 0 ? 0 : int.Parse(m.Groups[1].Value) * (m.Groups[2].Value == Translate.minutes ? 60 : 1);
                Assert.Equal(secs, F<int>(pb, "captureTimeLimit"));
            }
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            Assert.Contains(user.Seen, s => s.StartsWith("No Camera"));
            Assert.False(pb.CaptureVideo.IsRecording);
            Assert.Equal(Color.LightGreen, Btn(pb, "PlaybackCaptureBtn").BackColor);
        }
    }

    [Fact]
    public void ContinuousRecordStartsTheNextTakeAfterThePause()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Connect(pb);
            Box(pb, "ContinuousRecord").Checked = true;
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            // The first click starts recording and the second, 300 ms later, ends the take. With
            // ContinuousRecord on, a new take then starts by itself, so one file exists and
            // recording is still on.
            Wait(300);
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            Assert.Single(Takes());
            Assert.True(pb.CaptureVideo.IsRecording);
            Box(pb, "ContinuousRecord").Checked = false;
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            // With the option off, the third click ends recording for good, leaving two files.
            Assert.Equal(2, Takes().Length);
        }
    }

    [Fact]
    public void AutoRecordStartsRecordingWhenSlowMotionReachesTheEnd()
    {
        using (User user = new User(trial, elite))
        {
            // The 8-frame clip sits in the takes folder and reaches its end quickly; it is one of
            // the two files counted at the end.
            PlayBack pb = Start(user, Clip("swing_cam1.avi", 8));
            Connect(pb);
            // Playback is paused first, so the three options are set before it starts again.
            Box(pb, "PlayPause").Checked = false;
            Box(pb, "AutoRecord").Checked = Box(pb, "LockStepCB").Checked = Box(pb, "SlowMotion").Checked = true;
            Box(pb, "PlayPause").Checked = true;
            Pump(() => pb.CaptureVideo.IsRecording);
            Assert.True(pb.CaptureVideo.IsRecording);
            // Reaching the end starts recording and leaves playback paused.
            Assert.False(Box(pb, "PlayPause").Checked);
            Box(pb, "AutoRecord").Checked = false;
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            Assert.Equal(2, Takes().Length);
        }
    }

    [Fact]
    public void TheArmedAudioTriggerStartsRecordingWhenTheLevelPassesTheThreshold()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Connect(pb);
            F<ToolStripMenuItem>(pb.Ucontrols[0], "FileToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == Translate.AudioTrigger).PerformClick();
            Assert.True(F<AudioTriggerForm>(pb, "audioTrigger").Visible);
            AudioTrigger.AudioTrigger trigger = F<AudioTriggerForm>(pb, "audioTrigger").audioTrigger1;
            try
            {
                // Level 80 with the trigger not armed must not start a take.
                Microphone.Microphone.Level = 80;
                Wait(300);
                Assert.False(pb.CaptureVideo.IsRecording);
                // One below the threshold while armed must not start a take either; reaching the
                // threshold exactly does.
                Microphone.Microphone.Level = trigger.Threshold.Value - 1;
                trigger.Armed.Checked = true;
                Wait(300);
                Assert.False(pb.CaptureVideo.IsRecording);
                Microphone.Microphone.Level = trigger.Threshold.Value;
                Pump(() => pb.CaptureVideo.IsRecording);
                Assert.True(pb.CaptureVideo.IsRecording);
            }
            finally
            {
                // Microphone.Level is static, so both it and the armed box are reset even when an
                // assertion fails.
                Microphone.Microphone.Level = 0;
                trigger.Armed.Checked = false;
            }
            Btn(pb, "PlaybackCaptureBtn").PerformClick();
            Assert.Single(Takes());
        }
    }

    [Fact]
    public void ALessonPausedResumedAndSavedAsMyLessonInMp4IsOfferedToOpen()
    {
        // After the startup answers, User clicks Resume on the first showing of the lesson dialog,
        // then No on the box offering to open the saved lesson.
        using (User user = new User(trial, elite, User.Says("Resume"), User.Says("No")))
        {
            PlayBack pb = Start(user);
            Directory.CreateDirectory(Lessons);
            // An existing .wmv with the same name must stay untouched when the .mp4 is saved.
            File.WriteAllText(Path.Combine(Lessons, "my lesson.wmv"), "kept");
            AtLessonDialog(pb, new[] { "lesson", "my lesson" }, new[] { "SaveMP4", "SaveButton" });
            using (Bitmap credits = new Bitmap(16, 9))
                credits.Save(Path.Combine(root, "credits.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            Btn(pb, "Instruct").PerformClick();
            Assert.Equal(Translator.Translate.translate("lesson_recording"), F<Label>(pb, "lessonLabel").Text);
            string temp = F<string>(pb, "lessonFileName");
            Wait(400);
            // First pause: the dialog shows with the name lesson and Resume is clicked. This
            // leaves the lesson paused under the same temporary file, with Instruct reading
            // Resume.
            Btn(pb, "PauseLesson").PerformClick();
            Assert.Equal(temp, F<string>(pb, "lessonFileName"));
            Assert.Equal(Translate.Resume, Btn(pb, "Instruct").Text);
            Assert.Equal(Translate.press_to_resume_a_v, F<Label>(pb, "lessonLabel").Text);
            Btn(pb, "Instruct").PerformClick();
            Assert.True(F<Timer>(pb, "lessonTimer").Enabled);
            Wait(400);
            // Second pause: the dialog shows with my lesson and is answered with SaveMP4 and
            // SaveButton.
            Btn(pb, "PauseLesson").PerformClick();

            Assert.Equal(new[] { "my lesson.mp4", "my lesson.wmv" }, Directory.GetFiles(Lessons).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(Lessons, "my lesson.wmv")));
            var lesson = StandIns.AviHeader.Read(Path.Combine(Lessons, "my lesson.mp4"));
            Assert.Equal(852, lesson.width);
            Assert.InRange(lesson.frames, 34, 42); // with 3 s of credits
            Assert.StartsWith(Translate.open_a_v_commentary, user.Seen.Last());
            // Saving clears the temporary name and puts Instruct back to its first text.
            Assert.Equal("", F<string>(pb, "lessonFileName"));
            Assert.Equal(Translate.instruct, Btn(pb, "Instruct").Text);
        }
    }

    [Fact]
    public void AnInvalidNameAndAnExistingNameShowTheDialogAgainAndDiscardDeletesTheTemporaryFiles()
    {
        // Seen holds, in order: the two startup dialogs, the lesson dialog where Save is clicked,
        // a message box closed with OK, and a box with Yes that is answered No. That gives the
        // count of 5.
        using (User user = new User(trial, elite, User.Says("Save"), User.Says("OK"), User.Says("No")))
        {
            PlayBack pb = Start(user);
            Directory.CreateDirectory(Lessons);
            File.WriteAllText(Path.Combine(Lessons, "taken.mp4"), "kept");
            // Three showings: bad|name is saved and refused; taken is saved as MP4 and hits the
            // existing file; taken again is discarded, which empties the queue.
            Queue<string> names = AtLessonDialog(pb, new[] { "bad|name", "taken", "taken" }, new[] { "SaveMP4", "SaveButton" }, new[] { "DiscardButton" });
            Btn(pb, "Instruct").PerformClick();
            Wait(200);
            Btn(pb, "PauseLesson").PerformClick();
            Assert.Empty(names);
            Assert.EndsWith("OK", user.Seen[3]);
            Assert.Contains("Yes", user.Seen[4]);
            Assert.Equal(5, user.Seen.Count);
            // Discarding leaves only the file that was already there, with its contents unchanged.
            Assert.Equal(new[] { Path.Combine(Lessons, "taken.mp4") }, Directory.GetFiles(Lessons));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(Lessons, "taken.mp4")));
            Assert.Equal("", F<string>(pb, "lessonFileName"));
        }
    }

    [Fact]
    public void ALessonThatCannotBeReadEndsTheCompressionAtOnce()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            string bad = Path.Combine(root, "lesson.avi");
            File.WriteAllText(bad, "no video");
            // The file holds text, not video, so compression cannot read it; lessonFinalized is
            // already true when the call returns.
            pb.Ucontrols[0].CompressLesson(bad, Path.Combine(root, "lesson.wmv"));
            Assert.True(F<bool>(pb, "lessonFinalized"));
        }
    }
}
