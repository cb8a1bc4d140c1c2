/*
 * Adds Rename and Delete buttons to the inherited buttons panel; each acts on the clip the base
 * class reports as chosen, leaves files alone when that is empty, and refills the clip list
 * afterwards either way so the change shows at once.
 */
using System;
using System.Windows.Forms;

namespace MotionViewII
{
    // The video manager with the clip tidying of the thumbnail menu: rename and delete (a cam1 clip
    // with its cam2-cam8 siblings).
    public class EasyFileManager : VideoManager
    {
        private Button RenameButton;
        private Button DeleteButton;

        public EasyFileManager(string rootFolder, PlayBack playBack) : base(rootFolder, playBack)
        {
            InitializeComponent();
        }

        private void RenameButton_Click(object sender, EventArgs e)
        {
            if (chosenClip() != "")
                playBack.renameFile(chosenClip());
            fillClips();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (chosenClip() != "")
                playBack.processDeleteOrRenameFile(chosenClip(), "");
            fillClips();
        }

        private void InitializeComponent()
        {
            this.RenameButton = new Button();
            this.DeleteButton = new Button();
            this.buttons.SuspendLayout();
            this.SuspendLayout();
            this.buttons.Controls.Add(this.RenameButton);
            this.buttons.Controls.Add(this.DeleteButton);
            this.RenameButton.Name = "RenameButton";
            this.RenameButton.Text = "Rename";
            this.RenameButton.Click += new EventHandler(this.RenameButton_Click);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.Click += new EventHandler(this.DeleteButton_Click);
            this.Name = "EasyFileManager";
            this.Text = "File Manager";
            this.buttons.ResumeLayout(false);
            this.buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
