/*
 * Exercises the thumbnail list and the file actions on clips in the Captured Videos folder:
 * listing and filtering, opening, deleting, renaming, sending to the cloud and stepping through
 * files. Choose waits for a thumbnail, selects it and raises the menu's ItemClicked through
 * reflection, as a right-click choice would. Text fields in file and rename dialogs are filled by
 * the Types timer. User gives such dialogs an empty answer, which records them in Seen without
 * clicking or closing anything. In every test here, Seen[0] and Seen[1] are the two startup
 * dialogs, so a test's own dialogs start at Seen[2].
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using MotionControl;
using MotionViewII;
using Xunit;

public class ThumbsAndFilesTests : ProgramTest
{
    string Dir { get { return Path.Combine(root, "Captured Videos"); } }

    static ThumbList.ThumbList Thumbs(PlayBack pb) { return F<ThumbList.ThumbList>(pb, "thumbMaker"); }

    static string[] Shown(PlayBack pb) { return F<ListView>(Thumbs(pb), "list").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

    // the user right-clicks the clip's thumbnail and chooses the menu item
    static void Choose(PlayBack pb, string clip, string item)
    {
        // Waits, up to Pump's ten seconds, until the thumbnail is listed.
        Pump(() => Shown(pb).Contains(clip));
        ListViewItem thumb = F<ListView>(Thumbs(pb), "list").Items.Cast<ListViewItem>().First(i => i.Text == clip);
        thumb.Selected = true;
        ContextMenuStrip menu = F<ContextMenuStrip>(Thumbs(pb), "menu");
        // OnItemClicked is protected, so Call invokes it by reflection with the chosen item,
        // running the handlers a real click would run.
        Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().First(i => i.Text == item)));
    }

    /// <summary>
    /// Path.GetFullPath throws on an empty string, and an empty player file means no clip, so it
    /// passes through as it is.
    /// </summary>
    static string Full(string file) { return file == "" ? "" : Path.GetFullPath(file); }

    // the user types into the next window's focused text field (kept in typed.Tag as it was offered) and presses its accept button
    static Timer Types(string text)
    {
        Timer typed = new Timer() { Interval = 20 };
        typed.Tick += delegate
        {
            // Polled every 20 ms because the dialog is modal and the test code stays blocked in
            // the call that opened it.
            Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.AcceptButton != null);
            Control box = f == null ? null : f.ActiveControl;
            if (!(box is TextBox || box is ComboBox))
                return;
            // Stopped before typing so it acts on one window only.
            typed.Stop();
            typed.Tag = box.Text;
            box.Text = text;
            f.AcceptButton.PerformClick();
        };
        typed.Start();
        return typed;
    }

    [Fact]
    public void TheThumbnailsListTheFolderFilterToCameraOneRefreshWhenAClipIsAddedAndStepFolders()
    {
        Clip("take_cam1.avi", 90);
        Clip("take_cam2.avi", 90);
        Clip("other.avi", 60);
        Clip("solo_cam3.avi", 30);
        // Only .avi clips are listed, so the text file never appears.
        File.WriteAllText(Path.Combine(Dir, "notes.txt"), "");
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            // solo_cam3 is listed but take_cam2 is not, until All Cameras is checked.
            Assert.Equal(new[] { "other.avi", "solo_cam3.avi", "take_cam1.avi" }, Shown(pb));
            Assert.True(File.Exists(Path.Combine(root, "Thumbnails", "Captured Videos", "take_cam1.avi.jpg")));
            // This test sets no CloudProvider, and the menu holds these three items only; the
            // cloud test below finds Send to Cloud.
            Assert.Equal(new[] { "Open in Player 1", "Delete File", "Rename" }, F<ContextMenuStrip>(Thumbs(pb), "menu").Items.Cast<ToolStripItem>().Select(i => i.Text));
            CheckBox all = F<CheckBox>(pb, "FilterThumbs");
            Assert.Equal("All Cameras", all.Text);
            all.Checked = true;
            Assert.Equal(new[] { "other.avi", "solo_cam3.avi", "take_cam1.avi", "take_cam2.avi" }, Shown(pb));
            all.Checked = false;

            Clip("new.avi", 30);
            // The new file is picked up while the program runs, with no refresh called by the
            // test.
            Pump(() => Shown(pb).Contains("new.avi"));
            Assert.Equal(new[] { "new.avi", "other.avi", "solo_cam3.avi", "take_cam1.avi" }, Shown(pb));

            // From Captured Videos the next folder is data, which holds no clips. Stepping back
            // past Captured Videos goes to root itself.
            Call(pb, "NextFolder_Click", pb, EventArgs.Empty);
            Assert.Equal(Path.Combine(root, "data"), Path.GetFullPath(Thumbs(pb).ActiveFolder));
            Assert.Empty(Shown(pb));
            Call(pb, "PreviousFolder_Click", pb, EventArgs.Empty);
            Assert.Equal(Dir, Path.GetFullPath(Thumbs(pb).ActiveFolder));
            Call(pb, "PreviousFolder_Click", pb, EventArgs.Empty);
            Assert.Equal(root, Path.GetFullPath(Thumbs(pb).ActiveFolder));
        }
    }

    [Fact]
    public void OpenInPlayerOneBringsTheCameraTwoClipIntoPlayerTwoAndPlaysAndAnUnreadableClipAsksToConvert()
    {
        string take = Clip("take_cam1.avi", 90), take2 = Clip("take_cam2.avi", 60), bad = Path.Combine(Dir, "bad.avi");
        File.WriteAllText(bad, "not a video");
        // The third answer says No to the offer to convert the unreadable clip, so player 1 stays
        // empty.
        using (User user = new User(trial, elite, User.Says("No")))
        {
            PlayBack pb = Start(user);
            Pump(() => Shown(pb).Contains("bad.avi"));
            Choose(pb, "bad.avi", "Open in Player 1");
            Assert.StartsWith("Convert Video", user.Seen[2]);
            Assert.Equal("", pb.Ucontrols[0].currentVideoFile);

            F<CheckBox>(pb, "AutoPlayCheckBox").Checked = true;
            // Opening the camera-one take also loads its take_cam2 sibling into player 2 and shows
            // it.
            Choose(pb, "take_cam1.avi", "Open in Player 1");
            Assert.Equal(take, Full(pb.Ucontrols[0].currentVideoFile));
            Assert.Equal(take2, Full(pb.Ucontrols[1].currentVideoFile));
            Assert.True(pb.Ucontrols[1].Visible && F<CheckBox>(pb, "ShowVid2").Checked);
            TrackBar begin = F<TrackBar>(pb, "BeginMoment"), end = F<TrackBar>(pb, "EndMoment");
            // Begin and end span the whole 90-frame clip.
            Assert.Equal(new[] { 0, 90, 90 }, new[] { begin.Value, end.Value, end.Maximum });
            Assert.Contains("take_cam1.avi", F<ToolStripStatusLabel>(pb, "toolStripStatusLabel1").Text);
            Assert.True(F<CheckBox>(pb, "PlayPause").Checked);
            Pump(() => pb.Ucontrols[0].videoIsPlaying);
            Assert.True(pb.Ucontrols[0].videoIsPlaying);
        }
    }

    [Fact]
    public void DeleteListsTheSiblingsAndOnlyOkDeletesThemClosedInTheirPlayers()
    {
        string take = Clip("take_cam1.avi", 90), take2 = Clip("take_cam2.avi", 90);
        using (User user = new User(trial, elite, User.Says("Cancel"), User.Says("OK")))
        {
            // Starting with the take puts it in player 1 and its sibling in player 2.
            PlayBack pb = Start(user, take);
            Choose(pb, "take_cam1.avi", "Delete File");
            // Seen[2] is the delete question naming both siblings, answered with Cancel; the
            // second Choose gets OK.
            Assert.Contains("Delete: take_cam1.avi" + Environment.NewLine + Environment.NewLine + "Delete: take_cam2.avi?", user.Seen[2]);
            Assert.True(File.Exists(take) && File.Exists(take2));
            Assert.Equal(take2, pb.Ucontrols[1].currentVideoFile);

            Choose(pb, "take_cam1.avi", "Delete File");
            Assert.False(File.Exists(take) || File.Exists(take2));
            Assert.All(pb.Ucontrols, p => Assert.Equal("", p.currentVideoFile));
            Assert.DoesNotContain("take_cam1.avi", Shown(pb));
        }
    }

    [Fact]
    public void RenameMovesTheSiblingsAsksBeforeOverwritingKeepsTheExtensionAndACaseOnlyChange()
    {
        string take = Clip("take_cam1.avi", 90), other = Clip("other.avi", 30), upper = Clip("clip.AVI", 30);
        Clip("take_cam2.avi", 90);
        // Says() answers the rename dialog without clicking, so Types can fill it; Cancel and OK
        // then go to the two overwrite prompts.
        using (User user = new User(trial, elite, User.Says(), User.Says("Cancel"), User.Says("OK")))
        {
            PlayBack pb = Start(user, take);
            using (Timer typed = Types("match"))
            {
                Choose(pb, "take_cam1.avi", "Rename");
                // The dialog offers the name without the camera suffix and extension, and both
                // siblings take the new name with their own suffixes.
                Assert.Equal("take", typed.Tag);
            }
            Assert.Equal(new[] { "clip.AVI", "match_cam1.avi", "match_cam2.avi", "other.avi" }, Directory.GetFiles(Dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.All(pb.Ucontrols, p => Assert.Equal("", p.currentVideoFile));

            // The name is given without an extension; the successful call below sets target to the
            // renamed file's path, which is then read.
            string target = Path.Combine(Dir, "match_cam1");
            // match_cam1.avi exists, so the overwrite prompt comes up; Cancel makes the call
            // return false and keeps other.avi.
            Assert.False(pb.renameFile(other, ref target));
            Assert.StartsWith("!", user.Seen[3]);
            Assert.True(File.Exists(other));
            // With OK the existing file is replaced: target now reads 30 frames, the count from
            // other.avi, not its own earlier 90.
            Assert.True(pb.renameFile(other, ref target));
            Assert.False(File.Exists(other));
            Assert.Equal(30, StandIns.AviHeader.Read(target).frames);

            string take2 = Path.Combine(Dir, "take.AVI");
            Assert.True(pb.renameFile(upper, ref take2));
            Assert.Equal(new[] { "take.AVI" }, Directory.GetFiles(Dir, "take*").Select(Path.GetFileName));
            string same = Path.Combine(Dir, "TAKE.avi");
            // Changing only the case returns true without a prompt. Seen still counts five: the
            // two startup dialogs, the rename dialog and the two overwrite prompts.
            Assert.True(pb.renameFile(take2, ref same));
            Assert.True(File.Exists(take2));
            Assert.Equal(5, user.Seen.Count);
        }
    }

    [Fact]
    public void SendingToTheCloudIsRefusedInBasicAndReachesTheServiceInEliteWithAProvider()
    {
        string other = Clip("other.avi", 30);
        // CloudService.Folder is static and set before Start; the provider name becomes a folder
        // under it.
        CloudService.CloudService.Folder = Path.Combine(root, "cloud");
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\" + exe + @"\settings"))
            k.SetValue("CloudProvider", "OnlineSkillsCoach");
        // The second startup answer picks Basic, and the third presses OK on the refusal.
        using (User user = new User(trial, User.Says("Basic", "OK"), User.Says("OK")))
        {
            PlayBack pb = Start(user);
            Choose(pb, "other.avi", "Send to Cloud");
            Assert.StartsWith("Not Licensed:", user.Seen[2]);
            Assert.False(Directory.Exists(CloudService.CloudService.Folder));
            // Disposed so the second Start makes a fresh PlayBack with the Elite answers.
            pb.Dispose();
        }
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Choose(pb, "other.avi", "Send to Cloud");
            // In Elite the clip is copied whole into a folder named after the provider.
            Assert.Equal(30, StandIns.AviHeader.Read(Path.Combine(root, "cloud", "OnlineSkillsCoach", "other.avi")).frames);
            Assert.True(pb.Visible);
        }
    }

    [Fact]
    public void PlayerTwosFileMenuTheVideoManagerAndFileBackAndForwardOpenTheirClips()
    {
        string take = Clip("take_cam1.avi", 90), other = Clip("other.avi", 30), late = Clip("zed.avi", 20);
        Clip("take_cam2.avi", 90);
        // Says() keeps User from closing player 2's open dialog, so Types fills it with the path
        // of zed.avi. The video manager then gets other.avi selected and Open clicked.
        using (User user = new User(trial, elite, User.Says(), User.Says("other.avi", "Open")))
        {
            PlayBack pb = Start(user, take);
            PlayerControl p2 = pb.Ucontrols[1];
            using (Types(late))
                Call(p2, "openToolStripMenuItem1_Click", p2, EventArgs.Empty);
            Assert.Equal(late, p2.currentVideoFile);
            Assert.Equal(take, pb.Ucontrols[0].currentVideoFile);

            // The steps pass over take_cam2, giving other.avi, take_cam1.avi, zed.avi. Back from
            // take_cam1 gives other, back again stays on the first file, and forward twice reaches
            // zed.
            Call(pb, "FileBack_Click", pb, EventArgs.Empty);
            Assert.Equal(other, pb.Ucontrols[0].currentVideoFile);
            Call(pb, "FileBack_Click", pb, EventArgs.Empty);
            Assert.Equal(other, pb.Ucontrols[0].currentVideoFile);
            Call(pb, "FileForward_Click", pb, EventArgs.Empty);
            Call(pb, "FileForward_Click", pb, EventArgs.Empty);
            Assert.Equal(late, pb.Ucontrols[0].currentVideoFile);

            Call(pb, "ViewRecordings_Click", pb, EventArgs.Empty);
            Assert.Equal(other, pb.Ucontrols[0].currentVideoFile);
        }
    }
}
