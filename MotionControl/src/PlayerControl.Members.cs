using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace MotionControl
{
	public partial class PlayerControl
	{
		public class PlayControlFileInfoClass
		{
			public string filename = "";
			public double startMoment;	// seconds
			public double endMoment;
		}

		#region delegates and events
		public delegate void LogMessage(string sender, string message);
		public delegate void FileOpenRequested(object sender, PlayControlFileInfoClass e);
		public delegate void FileOpened(object sender, EventArgs e);
		public delegate void FileClosed(object sender, EventArgs e);
		public delegate void WillOpenFile(object sender, PlayControlFileInfoClass e);
		public delegate void GrabPictureRequested(object sender, Image picture);
		public delegate void FileModified(object sender, PlayControlFileInfoClass e);
		public delegate void FileConvertRequest(object sender, PlayControlFileInfoClass e);
		public delegate void FileTrimRequest(object sender, PlayControlFileInfoClass e);
		public delegate void FileOverlayRequest(object sender, PlayControlFileInfoClass e);
		public delegate void FileCloseRequested(object sender, PlayControlFileInfoClass e);
		public delegate void DockEvent(object sender, bool docked);
		public delegate void AboutEvent(object sender);
		public delegate void ShowControlsEvent(object sender);
		public delegate void Strobe(object sender);
		public delegate void VideoMouseDown(object sender, MouseEventArgs e);
		public delegate void VideoMouseUp(object sender, MouseEventArgs e);
		public delegate void VideoMouseDoubleClick(object sender, MouseEventArgs e);
		public delegate void MicroplayerSelected(object sender);
		public delegate void NeedSelectTool(object sender);
		public delegate void MenuSelected(object sender, ToolStripMenuItem menuItem);
		public delegate void LessonCompressionProgressEvent(object sender, int percent);
		public delegate void LessonCompressionCompleteEvent(object sender, EventArgs e);

		public event FileOpenRequested FileOpenRequestedEvent;
		public event FileOpened OpenFileEvent;
		public event FileClosed FileClosedEvent;
		public event WillOpenFile WillOpenFileEvent;
		public event GrabPictureRequested GrabPictureEvent;
		public event FileModified FileModifiedEvent;
		public event FileConvertRequest FileConvertEvent;
		public event FileTrimRequest FileTrimEvent;
		public event FileOverlayRequest FileOverlayEvent;
		public event FileCloseRequested FileCloseRequestedEvent;
		public event DockEvent DockEventEvent;
		public event AboutEvent AboutEventEvent;
		public event ShowControlsEvent ShowControlsEventEvent;
		public event Strobe StrobeEvent;
		public event VideoMouseDown VideoMouseDownEvent;
		public event VideoMouseDown VideoMouseMoveEvent;
		public event VideoMouseUp VideoMouseUpEvent;
		public event VideoMouseDoubleClick VideoMouseDoubleClickEvent;
		public event MicroplayerSelected MicroplayerSelectedEvent;
		public event NeedSelectTool NeedSelectToolEvent;
		public event MenuSelected MenuSelectedEvent;
		public event LessonCompressionProgressEvent lessonCompressionProgress;
		public event LessonCompressionCompleteEvent lessonCompressionComplete;
		#endregion

		#region fields
		public VectorSpace.Canvas vs = new VectorSpace.Canvas();
		public MotionCapture2010.MotionCapture2010 motionCapture;
		CaptureControl.CaptureControl _captureCtl;
		System.Windows.Forms.MenuItem honorTimingsContextMenuItem;
		FixedDistanceForm fdform;
		CalibrateForm cbform;
		MotionPlayer overlayPlayer;
		Image originalImage;
		Form undockForm;
		Control dockParent;
		DateTime lastTemporalUpdate = DateTime.Now;
		string lessonOutput = "";
		string currentDrawingTool = "none";
		Color currentColor = Color.Red;
		public string lessonProfile = "";
		public string rebrandingFolder = "";
		public string defaultFolder = "";
		public Uri Url;
		public bool autoHideControls = true;
		public double masterVideoPosition;
		double masterVideoBeginPos, _SyncMoment, overlayPosition, _zoom = 1.0;
		int _volume = 80, _alphaLevel = -1, OrigMenuHeight;
		bool permitEliteFeatures, _videoIsPlaying, _enableSyncSlider = true, _PreventAllPanelsFromShowing;
		bool inDigitalZoom, OverlayOpen, WebBrowserActive, processingVideoEnd;
		#endregion

		public PlayerControl()
		{
			InitializeComponent();
			OrigMenuHeight = menuStrip1.Height;
			vs.CanvasChanged += new VectorSpace.CanvasChangedHandler(vs_CanvasChanged);
			for (int w = 1; w <= 10; w++)
				lineWidthToolStripMenuItem.DropDownItems.Add(w.ToString(), null, new EventHandler(lineWidth_Click));
		}

		#region properties
		public CaptureControl.CaptureControl captureCtl
		{
			get { return _captureCtl; }
			set { if (_captureCtl == value) return; _captureCtl = value; initCaptureControl(); }
		}
		public string currentVideoFile { get { return axMotionPlayer1.MPL_videoFileName; } }
		public int numFrames { get { return axMotionPlayer1.MPL_NumFrames; } }
		public double frameLenMS { get { return axMotionPlayer1.MPL_FrameLenMS; } }
		public double currentPos { get { return axMotionPlayer1.MPL_CurrentPos; } }
		public bool playerIsPlaying { get { return axMotionPlayer1.MPL_IsPlaying; } }
		// the in and out points of the clip are the two range sliders
		public int BeginFrame
		{
			get { return trackBar1.Value; }
			set { trackBar1.Value = Math.Max(trackBar1.Minimum, Math.Min(trackBar1.Maximum, value)); }
		}
		public int EndFrame
		{
			get { return trackBar3.Value; }
			set { trackBar3.Value = Math.Max(trackBar3.Minimum, Math.Min(trackBar3.Maximum, value)); }
		}
		// paused, the frame with its drawings shows in pictureBox1; playing, the player shows
		public bool videoIsPlaying
		{
			get { return _videoIsPlaying; }
			set
			{
				_videoIsPlaying = value;
				paintTheControl(true);
			}
		}
		public double zoom
		{
			get { return _zoom; }
			set { _zoom = Math.Max(1.0, Math.Min(8.0, value)); resizePlayerControl(); }
		}
		public float drawingWidth
		{
			get { return vs.LineWidth; }
			set { vs.LineWidth = value; }
		}
		bool honorDrawingTimings
		{
			get { return vs.TemporalRendering; }
			set
			{
				vs.TemporalRendering = value;
				if (honorTimingsContextMenuItem != null)
					honorTimingsContextMenuItem.Checked = !value;
				paintTheControl(false);
			}
		}
		bool polyActive { get { return vs.PolyActive; } }
		// this player's camera is previewing or recording
		bool CameraIsShowing { get { return motionCapture != null && motionCapture.MCAP_CaptureState >= MotionCapture2010.MotionCapture2010.MCAP_CAPTURE_STATE.Previewing; } }
		public int alphaLevel
		{
			get { return _alphaLevel; }
			set { _alphaLevel = value; if (motionCapture != null) motionCapture.MCAP_AlphaLevel = value; }
		}
		public int volume
		{
			get { return _volume; }
			set { _volume = value; axMotionPlayer1.MPL_SetVolume(value); }
		}
		public bool mediaPlayerMode
		{
			set { menuStrip1.Visible = !value; }
		}
		#endregion

		#region file
		public bool OpenFile(string fileName)
		{
			PlayControlFileInfoClass fi = new PlayControlFileInfoClass() { filename = fileName };
			WillOpenFileEvent?.Invoke(this, fi);
			Stop();
			Close();
			if (!axMotionPlayer1.MPL_Open(fileName))
			{
				OnLogMessage("MPL" + Tag, "cannot play " + fileName);
				FileConvertEvent?.Invoke(this, fi);
				return false;
			}
			trackBar1.Maximum = trackBar3.Maximum = SyncPoint.Maximum = numFrames;
			trackBar1.Value = SyncPoint.Value = 0;
			trackBar3.Value = numFrames;
			SetFrame(0);
			videoIsPlaying = false;
			OpenFileEvent?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public PlayControlFileInfoClass getFileInfo()
		{
			return new PlayControlFileInfoClass() { filename = currentVideoFile, startMoment = BeginFrame * frameLenMS / 1000, endMoment = EndFrame * frameLenMS / 1000 };
		}

		// a lesson and its narration recompressed whole with the lesson profile; an unreadable lesson completes at once
		public void CompressLesson(string lessonFileName, string outputFilename)
		{
			lessonOutput = outputFilename;
			if (File.Exists(lessonProfile))
				axMotionCapture1.MCAP_SilentWMVProfile = lessonProfile;
			axMotionCapture1.MCAP_TrimFile(lessonFileName, lessonFileName + ".wav", outputFilename, 0, int.MaxValue);
			using (MotionPlayer lesson = new MotionPlayer())
				if (!lesson.MPL_Open(lessonFileName))
					axMotionCapture1_TrimComplete(axMotionCapture1, EventArgs.Empty);
		}

		void axMotionCapture1_TrimProgress(object sender, EventArgs e)
		{
			lessonCompressionProgress?.Invoke(this, axMotionCapture1.MCAP_TrimProgress);
		}

		void axMotionCapture1_TrimComplete(object sender, EventArgs e)
		{
			lessonCompressionComplete?.Invoke(this, e);
			if (File.Exists(lessonOutput))
				FileModifiedEvent?.Invoke(this, new PlayControlFileInfoClass() { filename = lessonOutput });
		}

		void ProcessOverlay(string fname)
		{
			if (overlayPlayer != null)
				overlayPlayer.Dispose();
			overlayPlayer = null;
			OverlayOpen = false;
			if (fname != "" && File.Exists(fname))
			{
				overlayPlayer = new MotionPlayer();
				OverlayOpen = overlayPlayer.MPL_Open(fname);
			}
			ShowHideControls(true);
			paintTheControl(true);
		}
		#endregion

		#region painting, zoom and pan
		public void paintTheControl(bool grabFrame)
		{
			bool paused = currentVideoFile != "" && !axMotionPlayer1.MPL_IsPlaying;
			axMotionPlayer1.Visible = currentVideoFile != "" && !paused;
			pictureBox1.Visible = paused;
			if (!paused || pictureBox1.Width < 1 || pictureBox1.Height < 1)
				return;
			if (grabFrame || originalImage == null)
			{
				Image frame = axMotionPlayer1.MPL_GetFrameAsIPic();
				if (frame != null)
				{
					if (originalImage != null)
						originalImage.Dispose();
					originalImage = frame;
				}
			}
			SizeF f = frameSize();
			Bitmap bmp = new Bitmap(pictureBox1.Width, pictureBox1.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			using (Matrix m = frameToScreen())
			{
				g.Clear(Color.Black);
				g.Transform = m;
				if (originalImage != null)
				{
					PointF[] corners = flipVideoToolStripMenuItem.Checked ? new[] { new PointF(f.Width, 0), new PointF(0, 0), new PointF(f.Width, f.Height) } : new[] { new PointF(0, 0), new PointF(f.Width, 0), new PointF(0, f.Height) };
					using (Image shown = Deint.Checked ? deinterlace(originalImage) : null)
						g.DrawImage(shown ?? originalImage, corners);
				}
				if (OverlayOpen)
				{
					overlayPosition = axMotionPlayer1.MPL_CurrentPos;
					overlayPlayer.MPL_SetPos(overlayPosition);
					using (Image over = overlayPlayer.MPL_GetFrameAsIPic())
					using (ImageAttributes ia = new ImageAttributes())
						if (over != null)
						{
							ia.SetColorMatrix(new ColorMatrix() { Matrix33 = OverlayControls.Value / 255f });
							g.DrawImage(over, new Rectangle(0, 0, (int)f.Width, (int)f.Height), 0, 0, over.Width, over.Height, GraphicsUnit.Pixel, ia);
						}
				}
				if (Grid.Checked)
					for (int i = 1; i < 10; i++)
					{
						g.DrawLine(Pens.Gray, f.Width * i / 10, 0, f.Width * i / 10, f.Height);
						g.DrawLine(Pens.Gray, 0, f.Height * i / 10, f.Width, f.Height * i / 10);
					}
				if (!rawVideoToolStripMenuItem.Checked)
					vs.Draw(g);
			}
			Image old = pictureBox1.Image;
			pictureBox1.Image = bmp;
			if (old != null)
				old.Dispose();
		}

		// each odd line of the frame repeats the even line above it
		static Bitmap deinterlace(Image frame)
		{
			Bitmap b = new Bitmap(frame);
			BitmapData d = b.LockBits(new Rectangle(Point.Empty, b.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte[] row = new byte[d.Stride];
			for (int y = 1; y < b.Height; y += 2)
			{
				System.Runtime.InteropServices.Marshal.Copy(d.Scan0 + (y - 1) * d.Stride, row, 0, row.Length);
				System.Runtime.InteropServices.Marshal.Copy(row, 0, d.Scan0 + y * d.Stride, row.Length);
			}
			b.UnlockBits(d);
			return b;
		}

		SizeF frameSize()
		{
			if (axMotionPlayer1.MPL_VideoWidth > 0 && axMotionPlayer1.MPL_VideoHeight > 0)
				return new SizeF(axMotionPlayer1.MPL_VideoWidth, axMotionPlayer1.MPL_VideoHeight);
			return new SizeF(Math.Max(1, pictureBox1.Width), Math.Max(1, pictureBox1.Height));
		}

		// frame pixels to pictureBox1: fitted, zoomed, and panned by the two bars
		Matrix frameToScreen()
		{
			SizeF f = frameSize();
			float s = Math.Min(pictureBox1.Width / f.Width, pictureBox1.Height / f.Height) * (float)zoom;
			return new Matrix(s, 0, 0, s, panOffset(pictureBox1.Width, f.Width * s, hScrollBar1), panOffset(pictureBox1.Height, f.Height * s, UpDownSlider));
		}

		static float panOffset(float view, float size, ScrollBar bar)
		{
			return size <= view ? (view - size) / 2 : -(size - view) * bar.Value / Math.Max(1, bar.Maximum);
		}

		MouseEventArgs toFrame(MouseEventArgs e)
		{
			PointF[] p = { e.Location };
			using (Matrix m = frameToScreen())
			{
				m.Invert();
				m.TransformPoints(p);
			}
			return new MouseEventArgs(e.Button, e.Clicks, (int)Math.Round(p[0].X), (int)Math.Round(p[0].Y), e.Delta);
		}

		void zoomIn()
		{
			zoom = zoom + 0.5;
		}

		void zoomOut()
		{
			zoom = zoom - 0.5;
		}

		void resizePlayerControl()
		{
			bool zoomed = zoom > 1.0;
			hScrollBar1.Visible = zoomed;
			if (BasePanel.Height > 0)
				BasePanel.Height = BasePanel2.Height + (zoomed ? hScrollBar1.Height : 0);
			UpDownSlider.SetBounds(videoPanel.Right - UpDownSlider.Width, videoPanel.Top, UpDownSlider.Width, videoPanel.Height);
			UpDownSlider.Visible = zoomed && BasePanel.Height > 0;
			OverlayControls.Location = videoPanel.Location;
			paintTheControl(false);
		}

		void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			paintTheControl(false);
		}

		void UpDownSlider_Scroll(object sender, ScrollEventArgs e)
		{
			paintTheControl(false);
		}

		void OverlayControls_Scroll(object sender, EventArgs e)
		{
			paintTheControl(false);
		}

		void repaint_Click(object sender, EventArgs e)
		{
			paintTheControl(false);
		}
		#endregion

		#region position and sync
		void updateVideoDetails()
		{
			toolTip1.SetToolTip(SyncPoint, Translator.Translate.translate("SyncSlider") + " " + axMotionPlayer1.MPL_CurrentFrame + " / " + numFrames);
		}

		// the sync moment is how far this player runs ahead of the master
		public void recalculateSyncMoment()
		{
			_SyncMoment = SyncPoint.Value * frameLenMS - masterVideoPosition;
		}

		void processSliders()
		{
			recalculateSyncMoment();
			SetFrame(SyncPoint.Value);
			onSyncPositionChanged();
		}

		void SyncPoint_Scroll(object sender, EventArgs e)
		{
			processSliders();
		}

		void SyncBtn_Click(object sender, EventArgs e)
		{
			setMomentOfInterestToCurrentFrame();
		}

		void BeginBtn_Click(object sender, EventArgs e)
		{
			BeginFrame = axMotionPlayer1.MPL_CurrentFrame;
		}

		void EndBtn_Click(object sender, EventArgs e)
		{
			EndFrame = axMotionPlayer1.MPL_CurrentFrame;
		}

		void trackBar1_Scroll(object sender, EventArgs e)
		{
			SetFrame(trackBar1.Value);
		}

		void trackBar3_Scroll(object sender, EventArgs e)
		{
			SetFrame(trackBar3.Value);
		}
		#endregion

		#region mouse
		public bool noContextMenu;	// the context menu the next right click would open stays shut

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x7B && noContextMenu)	// WM_CONTEXTMENU
				noContextMenu = false;
			else
				base.WndProc(ref m);
		}

		void handleMouseDown(MouseEventArgs e)
		{
			MicroplayerSelectedEvent?.Invoke(this);
			VideoMouseDownEvent?.Invoke(this, e);
			if (e.Clicks == 2)
			{
				VideoMouseDoubleClickEvent?.Invoke(this, e);
				if (currentDrawingTool.ToLower() != "select")
					NeedSelectToolEvent?.Invoke(this);
			}
			vs.MouseDown(e);
		}

		void handleMouseMove(MouseEventArgs e)
		{
			VideoMouseMoveEvent?.Invoke(this, e);
			vs.MouseMove(e);
		}

		void handleMouseUp(MouseEventArgs e)
		{
			VideoMouseUpEvent?.Invoke(this, e);
			vs.MouseUp(e);
		}

		// a click on the playing video selects the player
		void axMotionPlayer1_MouseDown(object sender, MouseEventArgs e)
		{
			MicroplayerSelectedEvent?.Invoke(this);
			VideoMouseDownEvent?.Invoke(this, e);
		}

		void pictureBox1_MouseDown(object sender, MouseEventArgs e)
		{
			handleMouseDown(toFrame(e));
		}

		void pictureBox1_MouseMove(object sender, MouseEventArgs e)
		{
			if (BasePanel.Height == 0)
				ShowHideControls(true);
			hideControlsTimer.Enabled = false;
			ShowHideControls(false);
			handleMouseMove(toFrame(e));
		}

		void pictureBox1_MouseUp(object sender, MouseEventArgs e)
		{
			handleMouseUp(toFrame(e));
		}

		void showControls_MouseEnter(object sender, EventArgs e)
		{
			if (BasePanel.Height == 0 || menuStrip1.Height < OrigMenuHeight)
				ShowHideControls(true);
			hideControlsTimer.Enabled = false;
		}

		void hideControlsTimer_Tick(object sender, EventArgs e)
		{
			hideControlsTimer.Enabled = false;
			menuStrip1.Height = 4;
			BasePanel.Height = 0;
			UpDownSlider.Visible = false;
			OverlayControls.Visible = false;
			FillerPanel.Visible = true;
		}
		#endregion

		#region menus
		void OnMenuSelected(ToolStripMenuItem item)
		{
			MenuSelectedEvent?.Invoke(this, item);
		}

		// after a change of language: each caption of the menus, the items added to them and the context menu in the new one
		public void translateMenus(Func<string, string> translate)
		{
			Action<ToolStripItemCollection> strip = null;
			strip = items => { foreach (ToolStripItem i in items) { i.Text = translate(i.Text); if (i is ToolStripMenuItem m) strip(m.DropDownItems); } };
			Action<Menu.MenuItemCollection> menu = null;
			menu = items => { foreach (MenuItem i in items) { i.Text = translate(i.Text); menu(i.MenuItems); } };
			strip(menuStrip1.Items);
			if (ContextMenu != null)
				menu(ContextMenu.MenuItems);
			ProcessTranslation();
		}

		void ContextMenuClicked(object sender, EventArgs e)
		{
			ShowHideDrawing(((System.Windows.Forms.MenuItem)sender).Text);
		}

		void openToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog d = new OpenFileDialog() { InitialDirectory = defaultFolder, Filter = "Video|*.avi;*.wmv;*.mp4;*.mov|*.*|*.*" })
			{
				if (d.ShowDialog(this) != DialogResult.OK)
					return;
				if (FileOpenRequestedEvent != null)
					FileOpenRequestedEvent(this, new PlayControlFileInfoClass() { filename = d.FileName });
				else
					OpenFile(d.FileName);
			}
		}

		// the file is asked to close everywhere it shows, then closed here
		void fileClose_Click(object sender, EventArgs e)
		{
			FileCloseRequestedEvent?.Invoke(this, getFileInfo());
			closeToolStripMenuItem_Click(sender, e);
			FileClosedEvent?.Invoke(this, EventArgs.Empty);
		}

		void ExportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (currentVideoFile != "")
				FileTrimEvent?.Invoke(this, getFileInfo());
		}

		void grabPictureToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (pictureBox1.Image != null)
				GrabPictureEvent?.Invoke(this, new Bitmap(pictureBox1.Image));
		}

		void overlayMicroPlayer2ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FileOverlayEvent?.Invoke(this, getFileInfo());
		}

		void internetToolStripMenuItem_Click(object sender, EventArgs e)
		{
			WebBrowserActive = internetToolStripMenuItem.Checked && Url != null;
			if (WebBrowserActive)
				WebBrowser.Url = Url;
			WebBrowser.Visible = WebBrowserActive;
			WebBrowser.BringToFront();
		}

		void helpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string help = Path.Combine(rebrandingFolder, "help.htm");
			if (!File.Exists(help))
				return;
			WebBrowserActive = true;
			WebBrowser.Url = new Uri(Path.GetFullPath(help));
			WebBrowser.Visible = true;
			WebBrowser.BringToFront();
		}

		void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AboutEventEvent?.Invoke(this);
		}

		void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		void controlPanelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowControlsEventEvent?.Invoke(this);
		}

		void strobeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			StrobeEvent?.Invoke(this);
		}

		void FullScreen_Click(object sender, EventArgs e)
		{
			processDock(!FullScreen.Checked);
			if (undockForm != null && FullScreen.Checked)
			{
				undockForm.FormBorderStyle = FormBorderStyle.None;
				undockForm.Bounds = Screen.FromControl(undockForm).Bounds;	// as maximised, also where no window manager maximises
				undockForm.WindowState = FormWindowState.Maximized;
			}
			DockEventEvent?.Invoke(this, !FullScreen.Checked);
		}

		void lineWidth_Click(object sender, EventArgs e)
		{
			drawingWidth = float.Parse(((ToolStripItem)sender).Text);
			foreach (ToolStripMenuItem mi in lineWidthToolStripMenuItem.DropDownItems)
				mi.Checked = mi == sender;
		}

		void fontSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (ColorDialog d = new ColorDialog() { Color = currentColor })
				if (d.ShowDialog(this) == DialogResult.OK)
					setDrawingColor(d.Color);
		}

		void useHWAccelerationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (motionCapture != null)
				motionCapture.MCAP_UseHWAcceleration = useHWAccelerationToolStripMenuItem.Checked;
		}

		void configureDistanceMeasurementToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (cbform == null)
				cbform = new CalibrateForm();
			if (cbform.ShowDialog(this) == DialogResult.OK)
				vs.Calibrate(cbform.KnownDistance.Text);
		}

		void EnterFixedDistance_Click(object sender, EventArgs e)
		{
			if (fdform == null)
				fdform = new FixedDistanceForm();
			if (fdform.ShowDialog(this) == DialogResult.OK)
				vs.Calibrate((float)fdform.Pixels.Value, fdform.KnownDistance.Text);
		}

		// undocked, the player sits in a window of its own; closing that window docks it back
		void processDock(bool DockIt)
		{
			if (DockIt && undockForm != null)
			{
				Form f = undockForm;
				undockForm = null;
				Parent = dockParent;
				f.Close();
			}
			else if (!DockIt && undockForm == null)
			{
				dockParent = Parent;
				undockForm = new Form() { Size = Size, Text = Name };
				undockForm.FormClosing += delegate(object s, FormClosingEventArgs a) { if (undockForm != null) { undockForm = null; Parent = dockParent; FullScreen.Checked = false; } };
				Parent = undockForm;
				undockForm.Show();
			}
		}
		#endregion
	}
}
