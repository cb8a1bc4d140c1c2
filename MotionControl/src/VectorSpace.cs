/*
 * Keeps the shapes drawn over a video frame and turns mouse and key events into drawing,
 * selecting, dragging and typing. MouseDown starts a shape with the current tool or picks one to
 * select; MouseMove drags it, and MouseUp ends it through Finish or hands a text shape on to
 * KeyPress. Every change goes through Redraw, which raises CanvasChanged so the host repaints and
 * calls Draw. With TemporalRendering on, only shapes visible at CurrentMoment are drawn or hit.
 * Calibrate sets the real-world scale, and Save and Load write and read the shapes one per line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace VectorSpace
{
	public enum ToolType { None, SelectShape, Line, Circle, Square, Angle, QuickAngle, Free, Polyline, PolyCurve, PolylineArrow, PolyCurveArrow, Text, TargetLeft, Porthole, SpotLight, LightMouseLeft, Image, SineLeft, SineRight, SineUp, SineDown, SineEKGLeft, SineEKGRight, SineEKGUp, SineEKGDown }

	/// <summary>
	/// GetSelectedShape returns the selected shape through this interface, so callers can set its
	/// timing.
	/// </summary>
	public interface IEditableShape
	{
		void SetStartMoment(float moment);
		void SetEndMoment(float moment);
		void SetDuration(float duration);
	}

	public delegate void CanvasChangedHandler();

	public class CanvasSettings
	{
		public Color ClearColor { get; set; } = Color.Magenta;	// the overlay's transparent colour
		public SizeF HandleSize { get; set; } = new SizeF(2, 2);	// 4 px a unit
		public int SineFrequency { get; set; } = 5;	// waves (or beats) in a sine or EKG shape
		public float UnitsPerPixel { get; set; }	// 0 until a distance is calibrated
		public string Units { get; set; } = "";
	}

	// The drawing canvas over a player's frame; points are in the coordinates of the Graphics given to Draw.
	public class Canvas
	{
		/// <summary>
		/// Kept in drawing order: later shapes draw on top, and selection picks the last one hit.
		/// </summary>
		readonly List<Shape> shapes = new List<Shape>();
		ToolType tool;
		Shape active, selected;
		TextShape typing;
		/// <summary>
		/// Index into selected.Points of the handle being dragged, or -1 to move the whole shape.
		/// </summary>
		int dragHandle = -1;
		bool dragging;
		/// <summary>
		/// Previous mouse position; MouseMove takes move deltas from it and updates it after each
		/// step.
		/// </summary>
		PointF last;
		float moment;

		public CanvasSettings Settings { get; } = new CanvasSettings();
		public event CanvasChangedHandler CanvasChanged;
		public Color Color { get; set; } = Color.Red;
		public float LineWidth { get; set; } = 2;
		public bool TemporalRendering { get; set; }
		/// <summary>
		/// When set, Draw covers the whole frame with black at alpha 180 of 255, over shapes and
		/// handles.
		/// </summary>
		public bool forceDistraction;
		public IReadOnlyList<Shape> Shapes => shapes;
		public bool PolyActive => active != null && active.ByClicks;
		public string Picture { get; set; }	// the clip art the Image tool places

		public float CurrentMoment
		{
			get { return moment; }
			set
			{
				// Compares visibility at the old and new moments before storing the new one, so a
				// repaint happens only when some shape appears or disappears. With
				// TemporalRendering off, changing the moment never redraws.
				bool change = TemporalRendering && shapes.Any(s => s.VisibleAt(moment) != s.VisibleAt(value));
				moment = value;
				if (change) Redraw();
			}
		}

		public void Redraw() { CanvasChanged?.Invoke(); }

		public void SetTool(ToolType t)
		{
			// The non-short-circuit | runs both Finish and EndText even when the first already
			// reports a change.
			bool change = Finish() | EndText() | (t != ToolType.SelectShape && selected != null);
			if (t != ToolType.SelectShape) selected = null;
			tool = t;
			if (change) Redraw();
		}

		public void SetColor(Color c) { Color = c; }
		public IEditableShape GetSelectedShape() { return selected; }

		public void DeleteSelected()
		{
			if (selected == null) return;
			shapes.Remove(selected);
			selected = null;
			Redraw();
		}

		public void ClearAll() { Replace(new Shape[0]); }

		void Replace(Shape[] with)
		{
			shapes.Clear();
			shapes.AddRange(with);
			// Clears every reference into the old list, so no pending, selected or typing shape
			// outlives the replacement.
			active = selected = typing = null;
			Redraw();
		}

		bool Shown(Shape s) { return !TemporalRendering || s.VisibleAt(moment); }

		public void Draw(Graphics g)
		{
			RectangleF bounds = g.VisibleClipBounds;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// OrderBy is stable, so porthole shapes come first and the rest keep their list order.
			foreach (Shape s in shapes.Where(Shown).OrderBy(s => s is PortholeShape ? 0 : 1))	// the darkening under the drawings
				s.Draw(g, bounds, Settings);
			if (selected != null && Shown(selected))
				selected.DrawHandles(g, Settings.HandleSize);
			if (forceDistraction)
				using (Brush b = new SolidBrush(Color.FromArgb(180, Color.Black)))
					g.FillRectangle(b, bounds);
		}

		public void MouseDown(MouseEventArgs e)
		{
			last = e.Location;
			if (e.Button != MouseButtons.Left) return;
			if (tool == ToolType.SelectShape)
			{
				// A handle of the shape already selected wins; only when none is under the pointer
				// does selection move to the topmost visible shape hit, or to null on empty space.
				dragHandle = selected == null ? -1 : selected.HandleAt(last, Settings.HandleSize);
				if (dragHandle < 0)
					selected = shapes.Where(Shown).LastOrDefault(s => s.HitTest(last));
				dragging = selected != null;
			}
			else if (active != null)
				active.Click(last);
			else if (tool != ToolType.None)
			{
				EndText();
				active = Shape.Create(tool, Color, LineWidth);
				if (active is PictureShape ps) ps.File = Picture;
				active.Begin(last);
				shapes.Add(active);
			}
			else return;
			Redraw();
		}

		public void MouseMove(MouseEventArgs e)
		{
			PointF p = e.Location;
			// Examples: a handle drag sets that point to the pointer; a whole drag from (10,10) to
			// (13,14) moves the shape by (3,4).
			if (dragging && dragHandle >= 0)
				selected.Points[dragHandle] = p;
			else if (dragging)
				selected.Move(p.X - last.X, p.Y - last.Y);
			else if (active != null)
				active.Drag(p);
			else return;
			last = p;
			Redraw();
		}

		public void MouseUp(MouseEventArgs e)
		{
			dragging = false;
			// When Release returns false, the shape stays active and later clicks go to its Click.
			// The second argument tells Release whether the right button was used.
			if (active == null || !active.Release(e.Location, e.Button == MouseButtons.Right)) return;
			// The text shape leaves active before Finish runs, so Finish returns false and the
			// shape is not removed. An empty text is dropped later by EndText.
			if (active is TextShape t)
			{
				typing = t;
				t.Typing = true;
				active = null;
			}
			Finish();
			Redraw();
		}

		// ends the shape being drawn, keeping it only when it has a size
		bool Finish()
		{
			if (active == null) return false;
			// Returns true whenever a shape was pending, even if it was removed, so callers
			// redraw.
			if (active.Transient || !active.Valid) shapes.Remove(active);
			active = null;
			return true;
		}

		bool EndText()
		{
			if (typing == null) return false;
			if (typing.Text.Length == 0) shapes.Remove(typing);
			typing.Typing = false;
			typing = null;
			return true;
		}

		public void KeyPress(object sender, KeyPressEventArgs e)
		{
			if (typing == null) return;
			if (e.KeyChar == '\b')
				typing.Text = typing.Text.Substring(0, Math.Max(0, typing.Text.Length - 1));
			else if (e.KeyChar == (char)Keys.Escape)
				EndText();
			else
				typing.Text += e.KeyChar == '\r' ? '\n' : e.KeyChar;
			e.Handled = true;
			Redraw();
		}

		// the known real length ("1.00 m") of the selected line, else the last line drawn, gives the scale
		public bool Calibrate(string knownLength)
		{
			// The as-cast gives null when the selection is not a line, which falls back to the
			// last line drawn.
			LineShape line = selected as LineShape ?? shapes.OfType<LineShape>().LastOrDefault();
			return line != null && Calibrate(line.Length, knownLength);
		}

		public bool Calibrate(float pixels, string knownLength)
		{
			// Takes a number with an optional point or comma decimal, then the trimmed rest as the
			// unit. Example: pixels 200 and "1,50 m" give length 1.5, UnitsPerPixel 0.0075 and
			// Units "m".
			Match m = Regex.Match(knownLength ?? "", @"^\s*(\d+(?:[.,]\d+)?)\s*(.*?)\s*$");
			float length = m.Success ? float.Parse(m.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture) : 0;
			// No number, a zero length or non-positive pixels returns false and leaves the
			// settings as they were.
			if (length <= 0 || pixels <= 0) return false;
			Settings.UnitsPerPixel = length / pixels;
			Settings.Units = m.Groups[2].Value;
			Redraw();
			return true;
		}

		// presets: one shape a line
		public void Save(string file)
		{
			// Shapes that are not Valid are left out of the file.
			File.WriteAllLines(file, shapes.Where(s => s.Valid).Select(s => s.ToLine()));
		}

		public void Load(string file)
		{
			// Blank lines are skipped, and the loaded shapes replace all current ones along with
			// the selection.
			Replace(File.ReadAllLines(file).Where(l => l.Length > 0).Select(Shape.FromLine).ToArray());
		}
	}
}
