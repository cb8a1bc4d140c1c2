namespace MotionControl
{
	partial class PlayerControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				if (overlayPlayer != null)
					overlayPlayer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.grabPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.overlayMicroPlayer2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.internetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Grid = new System.Windows.Forms.ToolStripMenuItem();
			this.flipVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.FullScreen = new System.Windows.Forms.ToolStripMenuItem();
			this.controlPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.strobeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lineWidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fontSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.EnterFixedDistance = new System.Windows.Forms.ToolStripMenuItem();
			this.configureDistanceMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rawVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.AdvancedSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Deint = new System.Windows.Forms.ToolStripMenuItem();
			this.useHWAccelerationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.QuicktimeHack = new System.Windows.Forms.ToolStripMenuItem();
			this.videoPanel = new System.Windows.Forms.Panel();
			this.WebBrowser = new System.Windows.Forms.WebBrowser();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.axMotionPlayer1 = new MotionControl.MotionPlayer();
			this.axMotionCapture1 = new MotionCapture2010.MotionCapture2010();
			this.BasePanel = new System.Windows.Forms.Panel();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.BasePanel2 = new System.Windows.Forms.Panel();
			this.SyncPoint = new System.Windows.Forms.TrackBar();
			this.SyncBtn = new System.Windows.Forms.Button();
			this.ForwardBackMsecs = new System.Windows.Forms.NumericUpDown();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.BeginBtn = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.trackBar3 = new System.Windows.Forms.TrackBar();
			this.EndBtn = new System.Windows.Forms.Button();
			this.FillerPanel = new System.Windows.Forms.Panel();
			this.UpDownSlider = new System.Windows.Forms.VScrollBar();
			this.OverlayControls = new System.Windows.Forms.TrackBar();
			this.NoLicensePanel = new System.Windows.Forms.Panel();
			this.NoLicenseLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.hideControlsTimer = new System.Windows.Forms.Timer(this.components);
			this.menuStrip1.SuspendLayout();
			this.videoPanel.SuspendLayout();
			this.BasePanel.SuspendLayout();
			this.BasePanel2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.NoLicensePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.AutoSize = false;
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.FileToolStripMenuItem,
			this.ViewToolStripMenuItem,
			this.settingsToolStripMenuItem});
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(400, 24);
			this.menuStrip1.MouseEnter += new System.EventHandler(this.showControls_MouseEnter);
			// 
			// FileToolStripMenuItem
			// 
			this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.openToolStripMenuItem1,
			this.closeToolStripMenuItem,
			this.ExportToolStripMenuItem,
			this.grabPictureToolStripMenuItem,
			this.overlayMicroPlayer2ToolStripMenuItem,
			this.internetToolStripMenuItem,
			this.toolStripSeparator1,
			this.aboutToolStripMenuItem,
			this.helpToolStripMenuItem,
			this.exitToolStripMenuItem});
			this.FileToolStripMenuItem.Text = "File";
			this.openToolStripMenuItem1.Text = "Open";
			this.openToolStripMenuItem1.Click += new System.EventHandler(this.openToolStripMenuItem1_Click);
			this.closeToolStripMenuItem.Text = "Close";
			this.closeToolStripMenuItem.Click += new System.EventHandler(this.fileClose_Click);
			this.ExportToolStripMenuItem.Click += new System.EventHandler(this.ExportToolStripMenuItem_Click);
			this.grabPictureToolStripMenuItem.Click += new System.EventHandler(this.grabPictureToolStripMenuItem_Click);
			this.overlayMicroPlayer2ToolStripMenuItem.Click += new System.EventHandler(this.overlayMicroPlayer2ToolStripMenuItem_Click);
			this.internetToolStripMenuItem.CheckOnClick = true;
			this.internetToolStripMenuItem.Click += new System.EventHandler(this.internetToolStripMenuItem_Click);
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// ViewToolStripMenuItem
			// 
			this.ViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.Grid,
			this.flipVideoToolStripMenuItem,
			this.FullScreen,
			this.controlPanelToolStripMenuItem,
			this.strobeToolStripMenuItem});
			this.ViewToolStripMenuItem.Text = "View";
			this.Grid.CheckOnClick = true;
			this.Grid.Click += new System.EventHandler(this.repaint_Click);
			this.flipVideoToolStripMenuItem.CheckOnClick = true;
			this.flipVideoToolStripMenuItem.Click += new System.EventHandler(this.repaint_Click);
			this.FullScreen.CheckOnClick = true;
			this.FullScreen.Click += new System.EventHandler(this.FullScreen_Click);
			this.controlPanelToolStripMenuItem.Click += new System.EventHandler(this.controlPanelToolStripMenuItem_Click);
			this.strobeToolStripMenuItem.Text = "Strobe";
			this.strobeToolStripMenuItem.Click += new System.EventHandler(this.strobeToolStripMenuItem_Click);
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.lineWidthToolStripMenuItem,
			this.fontSettingsToolStripMenuItem,
			this.EnterFixedDistance,
			this.configureDistanceMeasurementToolStripMenuItem,
			this.rawVideoToolStripMenuItem,
			this.AdvancedSettingsMenuItem});
			this.settingsToolStripMenuItem.Text = "Settings";
			this.fontSettingsToolStripMenuItem.Click += new System.EventHandler(this.fontSettingsToolStripMenuItem_Click);
			this.EnterFixedDistance.Click += new System.EventHandler(this.EnterFixedDistance_Click);
			this.configureDistanceMeasurementToolStripMenuItem.Click += new System.EventHandler(this.configureDistanceMeasurementToolStripMenuItem_Click);
			this.rawVideoToolStripMenuItem.CheckOnClick = true;
			this.rawVideoToolStripMenuItem.Click += new System.EventHandler(this.repaint_Click);
			this.AdvancedSettingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.Deint,
			this.useHWAccelerationToolStripMenuItem,
			this.QuicktimeHack});
			this.Deint.CheckOnClick = true;
			this.Deint.Click += new System.EventHandler(this.repaint_Click);
			this.useHWAccelerationToolStripMenuItem.CheckOnClick = true;
			this.useHWAccelerationToolStripMenuItem.Checked = true;
			this.useHWAccelerationToolStripMenuItem.Click += new System.EventHandler(this.useHWAccelerationToolStripMenuItem_Click);
			this.QuicktimeHack.CheckOnClick = true;
			// 
			// videoPanel
			// 
			this.videoPanel.BackColor = System.Drawing.Color.Black;
			this.videoPanel.Controls.Add(this.WebBrowser);
			this.videoPanel.Controls.Add(this.pictureBox1);
			this.videoPanel.Controls.Add(this.axMotionPlayer1);
			this.videoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.videoPanel.Name = "videoPanel";
			this.videoPanel.Resize += new System.EventHandler(this.UserControl1_Resize);
			// 
			// WebBrowser
			// 
			this.WebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WebBrowser.Name = "WebBrowser";
			this.WebBrowser.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Visible = false;
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			// 
			// axMotionPlayer1
			// 
			this.axMotionPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axMotionPlayer1.Name = "axMotionPlayer1";
			this.axMotionPlayer1.Visible = false;
			this.axMotionPlayer1.VideoEnd += new System.EventHandler(this.axMotionPlayer1_VideoEnd);
			this.axMotionPlayer1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.axMotionPlayer1_MouseDown);
			// 
			// axMotionCapture1
			// 
			this.axMotionCapture1.Name = "axMotionCapture1";
			this.axMotionCapture1.Size = new System.Drawing.Size(8, 8);
			this.axMotionCapture1.Visible = false;
			// 
			// BasePanel
			// 
			this.BasePanel.Controls.Add(this.BasePanel2);
			this.BasePanel.Controls.Add(this.hScrollBar1);
			this.BasePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BasePanel.Name = "BasePanel";
			this.BasePanel.Size = new System.Drawing.Size(400, 28);
			this.BasePanel.MouseEnter += new System.EventHandler(this.showControls_MouseEnter);
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Value = 50;
			this.hScrollBar1.Visible = false;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
			// 
			// BasePanel2
			// 
			this.BasePanel2.Controls.Add(this.SyncPoint);
			this.BasePanel2.Controls.Add(this.SyncBtn);
			this.BasePanel2.Controls.Add(this.panel2);
			this.BasePanel2.Controls.Add(this.panel3);
			this.BasePanel2.Controls.Add(this.ForwardBackMsecs);
			this.BasePanel2.Controls.Add(this.textBox1);
			this.BasePanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BasePanel2.Name = "BasePanel2";
			this.BasePanel2.Size = new System.Drawing.Size(400, 28);
			this.BasePanel2.MouseEnter += new System.EventHandler(this.showControls_MouseEnter);
			// 
			// SyncPoint
			// 
			this.SyncPoint.AutoSize = false;
			this.SyncPoint.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SyncPoint.Name = "SyncPoint";
			this.SyncPoint.TickStyle = System.Windows.Forms.TickStyle.None;
			this.SyncPoint.Scroll += new System.EventHandler(this.SyncPoint_Scroll);
			this.SyncPoint.MouseEnter += new System.EventHandler(this.showControls_MouseEnter);
			// 
			// SyncBtn
			// 
			this.SyncBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.SyncBtn.Name = "SyncBtn";
			this.SyncBtn.Size = new System.Drawing.Size(40, 28);
			this.SyncBtn.Text = "Sync";
			this.SyncBtn.Click += new System.EventHandler(this.SyncBtn_Click);
			// 
			// ForwardBackMsecs
			// 
			this.ForwardBackMsecs.Dock = System.Windows.Forms.DockStyle.Right;
			this.ForwardBackMsecs.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.ForwardBackMsecs.Name = "ForwardBackMsecs";
			this.ForwardBackMsecs.Size = new System.Drawing.Size(56, 20);
			// 
			// textBox1
			// 
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Right;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(80, 20);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.trackBar1);
			this.panel2.Controls.Add(this.BeginBtn);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(110, 28);
			// 
			// trackBar1
			// 
			this.trackBar1.AutoSize = false;
			this.trackBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
			// 
			// BeginBtn
			// 
			this.BeginBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.BeginBtn.Name = "BeginBtn";
			this.BeginBtn.Size = new System.Drawing.Size(24, 28);
			this.BeginBtn.Text = "[";
			this.BeginBtn.Click += new System.EventHandler(this.BeginBtn_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.trackBar3);
			this.panel3.Controls.Add(this.EndBtn);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(110, 28);
			// 
			// trackBar3
			// 
			this.trackBar3.AutoSize = false;
			this.trackBar3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trackBar3.Name = "trackBar3";
			this.trackBar3.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar3.Scroll += new System.EventHandler(this.trackBar3_Scroll);
			// 
			// EndBtn
			// 
			this.EndBtn.Dock = System.Windows.Forms.DockStyle.Right;
			this.EndBtn.Name = "EndBtn";
			this.EndBtn.Size = new System.Drawing.Size(24, 28);
			this.EndBtn.Text = "]";
			this.EndBtn.Click += new System.EventHandler(this.EndBtn_Click);
			// 
			// FillerPanel
			// 
			this.FillerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.FillerPanel.Name = "FillerPanel";
			this.FillerPanel.Size = new System.Drawing.Size(400, 4);
			this.FillerPanel.Visible = false;
			this.FillerPanel.MouseEnter += new System.EventHandler(this.showControls_MouseEnter);
			// 
			// UpDownSlider
			// 
			this.UpDownSlider.Name = "UpDownSlider";
			this.UpDownSlider.Value = 50;
			this.UpDownSlider.Visible = false;
			this.UpDownSlider.Scroll += new System.Windows.Forms.ScrollEventHandler(this.UpDownSlider_Scroll);
			// 
			// OverlayControls
			// 
			this.OverlayControls.AutoSize = false;
			this.OverlayControls.Maximum = 255;
			this.OverlayControls.Name = "OverlayControls";
			this.OverlayControls.Size = new System.Drawing.Size(120, 24);
			this.OverlayControls.TickStyle = System.Windows.Forms.TickStyle.None;
			this.OverlayControls.Value = 128;
			this.OverlayControls.Visible = false;
			this.OverlayControls.Scroll += new System.EventHandler(this.OverlayControls_Scroll);
			// 
			// NoLicensePanel
			// 
			this.NoLicensePanel.BackColor = System.Drawing.Color.Black;
			this.NoLicensePanel.Controls.Add(this.NoLicenseLabel);
			this.NoLicensePanel.Name = "NoLicensePanel";
			this.NoLicensePanel.Size = new System.Drawing.Size(400, 40);
			this.NoLicensePanel.Visible = false;
			// 
			// NoLicenseLabel
			// 
			this.NoLicenseLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NoLicenseLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.NoLicenseLabel.ForeColor = System.Drawing.Color.Red;
			this.NoLicenseLabel.Name = "NoLicenseLabel";
			this.NoLicenseLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// hideControlsTimer
			// 
			this.hideControlsTimer.Interval = 2000;
			this.hideControlsTimer.Tick += new System.EventHandler(this.hideControlsTimer_Tick);
			// 
			// PlayerControl
			// 
			this.Controls.Add(this.NoLicensePanel);
			this.Controls.Add(this.OverlayControls);
			this.Controls.Add(this.UpDownSlider);
			this.Controls.Add(this.videoPanel);
			this.Controls.Add(this.axMotionCapture1);
			this.Controls.Add(this.FillerPanel);
			this.Controls.Add(this.BasePanel);
			this.Controls.Add(this.menuStrip1);
			this.Name = "PlayerControl";
			this.Size = new System.Drawing.Size(400, 320);
			this.Resize += new System.EventHandler(this.UserControl1_Resize);
			this.menuStrip1.ResumeLayout(false);
			this.videoPanel.ResumeLayout(false);
			this.BasePanel.ResumeLayout(false);
			this.BasePanel2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.NoLicensePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem FileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ExportToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem grabPictureToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem overlayMicroPlayer2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem internetToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ViewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem Grid;
		private System.Windows.Forms.ToolStripMenuItem flipVideoToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem FullScreen;
		private System.Windows.Forms.ToolStripMenuItem controlPanelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem strobeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lineWidthToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fontSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem EnterFixedDistance;
		private System.Windows.Forms.ToolStripMenuItem configureDistanceMeasurementToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rawVideoToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem AdvancedSettingsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem Deint;
		private System.Windows.Forms.ToolStripMenuItem useHWAccelerationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem QuicktimeHack;
		private System.Windows.Forms.Panel videoPanel;
		private System.Windows.Forms.WebBrowser WebBrowser;
		private System.Windows.Forms.PictureBox pictureBox1;
		private MotionControl.MotionPlayer axMotionPlayer1;
		public MotionCapture2010.MotionCapture2010 axMotionCapture1;
		private System.Windows.Forms.Panel BasePanel;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.Panel BasePanel2;
		private System.Windows.Forms.TrackBar SyncPoint;
		private System.Windows.Forms.Button SyncBtn;
		private System.Windows.Forms.NumericUpDown ForwardBackMsecs;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Button BeginBtn;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TrackBar trackBar3;
		private System.Windows.Forms.Button EndBtn;
		private System.Windows.Forms.Panel FillerPanel;
		private System.Windows.Forms.VScrollBar UpDownSlider;
		private System.Windows.Forms.TrackBar OverlayControls;
		private System.Windows.Forms.Panel NoLicensePanel;
		private System.Windows.Forms.Label NoLicenseLabel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Timer hideControlsTimer;
	}
}
