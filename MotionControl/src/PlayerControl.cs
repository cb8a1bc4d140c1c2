/*
 * Wraps a video playback component (axMotionPlayer1), a vector drawing layer (vs) and an optional
 * camera capture control in one Windows Forms user control. Outside callers drive playback,
 * panning, drawing tool and color choice, menu setup and translated captions through its public
 * methods. SetFrame, SetPos and SetPosRelativeToSync all route through handleSetMoment, so the
 * player position, the drawing layer's current moment and the painted frame stay in step. Shared
 * state includes the sync slider with its _SyncMoment offset, the license flag stored by
 * addToContextMenu that gates the drawing-timing commands, and guard flags that stop zoom and
 * video-end handling from re-entering. Results are reported outward through the playback-ended,
 * sync-changed and log-message events.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;


using VectorSpace;


using CaptureControl;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using Microsoft.Win32;

using Translator;

using System.Timers;


namespace MotionControl
{
	public partial class PlayerControl : System.Windows.Forms.UserControl
	{
        #region variable declarations

		#region events
			/// <summary>
			/// Raised by onVideoEnd when the player reports the end of the video; onVideoEnd blocks
			/// nested raises while a handler is still running.
			/// </summary>
			public delegate void VideoPlaybackEndedEvent(object sender);
			public event VideoPlaybackEndedEvent VideoPlaybackEnded = null;

			/// <summary>
			/// Raised by onSyncPositionChanged; the event field stays null until something
			/// subscribes, and onSyncPositionChanged checks for that.
			/// </summary>
			public delegate void SyncPositionChanged(object sender);
			public event SyncPositionChanged SyncPositionChangedEvent = null;

			/// <summary>
			/// Raised through OnLogMessage; capture-control messages arrive here with a sender
			/// label of "CAM" plus this control's Tag.
			/// </summary>
			[Category("Action"),
			Description("Fires when a message needs to be sent to the logger")]
			public event LogMessage LogMessageEvent = null;
		#endregion

		#endregion

		#region public directives
		/// <summary>
		/// Runs the Timing submenu commands against the selected shape. Show-now sets the start to
		/// the current player position with an unbounded duration, hide-now sets the end, and
		/// always spans 0 to float.MaxValue; the control is then redrawn.
		/// </summary>
		public void ShowHideDrawing(string command)
		{
			// Without the license flag set by addToContextMenu, every command is refused with a
			// message.
			if (!permitEliteFeatures)
			{
				MessageBox.Show(Translate.translate("FeatureNotIncluded"));
				return;
			}

			// The "show all" command only toggles the flag.
			if ( command.ToLower().Equals(Translate.translate("ShowAllDrawings").ToLower()) )
			{
				// The toggle runs before the selection check, so show-all flips the flag even when
				// no shape is selected.
				honorDrawingTimings = !honorDrawingTimings;
			}
		
			VectorSpace.IEditableShape selectedShape = vs.GetSelectedShape();
			if ( selectedShape == null )
				return;	// nothing to do

			// Any other command switches timing back on, so a shape given a start or end moment is
			// shown and hidden at those times.
			if ( !command.ToLower().Equals(Translate.translate("ShowAllDrawings").ToLower()) )
				honorDrawingTimings = true;
			if ( command.ToLower().Equals(Translate.translate("ShowDrawingNow").ToLower()) )
			{
				selectedShape.SetStartMoment((float)(axMotionPlayer1.MPL_GetPos()));
				selectedShape.SetDuration(float.MaxValue);
			}
			else if ( command.ToLower().Equals(Translate.translate("HideDrawingNow").ToLower()) )
			{
				selectedShape.SetEndMoment((float)(axMotionPlayer1.MPL_GetPos()));
			}
			else if ( command.ToLower().Equals(Translate.translate("ShowDrawingAlways").ToLower()) )
			{
				selectedShape.SetStartMoment(0);
				selectedShape.SetEndMoment(float.MaxValue);
			}


			vs.Redraw(); // namely to hide
			paintTheControl(true);
		}

		/// <summary>
		/// Adds the caller's items to the context menu, or creates the menu from them, then appends
		/// a Timing submenu and an advanced submenu. Also stores the license flag used by
		/// ShowHideDrawing.
		/// </summary>
		public void addToContextMenu(System.Windows.Forms.MenuItem[] newMenu, bool HaveEliteLicense)
		{
			if (this.ContextMenu == null)
			{
				this.ContextMenu = new System.Windows.Forms.ContextMenu(newMenu); // send a copy of the menu items
			}
			else
			{
				this.ContextMenu.MenuItems.AddRange(newMenu);		// add the explorer's context menu items
			}

			permitEliteFeatures = HaveEliteLicense;

			// The four timing items all go to ContextMenuClicked, which tells them apart by their
			// translated text; ShowHideDrawing compares against these same translation keys.
			System.Windows.Forms.MenuItem[] miItems = new System.Windows.Forms.MenuItem[]{
																							  new System.Windows.Forms.MenuItem(Translate.translate("ShowDrawingAlways"), new System.EventHandler(this.ContextMenuClicked)),
																							  new System.Windows.Forms.MenuItem(Translate.translate("ShowDrawingNow"), new System.EventHandler(this.ContextMenuClicked)),
																							  new System.Windows.Forms.MenuItem(Translate.translate("HideDrawingNow"), new System.EventHandler(this.ContextMenuClicked)),
																							  new System.Windows.Forms.MenuItem(Translate.translate("ShowAllDrawings"), new System.EventHandler(this.ContextMenuClicked))
																						  };
			// Keeps a reference to the show-all item, the fourth entry, so its check mark can be
			// updated elsewhere.
			honorTimingsContextMenuItem = miItems[3];

			System.Windows.Forms.MenuItem[] advancedItems = new System.Windows.Forms.MenuItem[] 
			{
				new MenuItem(Translate.translate("CalibrateDistanceMeasurement"), new System.EventHandler(this.configureDistanceMeasurementToolStripMenuItem_Click))
			};

			System.Windows.Forms.MenuItem[] newItems = new System.Windows.Forms.MenuItem[]
			{
				new System.Windows.Forms.MenuItem(Translate.translate("Timing"), miItems),
				new System.Windows.Forms.MenuItem(Translate.translate("advanced"), advancedItems)
			};


			// Without the license the timing items stay visible but disabled. Temporal rendering
			// starts off in both branches.
			if ( !permitEliteFeatures )
			{
				foreach (System.Windows.Forms.MenuItem mi in miItems)
					mi.Enabled = false;

				vs.TemporalRendering = false;
			}
			else
			{
				miItems[3].Checked = false;
				vs.TemporalRendering = false;
			}

			this.ContextMenu.MenuItems.AddRange(newItems);
		}


		/// <summary>
		/// Connects the capture component to this control: alpha level, trim and log events, mouse
		/// input and the transparent color. Does nothing while motionCapture is null. Each call
		/// adds the handlers again, so calling it twice would deliver every event twice.
		/// </summary>
		public void initCaptureControl()
		{
			if (motionCapture == null)
				return;

			motionCapture.MCAP_AlphaLevel = _alphaLevel;
			axMotionCapture1.TrimComplete += new MotionCapture2010.MotionCapture2010.TrimCompleteEvent(axMotionCapture1_TrimComplete);
			axMotionCapture1.TrimProgress += new MotionCapture2010.MotionCapture2010.TrimProgressEvent(axMotionCapture1_TrimProgress);
			motionCapture.LogMessageEvent += new MotionCapture2010.MotionCapture2010.LogMessage(motionCapture_LogMessageEvent);

							
			this.motionCapture.MouseDown	   += new MouseEventHandler(motionCapture_MouseDown);
			this.motionCapture.MouseMove	   += new MouseEventHandler(motionCapture_MouseMove);
			this.motionCapture.MouseUp		   += new MouseEventHandler(motionCapture_MouseUp);
			// The drawing layer's clear color becomes the capture overlay's transparent color, so
			// areas with nothing drawn let the camera image show through.
			motionCapture.MCAP_TransparentColor = System.Drawing.ColorTranslator.ToWin32(vs.Settings.ClearColor);

			captureCtl.DigitalZoomNeeded += new CaptureControl.CaptureControl.ZoomEvent(captureCtl_DigitalZoomNeeded);
		}


		/// <summary>
		/// Turns a zoom request from the capture control into one zoom step. A positive amount
		/// zooms in; zero or any negative amount zooms out. The flag drops requests that arrive
		/// while a zoom is still running.
		/// </summary>
		private void captureCtl_DigitalZoomNeeded(object sender, int zoomAmount)
		{
			if (inDigitalZoom)
				return;

			inDigitalZoom = true;
			if (zoomAmount > 0)
				zoomIn();
			else
				zoomOut();
			inDigitalZoom = false;
		}

		


		/// <summary>
		/// The mouse handlers pass capture-surface events to the same handlers the player surface
		/// uses, so drawing works the same over live camera video.
		/// </summary>
		void motionCapture_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			handleMouseUp(e);
		}

		void motionCapture_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			handleMouseMove(e);
		}

		void motionCapture_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			handleMouseDown(e);
		}


		public void createMenuItem(string whichMenu, string menuText)
		{
			createMenuItem(whichMenu, menuText, -1);
		}

		/// <summary>
		/// Adds a menu item to the File, View or Settings menu; the name is matched without regard
		/// to case. An index of -1 appends the item, and any other index inserts at that position.
		/// With an unknown menu name, the item is built but never attached.
		/// </summary>
		public void createMenuItem(string whichMenu, string menuText, int index)
		{
			ToolStripMenuItem newMenu = new ToolStripMenuItem(menuText);
			newMenu.Click += new System.EventHandler(this.genericMenu_Click);
			ToolStripMenuItem menuToUse = null;
			switch (whichMenu.ToLower())
			{
				case "file":
					menuToUse = FileToolStripMenuItem;
					break;
				case "view":
					menuToUse = ViewToolStripMenuItem;
					// View and Settings items toggle their own check mark on click; File items do
					// not.
					newMenu.CheckOnClick = true;
					break;

				case "settings":
					menuToUse = settingsToolStripMenuItem;
					newMenu.CheckOnClick = true;
					break;
			}

			if (menuToUse != null)
			{
				if (index == -1)
					menuToUse.DropDownItems.Add(newMenu);
				else
					menuToUse.DropDownItems.Insert(index, newMenu);
			}
		}

		/// <summary>
		/// Every item made by createMenuItem ends up here and is passed to OnMenuSelected as the
		/// clicked ToolStripMenuItem.
		/// </summary>
		private void genericMenu_Click(object sender, EventArgs e)
		{
			OnMenuSelected((ToolStripMenuItem)sender);
		}

		public void setDrawingHandleSize(System.Drawing.SizeF handleSize)
		{
            vs.Settings.HandleSize = handleSize;
		}

		public void SendKeys(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			vs.KeyPress(sender, e);
		}
		
		void vs_CanvasChanged()
		{
			
			paintTheControl(false);
		}

		/// <summary>
		/// Shows the no-license state. The drawing layer is darkened when darkenAlso is set, raw
		/// video mode is unchecked and disabled, and the notice panel spans the full width from the
		/// vertical midpoint down.
		/// </summary>
		public void handleNoLicense(string currentDrawingTool, bool darkenAlso)
		{
			vs.forceDistraction = darkenAlso;
			vs.Redraw();

			rawVideoToolStripMenuItem.Checked = false;
			rawVideoToolStripMenuItem.Enabled = false;

			NoLicensePanel.Visible = true;
			NoLicensePanel.Left = 0;
			NoLicensePanel.Top = this.Height / 2;
			NoLicensePanel.Width = this.Width;
			NoLicensePanel.BringToFront();
		}


		public void setDrawingColor(System.Drawing.Color theColor)
		{
			currentColor = theColor;
			vs.SetColor(theColor);
		}

		/// <summary>
		/// Maps a tool name, matched without regard to case, onto a ToolType. Unknown names select
		/// ToolType.None, while the raw string is still stored in currentDrawingTool.
		/// </summary>
		public void setDrawingTool(string theTool)
		{
			currentDrawingTool = theTool;
			switch (theTool.ToLower())
			{
				case "line" :
					vs.SetTool(ToolType.Line);
					break;
				case "circle" :
					vs.SetTool(ToolType.Circle);
					break;
				case "angle" :
					vs.SetTool(ToolType.Angle);
					break;
				case "quickangle" :
					vs.SetTool(ToolType.QuickAngle);
					break;
				case "square" :
					vs.SetTool(ToolType.Square);
					break;
				case "lightmouseleft" :
					vs.SetTool(ToolType.LightMouseLeft);
					break;
				case "select" :
					vs.SetTool(ToolType.SelectShape);
					break;
				case "target" :
					vs.SetTool(ToolType.TargetLeft);
					break;
				case "free" :
					vs.SetTool(ToolType.Free);
					break;
				case "porthole" :
					vs.SetTool(ToolType.Porthole);
					break;
				case "spotlight" :
					vs.SetTool(ToolType.SpotLight);
					break;
				case "polyline" :
					vs.SetTool(ToolType.Polyline);
					break;
				case "polycurve" :
					vs.SetTool(ToolType.PolyCurve);
					break;
				case "polylinearrow" :
					vs.SetTool(ToolType.PolylineArrow);
					break;
				case "polycurvearrow" :
					vs.SetTool(ToolType.PolyCurveArrow);
					break;
				case "text" :
					// Text is selected after first passing through None, so the drawing layer
					// leaves its previous tool before entering text mode.
					vs.SetTool(ToolType.None);
					vs.SetTool(ToolType.Text);
					break;
				case "ekgleft" :
					// All sine and EKG tools reset the wave frequency to 5 before they are
					// selected, so a value set earlier does not carry over.
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineEKGLeft);
					break;
				case "ekgright" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineEKGRight);
					break;
				case "ekgup" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineEKGUp);
					break;
				case "ekgdown" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineEKGDown);
					break;
				case "sineleft" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineLeft);
					break;
				case "sineright" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineRight);
					break;
				case "sineup" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineUp);
					break;
				case "sinedown" :
					vs.Settings.SineFrequency = 5;
					vs.SetTool(ToolType.SineDown);
					break;
				case "image" :
					vs.SetTool(ToolType.Image);
					break;
				default :
					vs.SetTool(ToolType.None);
					break;
			}
			drawingWidth = drawingWidth;	// keep width on tool change.
		}

		public void deleteSelectedItems()
		{
			vs.DeleteSelected();
		}

		
		/// <summary>
		/// Sets every caption and tooltip from the translation table. The distance and calibration
		/// forms are rebuilt first, so their own text is also created in the current language.
		/// </summary>
		public void ProcessTranslation()
		{
			fdform = new FixedDistanceForm();
			cbform = new CalibrateForm();

            internetToolStripMenuItem.Text = Translate.translate("Internet");
			NoLicenseLabel.Text = Translate.translate("NoLicenseDetected");
			configureDistanceMeasurementToolStripMenuItem.Text = Translate.translate("CalibrateDistanceMeasurement");
			FileToolStripMenuItem.Text					= Translate.translate("file");
			openToolStripMenuItem1.Text					= Translate.translate("open");
			overlayMicroPlayer2ToolStripMenuItem.Text	= Translate.translate("OverlayOnMicroPlayer1");
			grabPictureToolStripMenuItem.Text			= Translate.translate("GrabPicture");
			aboutToolStripMenuItem.Text					= Translate.translate("about");
			helpToolStripMenuItem.Text					= Translate.translate("Help");
			exitToolStripMenuItem.Text					= Translate.translate("Exit");
			ViewToolStripMenuItem.Text					= Translate.translate("View");
			Grid.Text									= Translate.translate("Grid");
			flipVideoToolStripMenuItem.Text				= Translate.translate("FlipVideo");
			FullScreen.Text								= Translate.translate("FullScreen");
			AdvancedSettingsMenuItem.Text				= Translate.translate("advanced");
			settingsToolStripMenuItem.Text				= Translate.translate("Settings");
			lineWidthToolStripMenuItem.Text				= Translate.translate("LineWidth");
			Deint.Text									= Translate.translate("Deinterlace");
			useHWAccelerationToolStripMenuItem.Text		= Translate.translate("HWAcceleration");

			controlPanelToolStripMenuItem.Text			= Translate.translate("Controls");

			textBox1.Text								=Translate.translate("Remarks");
			fontSettingsToolStripMenuItem.Text = Translate.translate("FontAndColorSettings");
			EnterFixedDistance.Text						= Translate.translate("EnterFixedDistance");
			rawVideoToolStripMenuItem.Text				= Translate.translate("RawVideoMode");
			QuicktimeHack.Text							= Translate.translate("fix_quicktime_jitter");
			ExportToolStripMenuItem.Text = Translate.translate("export");

			toolTip1.SetToolTip(BeginBtn, Translate.translate("SetBeginningMoment"));
			toolTip1.SetToolTip(trackBar1 , Translate.translate("TrackBarTip"));
			toolTip1.SetToolTip(SyncBtn, Translate.translate("SyncBtn"));
			toolTip1.SetToolTip(SyncPoint, Translate.translate("SyncSlider"));

			toolTip1.SetToolTip(EndBtn, Translate.translate("EndButton"));
			toolTip1.SetToolTip(ForwardBackMsecs, Translate.translate("DC_ForwardBackMsecs"));
		}
		
		/// <summary>
		/// Re-reads the live player position. While playing with temporal rendering on, it pushes
		/// that position to the drawing layer at most once every 500 ms. For example, with the last
		/// push at t, a call at t+300 ms is skipped and one at t+600 ms updates.
		/// </summary>
		public void updateCurrentPosition()
		{
			axMotionPlayer1.MPL_GetPosLive();
			if ( vs.TemporalRendering && axMotionPlayer1.MPL_IsPlaying )
			{
				if ( lastTemporalUpdate.AddMilliseconds(500).CompareTo(DateTime.Now) < 0 )
				{
					lastTemporalUpdate = DateTime.Now;
					vs.CurrentMoment = (float)axMotionPlayer1.MPL_CurrentPos;
				}
			}

			// While an overlay is open, its position follows the main video during playback.
			if ( axMotionPlayer1.MPL_IsPlaying && OverlayOpen )
			{
				overlayPosition = axMotionPlayer1.MPL_CurrentPos;
			}
		}


		/// <summary>
		/// The live position is read again only during playback. When paused, the last stored
		/// MPL_CurrentFrame is used as it stands.
		/// </summary>
		public void setMomentOfInterestToCurrentFrame()
		{
			if(this._videoIsPlaying)
				axMotionPlayer1.MPL_GetPosLive();
			setMomentOfInterest(axMotionPlayer1.MPL_CurrentFrame);
		}

		/// <summary>
		/// Moves the sync slider to the given frame and applies it through processSliders. Frames
		/// outside the slider's inclusive range are ignored without any error.
		/// </summary>
		public void setMomentOfInterest(int frameNumber)
		{
			if ( SyncPoint.Minimum > frameNumber || SyncPoint.Maximum < frameNumber )
				return;	// do nothing if frame is out of range

			SyncPoint.Value = frameNumber;
			processSliders();
		}

		/// <summary>
		/// Each pan moves its scroll bar by 10 and calls the scroll handler by hand, because
		/// setting Value in code does not raise Scroll.
		/// </summary>
		public void panVideoLeft()
		{
			if ( hScrollBar1.Value - 10 >= hScrollBar1.Minimum )
			{
				hScrollBar1.Value -= 10;
				hScrollBar1_Scroll(null, null);
				paintTheControl(true);
			}
		}

		public void panVideoRight()
		{
			// The upper bound is strict here while the lower one allows reaching Minimum. With
			// Maximum 100 and Value 90, the step to 100 is refused.
			if ( hScrollBar1.Value + 10 < hScrollBar1.Maximum )
			{
				hScrollBar1.Value += 10;
				hScrollBar1_Scroll(null, null);
				paintTheControl(true);
			}
		}

		public void panVideoUp()
		{
			if ( UpDownSlider.Value - 10 >= UpDownSlider.Minimum )
			{
				UpDownSlider.Value -= 10;
				UpDownSlider_Scroll(null, null);
				paintTheControl(true);
			}
		}

		public void panVideoDown()
		{
			if ( UpDownSlider.Value + 10 < UpDownSlider.Maximum )
			{
				UpDownSlider.Value += 10;
				UpDownSlider_Scroll(null, null);
				paintTheControl(true);
			}
		}

		/// <summary>
		/// Recomputes the layout through the resize handler, then puts the horizontal scroll bar at
		/// its midpoint. For example, a Maximum of 201 gives 100 under integer division.
		/// </summary>
		public void centerVideo()
		{
			UserControl1_Resize(null, null);
			if ( hScrollBar1.Visible && hScrollBar1.Maximum > 0 )
			{
				hScrollBar1.Value = hScrollBar1.Maximum / 2;
				hScrollBar1_Scroll(null, null);
			}
		}

		/// <summary>
		/// Unloads the current video: it frees both images, replaces the picture box, closes and
		/// hides the player, hides the web view and clears the sync offset.
		/// </summary>
		public void Close()
		{
			if ( pictureBox1.Image != null )
			{
				pictureBox1.Image.Dispose();
				pictureBox1.Image = null;
			}

			if ( originalImage != null )
				originalImage.Dispose();
			originalImage = null;

			// Stupid quicktime! I have to dispose of it, so I'm creating a new
			// one and replace the old one!
			try
			{
				// The new picture box copies the old one's mouse handlers, parent and layout so it
				// takes the old one's place. Any failure here is ignored, and the old box stays in
				// use.
				PictureBox newPicture = new PictureBox();
				newPicture.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
				newPicture.MouseUp   += new MouseEventHandler(pictureBox1_MouseUp);
				newPicture.MouseMove += new MouseEventHandler(pictureBox1_MouseMove);
				newPicture.Parent		= pictureBox1.Parent;
				newPicture.Dock			= pictureBox1.Dock;
				newPicture.Size			= pictureBox1.Size;
				newPicture.Location		= pictureBox1.Location;
				newPicture.SizeMode		= pictureBox1.SizeMode;
				pictureBox1.Dispose();
				pictureBox1		= newPicture;
			}
			catch { }
			pictureBox1.Visible = false;

			axMotionPlayer1.MPL_Close();
			axMotionPlayer1.Visible = false;

			this.WebBrowser.Visible = false;
			this.WebBrowserActive = false;
            this.internetToolStripMenuItem.Checked = false;

			// Clearing the offset means SetPosRelativeToSync treats the next video as unsynced
			// until a new sync moment is set.
			_SyncMoment					= 0;
		}

		public void SetLabel(string newLabel)
		{
		}

		public void OverlayVideo(string fname)
		{
			ProcessOverlay(fname);
		}

		/// <summary>
		/// Applies in, out and sync frames to their sliders. A value above a slider's Maximum first
		/// raises Maximum to it; a value below Minimum is ignored. For example, with range 0 to
		/// 100, an In of 150 gives Maximum 150 and Value 150, while -5 changes nothing.
		/// </summary>
		public void SetInOutSync(int In, int Out, int Sync)
		{
			if ( In > trackBar1.Maximum && In > trackBar1.Minimum )
				trackBar1.Maximum = In;
			if ( In >= trackBar1.Minimum && In <= trackBar1.Maximum )
				trackBar1.Value = In;
			if ( Out > trackBar3.Maximum && Out > trackBar3.Minimum )
				trackBar3.Maximum = Out;
			if ( Out >= trackBar3.Minimum && Out <= trackBar3.Maximum )
				trackBar3.Value = Out;
			if ( Sync > SyncPoint.Maximum && Sync > SyncPoint.Minimum )
				SyncPoint.Maximum = Sync;
			if ( Sync >= SyncPoint.Minimum && Sync <= SyncPoint.Maximum )
				SyncPoint.Value = Sync;


			// Calls the sync scroll handler directly, so the new sync value is applied as if the
			// user had dragged the slider.
			SyncPoint_Scroll(null,null);
		}

		/// <summary>
		/// Starts playback and then applies the stored volume.
		/// </summary>
		public void Play()
		{
			// don't restart a video that's already ended, unless a slider is moved away from the end
			if ( axMotionPlayer1.MPL_CurrentFrame >= axMotionPlayer1.MPL_NumFrames - 10 )
				return;

			axMotionPlayer1.MPL_Play();
			axMotionPlayer1.MPL_SetVolume(_volume);
			videoIsPlaying = true;
		}
		
		/// <summary>
		/// Pauses only if playback is running, then refreshes the live position.
		/// </summary>
		public void Stop()
		{
			if ( !_videoIsPlaying )
				return;

			axMotionPlayer1.MPL_Pause();
			videoIsPlaying = false;
			axMotionPlayer1.MPL_GetPosLive();
			// For .mov files, with the jitter option on and raw mode off, the bitmap overlay is
			// cleared and the player seeks to its own live position.
			if ( !rawVideoToolStripMenuItem.Checked && QuicktimeHack.Checked && Path.GetExtension(this.currentVideoFile).ToLower().Equals(".mov") )
			{
				axMotionPlayer1.MPL_SetBitmapOverlay(0);
				axMotionPlayer1.MPL_SetPos(axMotionPlayer1.MPL_GetPosLive());
			} 
		}

		/// <summary>
		/// Single path for seeking: the player, the drawing layer's moment, the video details and
		/// the paused frame are updated in that order.
		/// </summary>
		private void handleSetMoment(float currentMoment)
		{
			// A polyline still being drawn when the seek reaches the video's length is closed by a
			// synthetic right-button mouse-up. For example, 250 frames of 40 ms end at 10000 ms.
			if ( polyActive && (int)currentMoment >= (int)(axMotionPlayer1.MPL_FrameLenMS * axMotionPlayer1.MPL_NumFrames) )
			{
				MouseEventArgs me = new MouseEventArgs(MouseButtons.Right,0,0,0,0);
				handleMouseUp(me);
			}

			axMotionPlayer1.MPL_SetPos(currentMoment);
			
			vs.CurrentMoment = currentMoment;

			updateVideoDetails();

			// repaint if video is paused
			if ( pictureBox1.Visible )
				paintTheControl(true);
		}

		/// <summary>
		/// Clamps the frame to 0 through EndFrame, stores both the time and the frame on the
		/// player, and seeks to frame × frame length. Frame 50 at 40 ms per frame seeks to 2000 ms.
		/// </summary>
		public void SetFrame(int frame)
		{
			if ( frame > EndFrame )
				frame = EndFrame;
			if ( frame < 0 )
				frame = 0;

			axMotionPlayer1.MPL_CurrentPos = frame * axMotionPlayer1.MPL_FrameLenMS;
			axMotionPlayer1.MPL_CurrentFrame = frame;
			handleSetMoment(frame * (float)axMotionPlayer1.MPL_FrameLenMS);
		}

		
		public void SetPos(double newPos)
		{
			axMotionPlayer1.MPL_CurrentPos = newPos;
			handleSetMoment((float)newPos);
		}
		
		/// <summary>
		/// Seeks this player to a master position shifted by its own sync offset and returns the
		/// shifted position. It returns -1 when no file is loaded, but the master positions are
		/// stored first even then.
		/// </summary>
		public double SetPosRelativeToSync(double newPos, double beginPos)
		{
			bool keepIt = this.Tag.ToString() == "1";

			masterVideoPosition = newPos;
			masterVideoBeginPos = beginPos;

			if ( axMotionPlayer1.MPL_videoFileName == "" )
				return -1;

			newPos += _SyncMoment; // put back in the synced position

			if ( axMotionPlayer1.MPL_FrameLenMS > 0 )
			{
				// With newPos 1000, _SyncMoment 500 and 40 ms frames, 1500/40 = 37.5 rounds to
				// frame 38. While paused, the sync slider follows, clamped to its range.
				int iFrameNum = (int)Math.Round(newPos / axMotionPlayer1.MPL_FrameLenMS );
				if ( !videoIsPlaying )
				{
					if ( iFrameNum < SyncPoint.Minimum )
						iFrameNum = SyncPoint.Minimum;
					else if ( iFrameNum > SyncPoint.Maximum )
						iFrameNum = SyncPoint.Maximum;

					SyncPoint.Value = iFrameNum;
				}
			}
			
			handleSetMoment((float)newPos);
			return(newPos);
		}

		/// <summary>
		/// Both range panels are always hidden. The show flag only controls the exit, about and
		/// separator items, and on show it relabels the overlay item as remove.
		/// </summary>
		public void ShowHideRangeSelector(bool show)
		{
			panel2.Visible = false;
			panel3.Visible = false;
			if ( show )
				overlayMicroPlayer2ToolStripMenuItem.Text	= Translate.translate("RemoveOverlay");
			this.exitToolStripMenuItem.Visible = show;
			this.aboutToolStripMenuItem.Visible = show;
			this.toolStripSeparator1.Visible = show;
		}

		/// <summary>
		/// Shows or hides the menu and the panels around the video.
		/// </summary>
		public void ShowHideControls(bool show)
		{
			if ( _PreventAllPanelsFromShowing )
			{
				// With all panels suppressed, the timer stops, the menu shrinks to 4 pixels and
				// the hide tick runs at once instead of after the delay.
				this.hideControlsTimer.Enabled = false;
				this.menuStrip1.Height = 4;
				hideControlsTimer_Tick(null, null);
				return;
			}

			// Controls are always shown when auto-hide is off or in full screen.
			if ( !autoHideControls || this.FullScreen.Checked )
				show = true;

			if ( this.CameraIsShowing )
			{
				if ( this.captureCtl != null )
				{
					OverlayControls.Visible = false;
					SyncPoint.Enabled = false;
				}
			}
			else
				SyncPoint.Enabled = _enableSyncSlider;

			// Hiding is delayed: a 2 s timer is started, and its tick does the actual hiding. A
			// timer already running is not restarted, so repeated calls do not push the hide back.
			if ( !show )
			{
				if ( !hideControlsTimer.Enabled )
				{
					hideControlsTimer.Interval = 2000;
					hideControlsTimer.Enabled = true;
				}
			}
			else
			{
				hideControlsTimer.Enabled = false;
				FillerPanel.Visible = false;
				this.menuStrip1.Height = OrigMenuHeight;
				if ( OverlayOpen && !CameraIsShowing )
				{
					this.OverlayControls.Visible = show;
				}
				else
				{
					this.OverlayControls.Visible = false;
				}

				// The bottom panel grows by the scroll bar's height only when that bar is visible.
				if ( hScrollBar1.Visible )
					this.BasePanel.Height = BasePanel2.Height + hScrollBar1.Height;
				else
					this.BasePanel.Height = BasePanel2.Height;

				// The vertical pan slider is useful only when zoomed past 1.0.
				if ( zoom > 1.0 )
				{
					this.UpDownSlider.Visible = show;
					this.UpDownSlider.BringToFront();
					this.OverlayControls.BringToFront();
				}
				else
					this.UpDownSlider.Visible = false;

				if ( captureCtl != null )
					captureCtl.showCamControls = CameraIsShowing;

			}
		}


		/// <summary>
		/// Setting this calls ShowHideControls at once: true takes its suppress path, false shows
		/// the controls.
		/// </summary>
		public bool PreventAllPanelsFromShowing
		{
			get
			{
				return _PreventAllPanelsFromShowing;
			}
			set
			{
				_PreventAllPanelsFromShowing = value;
				ShowHideControls(!value);
			}
		}

		public void ResetVideoDisplay()
		{
		}

		public void EnableToolTips(bool OnOrOff)
		{
			toolTip1.Active = OnOrOff;
		}

		public void DockUndockControl(bool DockIt)
		{
			processDock(DockIt);
		}

		#region normal events
		private void closeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion events

		private void axMotionPlayer1_VideoEnd(object sender, System.EventArgs e)
		{
			ProcessVideoEnd();
		}

		private void ProcessVideoEnd()
		{
			onVideoEnd();
		}

		/// <summary>
		/// The flag drops video-end reports that arrive while subscribers are still handling the
		/// previous one.
		/// </summary>
		private void onVideoEnd()
		{
			if ( processingVideoEnd )
				return;

			if ( VideoPlaybackEnded != null )
			{
				processingVideoEnd = true;
				VideoPlaybackEnded(this);
				processingVideoEnd = false;
			}
		}

		private void onSyncPositionChanged()
		{
			if ( SyncPositionChangedEvent != null )
			{
				SyncPositionChangedEvent(this);
			}
		}

		private void motionCapture_LogMessageEvent(object sender, string message)
		{
			// The sender label joins "CAM" with the Tag; a Tag of "1" gives "CAM1".
			this.OnLogMessage("CAM" + this.Tag.ToString(), message);
		}


		protected virtual void OnLogMessage(string sender, string message)
		{
			if ( LogMessageEvent !=null )
			{
				LogMessageEvent(sender, message);
			}
		}

		private void UserControl1_Resize(object sender, System.EventArgs e)
		{
			resizePlayerControl();
		}
		#endregion

	}
}
