/*
 * Checks that two clips open side by side stay together through play, pause, seek, slow motion,
 * trimming and export. Open starts the window with take_cam1 on the command line and fills pb, p1,
 * p2 and slider, which every other helper reads, so it must run first in each test; player 2 picks
 * up take_cam2 without being opened by the test. The helpers move sliders and press buttons by
 * calling their private handlers, since setting a value from code raises no Scroll event. Results
 * are read as frame numbers from player positions and as frame counts from the AVI headers on
 * disk.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MotionControl;
using MotionViewII;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// take_cam1 in player 1 and take_cam2 in player 2 played, stepped, synced, trimmed and exported
public class PlaybackAndTrimTests : ProgramTest
{
    /// <summary>
    /// Set by Open; xUnit builds a new instance for each test, so nothing carries over between
    /// tests.
    /// </summary>
    string cam1, cam2;
    PlayBack pb;
    PlayerControl p1, p2;
    TrackBar slider;

    /// <summary>
    /// frames sets only take_cam1's length; take_cam2 always has 90.
    /// </summary>
    void Open(User user, int frames = 90)
    {
        cam1 = Clip("take_cam1.avi", frames);
        cam2 = Clip("take_cam2.avi", 90);
        pb = Start(user, cam1);
        p1 = pb.Ucontrols[0];
        p2 = pb.Ucontrols[1];
        slider = F<TrackBar>(pb, "trackBar1");
    }

    T C<T>(string name) { return F<T>(pb, name); }

    void Seek(int value)
    {
        // TrackBar raises Scroll only for user input, so the handler is called after the value is
        // set.
        slider.Value = value;
        Call(pb, "trackBar1_Scroll", slider, EventArgs.Empty);
    }

    /// <summary>
    /// Rounds position over frame length to a frame, e.g. 1600 ms at 40 ms per frame is frame 40.
    /// </summary>
    static int Frame(PlayerControl p) { return (int)Math.Round(p.currentPos / p.frameLenMS); }

    static int Frames(string file) { return StandIns.AviHeader.Read(file).frames; }

    // player 2's sync slider moved to `frame` while player 1 shows frame `at`
    void SyncPlayer2(int at, int frame)
    {
        Seek(at);
        TrackBar sync = F<TrackBar>(p2, "SyncPoint");
        sync.Value = frame;
        // Calling the handler fixes the offset: SyncPlayer2(10, 25) keeps player 2 fifteen frames
        // ahead of player 1.
        Call(p2, "SyncPoint_Scroll", sync, EventArgs.Empty);
    }

    void Click(object control) { Call(control, "OnClick", EventArgs.Empty); }

    // the slider moved to `begin` and "[" clicked, then to `end` and "]" clicked
    void Mark(int begin, int end)
    {
        Seek(begin);
        Click(C<Button>("SetBeginBtn"));
        // Once the begin mark is set the slider counts from it, so the end is reached at end minus
        // begin: Mark(20, 70) seeks 50 and leaves player 1 on frame 70.
        Seek(end - begin);
        Click(C<Button>("SetEndBtn"));
    }

    [Fact]
    public void TwoSyncedClipsPlayPauseAndSeekTogetherKeepingTheirOffset()
    {
        using (User user = new User(trial, elite))
        {
            Open(user);
            Assert.Equal(cam2, p2.currentVideoFile);
            SyncPlayer2(10, 25);
            CheckBox play = C<CheckBox>("PlayPause");
            play.Checked = true;
            Pump(() => Frame(p1) > 20);
            Assert.True(p1.videoIsPlaying);
            Assert.InRange(Frame(p1), 21, 85);
            // The offset of 15 from SyncPlayer2(10, 25) holds while playing.
            Assert.Equal(Frame(p1) + 15, Frame(p2));
            play.Checked = false;
            int paused = Frame(p1);
            // Pumping for 200 ms after pausing would reveal any late tick that still moved either
            // player.
            DateTime later = DateTime.Now.AddMilliseconds(200);
            Pump(() => DateTime.Now > later);
            Assert.False(C<Timer>("fullSpeedTimer").Enabled);
            Assert.False(p1.videoIsPlaying);
            Assert.Equal(paused, Frame(p1));
            Assert.Equal(paused + 15, Frame(p2));
            // Seeking keeps the offset: 40 in player 1 is 55 in player 2.
            Seek(40);
            Assert.Equal(40, Frame(p1));
            Assert.Equal(55, Frame(p2));
            C<CheckBox>("AudioOnOff").Checked = false;
            Assert.All(pb.Ucontrols, p => Assert.Equal(0, p.volume));
            // within its clip's last frames player 1 cannot start: the play ends at once
            Mark(82, 90);
            // Mark(82, 90) seeks 82 and then 8, leaving player 1 at frame 90; pressing play there
            // unchecks PlayPause again.
            play.Checked = true;
            Pump(() => !play.Checked);
            Assert.False(play.Checked);
        }
    }

    [Fact]
    public void SlowMotionStepsBySkipWrapsOrTurnsBackAndWithLockStepKeepsGoingAtTheSpeedBarsPace()
    {
        using (User user = new User(trial, elite))
        {
            Open(user);
            Timer timer = C<Timer>("SlowMoTimer");
            // Steps are made by calling the tick handler, so none depends on the timer firing.
            Action tick = () => Call(pb, "SlowMoTimer_Tick", timer, EventArgs.Empty);
            TrackBar speed = C<TrackBar>("SpeedBar");
            C<CheckBox>("SlowMotion").Checked = true;
            C<ComboBox>("AutoSkip").SelectedIndex = 2;
            speed.Value = 1;
            Call(pb, "SpeedBar_Scroll", speed, EventArgs.Empty);
            // The interval is 1000 ms divided by SpeedBar: 1 gives 1000 and, below, 20 gives 50.
            Assert.Equal(1000, timer.Interval);
            Seek(81);
            C<CheckBox>("PlayPause").Checked = true;
            // Slow motion runs on this timer while the player itself stays paused.
            Assert.True(timer.Enabled);
            Assert.False(F<MotionPlayer>(p1, "axMotionPlayer1").MPL_IsPlaying);
            tick();   // skip 2: every third frame
            Assert.Equal(84, Frame(p1));
            Assert.Equal(84, Frame(p2));
            // Without lock step the timer stops after one step.
            Assert.False(timer.Enabled);
            C<CheckBox>("LockStepCB").Checked = true;
            tick();
            tick();
            // Lock step keeps the timer running: 84 to 87 to 90.
            Assert.Equal(90, slider.Value);
            Assert.True(timer.Enabled);
            tick();   // past the end it starts again
            Assert.Equal(0, Frame(p1));
            C<CheckBox>("AutoReverse").Checked = true;
            Seek(88);
            tick();   // at the end it turns back
            // With AutoReverse the step from 88 lands on 87, three inside the end at 90, and the
            // next steps back by three to 84.
            Assert.Equal(87, slider.Value);
            tick();
            Assert.Equal(84, Frame(p2));
            Seek(2);
            tick();   // and at the start forward again
            // From 2 a backward step would pass 0, so the step lands on 3, three inside the start.
            Assert.Equal(3, slider.Value);
            speed.Value = 20;
            Call(pb, "SpeedBar_Scroll", speed, EventArgs.Empty);
            Assert.Equal(50, timer.Interval);
            Pump(() => slider.Value >= 12);
            // At 50 ms per tick and three frames a step, 3 reaches 12 after three ticks; 15 allows
            // one more tick before Pump checks.
            Assert.InRange(slider.Value, 12, 15);
            C<CheckBox>("PlayPause").Checked = false;
            Assert.False(timer.Enabled);

            C<ComboBox>("AutoSeek").SelectedIndex = 2;   // final 2 secs
            // AutoSeek index 2, the final two seconds, leaves slider and player on 30 of 90, which
            // puts 60 frames in two seconds for this clip.
            Assert.Equal(30, slider.Value);
            Assert.Equal(30, Frame(p1));
        }
    }

    [Fact]
    public void MarksAtTwentyAndSeventyTrimBothClipsToFiftyFramesAndReopenThem()
    {
        // The last OK confirms the trim prompt.
        using (User user = new User(trial, elite, User.Says("OK")))
        {
            Open(user);
            SyncPlayer2(0, 15);
            Mark(20, 70);
            Assert.Equal(50, slider.Maximum);
            Assert.Equal(70, Frame(p1));
            // Player 2 keeps its offset of 15, so the end mark at 70 shows its frame 85.
            Assert.Equal(85, Frame(p2));
            // Trimming rewrites both clips in place to the 50 marked frames, keeps them open and
            // leaves no *_trim file in the folder.
            Click(C<Button>("TrimAllFilesBtn"));
            Assert.Equal(50, Frames(cam1));
            Assert.Equal(50, Frames(cam2));
            Assert.Equal(new[] { cam1, cam2 }, new[] { p1.currentVideoFile, p2.currentVideoFile });
            Assert.Equal(50, p2.numFrames);
            Assert.Equal(50, slider.Maximum);
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(cam1), "*_trim*"));
        }
    }

    [Fact]
    public void TrimAllLeavesTheClipsAloneWhenTheMarksSpanThemOrTheUserCancels()
    {
        using (User user = new User(trial, elite, User.Says("Cancel")))
        {
            Open(user);
            // With no marks the range spans the whole clip, so Trim All asks nothing and Seen does
            // not grow.
            int asked = user.Seen.Count;
            Click(C<Button>("TrimAllFilesBtn"));
            Assert.Equal(asked, user.Seen.Count);
            Mark(20, 70);
            Click(C<Button>("TrimAllFilesBtn"));
            // With marks it asks are_you_sure, and Cancel leaves both clips at 90 frames while the
            // slider keeps the marked 50.
            Assert.StartsWith(Translate.are_you_sure, user.Seen[asked]);
            Assert.Equal(new[] { 90, 90 }, new[] { Frames(cam1), Frames(cam2) });
            Assert.Equal(cam2, p2.currentVideoFile);
            Assert.Equal(50, slider.Maximum);
        }
    }

    [Fact]
    public void APlayersExportWritesItsMarkedRangeAtItsOffsetToTheFileNamedInTheDialogEvenItsOwn()
    {
        using (User user = new User(trial, elite, User.Says("Export"), User.Says("OK")))
        {
            Open(user);
            // Player 2 runs 20 frames ahead, so player 1's marked 20 to 90 is its 40 to 110, cut
            // to 40 to 90 at its 90-frame end.
            SyncPlayer2(0, 20);
            Mark(20, 90);
            TextBox name = C<AskAboutExport>("askAboutExportForm").FileName;
            // Whatever name the dialog puts in FileName is replaced by take_cam2, so player 2
            // exports over its own source file.
            name.TextChanged += delegate { name.Text = "take_cam2"; };
            // Export answers the dialog and OK the message that follows.
            Call(p2, "ExportToolStripMenuItem_Click", p2, EventArgs.Empty);
            Assert.Equal(50, Frames(cam2));   // its frames 40 to 90
            Assert.Equal(90, Frames(cam1));
            Assert.Contains("take_cam2.avi", C<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
        }
    }

    [Fact]
    public void ExportMergedWritesOneFileOfTheOpenPlayersOverTheMarkedRange()
    {
        using (User user = new User(trial, elite, User.Says("Export")))
        {
            Open(user);
            Mark(20, 70);
            // The merged file is named after player 1's clip with _export and written beside it.
            Click(C<Button>("ExportMerged"));
            Assert.Contains("All open videos merged", user.Seen[2]);
            var h = StandIns.AviHeader.Read(Path.Combine(Path.GetDirectoryName(cam1), "take_cam1_export.avi"));
            Assert.Equal(50, h.frames);
            // Its width is SplitBase's width rounded down to even, e.g. 801 gives 800.
            Assert.Equal(C<SplitContainer>("SplitBase").Width & ~1, h.width);
            Assert.Equal(90, Frames(cam2));
        }
    }

    [Fact]
    public void CancellingALongTrimStopsItAndLeavesTheClip()
    {
        using (User user = new User(trial, elite, User.Says("OK")))
        using (Timer cancel = new Timer() { Interval = 100 })
        {
            // 30000 frames make the trim last long enough for the cancel timer to act.
            Open(user, 30000);
            AskAboutCancel wait = C<AskAboutCancel>("cancelForm");
            // Every 100 ms, once the wait form shows and trimming has progressed, CancelBtn is
            // clicked.
            cancel.Tick += delegate { if (wait.Visible && C<MotionCapture2010.MotionCapture2010>("motionCaptureTrim").MCAP_TrimProgress > 0) Click(F<Button>(wait, "CancelBtn")); };
            cancel.Start();
            // Seeks 100 and then 29800, marking 100 to 29900.
            Mark(100, 29900);
            Click(C<Button>("TrimAllFilesBtn"));
            MotionCapture2010.MotionCapture2010 trim = C<MotionCapture2010.MotionCapture2010>("motionCaptureTrim");
            // The asserts right after the click expect the cancel to have happened during it.
            Assert.True(trim.MCAP_CancelTrim);
            Assert.False(wait.Visible);
            // The cancelled trim leaves the clip at its 30000 frames.
            Assert.Equal(30000, Frames(cam1));
            Assert.Equal(30000, p1.numFrames);
            // Pumps until trimDone so the progress bar and temporary files are checked after the
            // trim has wound down.
            Pump(() => C<bool>("trimDone"));
            Assert.False(C<ToolStripProgressBar>("toolStripProgressBar1").Visible);
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(cam1), "*_trim*"));
        }
    }
}
