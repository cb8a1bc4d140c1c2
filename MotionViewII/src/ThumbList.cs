/*
 * refreshThumbs clears the list, filters and sorts the folder's clips, and asks thumbnailOf for
 * each image. thumbnailOf reuses a saved JPEG that is not older than its clip; otherwise it grabs
 * the first frame and saves it. The host adds menu items with createMenu, receives MenuEvent with
 * the selected clip's path, and handles RefreshRequestedEvent itself, since the Refresh button
 * only raises that event. RefreshEvent follows every reload.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ThumbList
{
    // The clips of the active folder, one thumbnail each, with the menu the program gives them;
    // showCam1Only hides the cam2-cam8 siblings of a cam1 clip.
    // Thumbnails (each clip's first frame) are kept in ThumbnailFolder; a viewer-only list makes none
    // and shows a blank frame where none is kept.
    public class ThumbList : UserControl
    {
        /// <summary>
        /// menuText is the chosen item's text and fileName the full path kept in the selected
        /// item's Tag.
        /// </summary>
        public class ThumbListEventArgs : EventArgs
        {
            public string menuText;
            public string fileName;
        }
        public delegate void MenuEventHandler(object sender, ThumbListEventArgs e);
        public delegate void RefreshEventHandler(object sender, EventArgs e);
        public delegate void RefreshRequestedHandler(object sender, EventArgs e);
        public event MenuEventHandler MenuEvent;
        public event RefreshEventHandler RefreshEvent;
        public event RefreshRequestedHandler RefreshRequestedEvent;

        public string ThumbnailFolder { get; private set; }
        public string ActiveFolder { get; set; } = "";
        public bool viewerOnly;
        public bool showCam1Only;
        /// <summary>
        /// Added after the clip name in each tooltip; a change shows only at the next refresh.
        /// </summary>
        public string toolTipText = "";
        /// <summary>
        /// Matched against the lowercased extension, so ".AVI" counts too.
        /// </summary>
        static readonly string[] clipTypes = { ".avi", ".wmv", ".mp4", ".mov", ".mpg", ".mpeg" };
        string title;

        private Panel header;
        private Label titleLabel;
        private Button refreshButton;
        private ListView list;
        private ImageList images;
        private ContextMenuStrip menu;
        private AxVIDEOCAPXLib.AxVideoCapX grabber;
        private IContainer components;

        public ThumbList(string thumbnailFolder, string title)
        {
            InitializeComponent();
            ThumbnailFolder = thumbnailFolder;
            titleLabel.Text = this.title = title;
        }

        public void ProcessTranslation()
        {
            refreshButton.Text = Translator.Translate.translate("Refresh");
        }

        public void createMenu(string text)
        {
            // The first item added is also what a double-click triggers.
            menu.Items.Add(text);
        }

        public void clearAllThumbnails()
        {
            list.Items.Clear();
            // Items point into images by index, so both are emptied together to keep them aligned.
            images.Images.Clear();
        }

        public void refreshThumbs(string folder)
        {
            clearAllThumbnails();
            ActiveFolder = folder;
            // For title "Clips" and folder "D:\Video\Day1\", the trailing slash is trimmed, giving
            // "Clips: Day1"; an empty folder shows the title alone.
            titleLabel.Text = title + (folder == "" ? "" : ": " + Path.GetFileName(folder.TrimEnd('\\', '/')));
            if (Directory.Exists(folder))
                foreach (string f in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    string name = Path.GetFileName(f);
                    // "run_Cam3.avi" becomes "run_Cam1.avi", keeping the case of "cam"; if that
                    // file exists and showCam1Only is set, the cam3 clip is skipped.
                    string cam1Sibling = Regex.Replace(name, "(cam)[2-8]", "${1}1", RegexOptions.IgnoreCase);
                    if (!clipTypes.Contains(Path.GetExtension(f).ToLower()) || (showCam1Only && cam1Sibling != name && File.Exists(Path.Combine(folder, cam1Sibling))))
                        continue;
                    images.Images.Add(thumbnailOf(f));
                    // The image was just added, so its index is the last one.
                    list.Items.Add(new ListViewItem(name, images.Images.Count - 1) { Tag = f, ToolTipText = name + toolTipText });
                }
            if (RefreshEvent != null)
                RefreshEvent(this, EventArgs.Empty);
        }

        Image thumbnailOf(string clip)
        {
            // The thumbnail lives under a subfolder named for the clip's folder, e.g.
            // "D:\Video\Day1\a.avi" maps to "Day1\a.avi.jpg" in ThumbnailFolder.
            string thumb = Path.Combine(ThumbnailFolder, Path.GetFileName(Path.GetDirectoryName(clip)), Path.GetFileName(clip) + ".jpg");
            if (File.Exists(thumb) && File.GetLastWriteTime(thumb) >= File.GetLastWriteTime(clip))
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(thumb)));
            Bitmap blank = new Bitmap(images.ImageSize.Width, images.ImageSize.Height);
            using (Graphics g = Graphics.FromImage(blank))
                g.Clear(Color.DimGray);
            if (!viewerOnly)
            {
                // the clip's first frame from the player library
                try
                {
                    grabber.PlayerOpen(clip);
                    using (Image frame = grabber.GrabFrame())
                    using (Graphics g = Graphics.FromImage(blank))
                        g.DrawImage(frame, 0, 0, blank.Width, blank.Height);
                }
                catch (Exception) { }
                // Closing runs even after a failed open or grab.
                grabber.PlayerClose();
                Directory.CreateDirectory(Path.GetDirectoryName(thumb));
                using (FileStream f = File.Create(thumb))
                    blank.Save(f, ImageFormat.Jpeg);
            }
            return blank;
        }

        void raiseMenuEvent(string text)
        {
            if (list.SelectedItems.Count > 0 && MenuEvent != null)
                MenuEvent(this, new ThumbListEventArgs { menuText = text, fileName = (string)list.SelectedItems[0].Tag });
        }

        private void list_MouseDown(object sender, MouseEventArgs e)
        {
            // Selecting the item under the pointer on any button lets a right-click menu act on
            // that clip.
            ListViewItem hit = list.GetItemAt(e.X, e.Y);
            if (hit != null)
                hit.Selected = true;
        }

        private void list_DoubleClick(object sender, EventArgs e)
        {
            if (menu.Items.Count > 0)
                raiseMenuEvent(menu.Items[0].Text);
        }

        private void menu_Opening(object sender, CancelEventArgs e)
        {
            // Over empty space nothing is selected, so the menu stays shut.
            e.Cancel = list.SelectedItems.Count == 0;
        }

        private void menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is closed before handlers run, so any dialog they open doesn't sit under
            // it.
            menu.Close();
            raiseMenuEvent(e.ClickedItem.Text);
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            if (RefreshRequestedEvent != null)
                RefreshRequestedEvent(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                clearAllThumbnails();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.header = new Panel();
            this.titleLabel = new Label();
            this.refreshButton = new Button();
            this.list = new ListView();
            this.images = new ImageList(this.components);
            this.menu = new ContextMenuStrip(this.components);
            this.grabber = new AxVIDEOCAPXLib.AxVideoCapX();
            this.components.Add(this.grabber);
            this.header.SuspendLayout();
            this.SuspendLayout();
            this.header.Controls.Add(this.titleLabel);
            this.header.Controls.Add(this.refreshButton);
            this.header.Dock = DockStyle.Top;
            this.header.Height = 24;
            this.titleLabel.AutoEllipsis = true;
            this.titleLabel.Dock = DockStyle.Fill;
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.refreshButton.Dock = DockStyle.Right;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Text = "Refresh";
            this.refreshButton.Click += new EventHandler(this.refreshButton_Click);
            this.images.ColorDepth = ColorDepth.Depth24Bit;
            this.images.ImageSize = new Size(96, 72);
            this.list.ContextMenuStrip = this.menu;
            this.list.Dock = DockStyle.Fill;
            this.list.LargeImageList = this.images;
            this.list.MultiSelect = false;
            this.list.Name = "list";
            this.list.ShowItemToolTips = true;
            this.list.DoubleClick += new EventHandler(this.list_DoubleClick);
            this.list.MouseDown += new MouseEventHandler(this.list_MouseDown);
            this.menu.Opening += new CancelEventHandler(this.menu_Opening);
            this.menu.ItemClicked += new ToolStripItemClickedEventHandler(this.menu_ItemClicked);
            this.Controls.Add(this.list);
            this.Controls.Add(this.header);
            this.Name = "ThumbList";
            this.Size = new Size(220, 400);
            this.header.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
