/*
 * Lets the user pick a clip from a folder tree and hands it to a player. Each time the form is
 * shown, it rebuilds the folder list from the root folder and every folder beneath it, sorted by
 * path. Choosing a folder fills the clip list with the names of its video files. Open or a
 * double-click joins the chosen name back onto the folder, keeps the full path and opens it.
 * activeFolder and selectedFile outlive the dialog, so showing it again returns to the last folder
 * and clip.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MotionViewII
{
    // Browses the video folder: its folders on the left, the clips of the chosen one on the right;
    // Open plays the chosen clip in player 1.
    public class VideoManager : Form
    {
        public string selectedFile = "";
        public string activeFolder = "";
        protected string rootFolder;
        protected PlayBack playBack;
        protected ListBox folders;
        protected ListBox clips;
        protected FlowLayoutPanel buttons;
        private Button OpenButton;
        private Button CloseButton;
        static readonly string[] clipTypes = { ".avi", ".wmv", ".mp4", ".mov", ".mpg", ".mpeg" };

        public VideoManager(string rootFolder, PlayBack playBack)
        {
            this.rootFolder = rootFolder;
            this.playBack = playBack;
            InitializeComponent();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
                return;
            folders.Items.Clear();
            if (Directory.Exists(rootFolder))
            {
                folders.Items.Add(rootFolder);
                folders.Items.AddRange(Directory.GetDirectories(rootFolder, "*", SearchOption.AllDirectories).OrderBy(d => d).ToArray());
            }
            // Setting the selection raises SelectedIndexChanged, which fills the clip list. If the
            // last folder is no longer listed, the root is chosen instead.
            folders.SelectedItem = folders.Items.Contains(activeFolder) ? activeFolder : rootFolder;
        }

        protected void fillClips()
        {
            clips.Items.Clear();
            activeFolder = folders.SelectedItem as string ?? "";
            if (Directory.Exists(activeFolder))
                clips.Items.AddRange(Directory.GetFiles(activeFolder).Where(f => clipTypes.Contains(Path.GetExtension(f).ToLower())).Select(Path.GetFileName).OrderBy(f => f).ToArray());
            // The match is by file name only, so a clip with the same name in a different folder
            // is selected as well.
            clips.SelectedItem = Path.GetFileName(selectedFile);
        }

        protected string chosenClip()
        {
            return clips.SelectedItem == null ? "" : Path.Combine(activeFolder, (string)clips.SelectedItem);
        }

        private void folders_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillClips();
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            if (chosenClip() == "")
                return;
            selectedFile = chosenClip();
            // On a form shown with ShowDialog, this closes the dialog with OK once the handler
            // returns.
            DialogResult = DialogResult.OK;
            playBack.Ucontrols[0].OpenFile(selectedFile);
        }

        private void InitializeComponent()
        {
            this.folders = new ListBox();
            this.clips = new ListBox();
            this.buttons = new FlowLayoutPanel();
            this.OpenButton = new Button();
            this.CloseButton = new Button();
            this.buttons.SuspendLayout();
            this.SuspendLayout();
            this.folders.Dock = DockStyle.Left;
            this.folders.IntegralHeight = false;
            this.folders.Name = "folders";
            this.folders.Width = 260;
            this.folders.SelectedIndexChanged += new EventHandler(this.folders_SelectedIndexChanged);
            this.clips.Dock = DockStyle.Fill;
            this.clips.IntegralHeight = false;
            this.clips.Name = "clips";
            this.clips.DoubleClick += new EventHandler(this.OpenButton_Click);
            this.buttons.AutoSize = true;
            this.buttons.Controls.Add(this.OpenButton);
            this.buttons.Controls.Add(this.CloseButton);
            this.buttons.Dock = DockStyle.Bottom;
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Text = "Open";
            this.OpenButton.Click += new EventHandler(this.OpenButton_Click);
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Text = "Close";
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(560, 360);
            this.Controls.Add(this.clips);
            this.Controls.Add(this.folders);
            this.Controls.Add(this.buttons);
            this.Name = "VideoManager";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Video Manager";
            this.buttons.ResumeLayout(false);
            this.buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
