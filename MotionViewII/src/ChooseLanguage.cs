/*
 * Lists one culture per Translate*.resources file in the program's folder, shown by native name
 * with the first preselected; OK stores the selection's name in Language, which otherwise stays
 * "en".
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace MotionViewII
{
    // Lists the languages of the Translate resources beside the program; Language is the chosen
    // culture's name ("en" for Translate.resources).
    public class ChooseLanguage : Form
    {
        public string Language = "en";
        private ListBox languages;
        private Button OkButton;
        private FlowLayoutPanel panel;

        public ChooseLanguage()
        {
            InitializeComponent();
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(Application.ExecutablePath), "Translate*.resources"))
            {
                // "Translate.fr.resources" splits into three parts and gives fr; the two-part
                // "Translate.resources" counts as en.
                string[] parts = Path.GetFileName(f).Split('.');
                languages.Items.Add(new CultureInfo(parts.Length > 2 ? parts[1] : "en"));
            }
            if (languages.Items.Count > 0)
                languages.SelectedIndex = 0;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Without a selection, as when no file was found, Language keeps its value.
            if (languages.SelectedItem != null)
                Language = ((CultureInfo)languages.SelectedItem).Name;
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.languages = new ListBox();
            this.OkButton = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.languages);
            this.panel.Controls.Add(this.OkButton);
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Padding = new Padding(10);
            this.languages.DisplayMember = "NativeName";
            this.languages.Name = "languages";
            this.languages.Size = new System.Drawing.Size(200, 120);
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ChooseLanguage";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Language";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
