/*
 * These xUnit tests drive a Canvas with synthetic mouse and key events, then check its Shapes list
 * and what it paints. Drag and Click replay button sequences through the canvas handlers, and
 * Painted renders to a bitmap to measure visible output. Each test builds its own Canvas, so no
 * state carries over between tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VectorSpace;
using Xunit;

public class VectorSpaceTests
{
    /// <summary>
    /// Float coordinates are truncated to int; the click count is 1 and the wheel delta is 0.
    /// </summary>
    static MouseEventArgs M(MouseButtons b, float x, float y) => new MouseEventArgs(b, 1, (int)x, (int)y, 0);

    /// <summary>
    /// The tool is set before the button goes down, because the down, move and up events are
    /// handled under the current tool.
    /// </summary>
    static void Drag(Canvas c, ToolType t, float x1, float y1, float x2, float y2)
    {
        c.SetTool(t);
        c.MouseDown(M(MouseButtons.Left, x1, y1));
        c.MouseMove(M(MouseButtons.Left, x2, y2));
        c.MouseUp(M(MouseButtons.Left, x2, y2));
    }

    /// <summary>
    /// Click sends down and up at one point with no move between them and keeps whatever tool is
    /// set.
    /// </summary>
    static void Click(Canvas c, float x, float y)
    {
        c.MouseDown(M(MouseButtons.Left, x, y));
        c.MouseUp(M(MouseButtons.Left, x, y));
    }

    // pixels the canvas changes on a grey frame
    static int Painted(Canvas c)
    {
        // Every second pixel is sampled on both axes, so at most 150 × 100 = 15000 pixels are
        // counted.
        using (var bmp = new Bitmap(300, 200))
        {
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Gray);
                c.Draw(g);
            }
            int n = 0;
            for (int x = 0; x < 300; x += 2)
                for (int y = 0; y < 200; y += 2)
                    if (bmp.GetPixel(x, y).ToArgb() != Color.Gray.ToArgb()) n++;
            return n;
        }
    }

    [Fact]
    public void EachToolDrawsItsShape()
    {
        // The four excluded tools are not expected to leave one shape after a single drag; Text
        // and LightMouseLeft are tested on their own below.
        foreach (ToolType t in Enum.GetValues(typeof(ToolType)).Cast<ToolType>()
            .Except(new[] { ToolType.None, ToolType.SelectShape, ToolType.Text, ToolType.LightMouseLeft }))
        {
            var c = new Canvas();
            Drag(c, t, 50, 50, 150, 120);
            // Tools still in polygon mode get a hover, a click at (220,60) and a right-button
            // release, which together must end the shape.
            if (c.PolyActive)
            {
                c.MouseMove(M(MouseButtons.None, 220, 60));
                Click(c, 220, 60);
                c.MouseUp(M(MouseButtons.Right, 250, 150));
            }
            Assert.False(c.PolyActive, t.ToString());
            Assert.Equal(t, Assert.Single(c.Shapes).Tool);
            Assert.True(Painted(c) > 20, t.ToString());
        }
    }

    [Fact]
    public void PolyToolsAddAPointAClickAndARightClickEndsThem()
    {
        var c = new Canvas();
        // A zero-length drag starts the polyline at (10,10) and the click adds (100,10). The hover
        // adds a third, preview point, and the right release drops it, leaving two points.
        Drag(c, ToolType.Polyline, 10, 10, 10, 10);
        Click(c, 100, 10);
        c.MouseMove(M(MouseButtons.None, 100, 100));
        Assert.Equal(3, c.Shapes[0].Points.Count);
        c.MouseUp(M(MouseButtons.Right, 100, 100));
        Assert.Equal(new[] { new PointF(10, 10), new PointF(100, 10) }, c.Shapes[0].Points);
        // A PolyCurve ended straight after it starts is not kept, so only the polyline remains.
        Drag(c, ToolType.PolyCurve, 10, 10, 10, 10);
        c.MouseUp(M(MouseButtons.Right, 10, 10));
        Assert.Single(c.Shapes);
    }

    [Fact]
    public void AnglesAreWrittenInDegrees()
    {
        var c = new Canvas();
        // The drag rises 100 right and 100 up, giving 45°. The path (100,0) to (100,100) to
        // (0,100) turns a right angle, giving 90°, and rounding removes float noise.
        Drag(c, ToolType.QuickAngle, 100, 100, 200, 0);
        Drag(c, ToolType.Angle, 100, 0, 100, 100);
        Click(c, 0, 100);
        Assert.Equal(new[] { 45f, 90f }, c.Shapes.Cast<AngleShape>().Select(a => (float)Math.Round(a.Degrees)));
    }

    [Fact]
    public void LightMouseShowsOnlyWhileTheButtonIsHeld()
    {
        var c = new Canvas();
        c.SetTool(ToolType.LightMouseLeft);
        c.MouseDown(M(MouseButtons.Left, 100, 100));
        c.MouseMove(M(MouseButtons.Left, 150, 100));
        Assert.True(Painted(c) > 20);
        c.MouseUp(M(MouseButtons.Left, 150, 100));
        Assert.Empty(c.Shapes);
    }

    [Fact]
    public void SelectShowsHandlesMovesAndDeletes()
    {
        var c = new Canvas();
        Drag(c, ToolType.Line, 10, 10, 100, 10);
        Drag(c, ToolType.Line, 10, 100, 100, 100);
        int before = Painted(c);
        c.SetTool(ToolType.SelectShape);
        // The press at (50,101) is 1 pixel from the second line; the drag of (+10,+10) moves its
        // first point from (10,100) to (20,110). The painted count rises because the selection is
        // drawn.
        c.MouseDown(M(MouseButtons.Left, 50, 101));
        c.MouseMove(M(MouseButtons.Left, 60, 111));
        c.MouseUp(M(MouseButtons.Left, 60, 111));
        Assert.Same(c.Shapes[1], c.GetSelectedShape());
        Assert.Equal(new PointF(20, 110), c.Shapes[1].Points[0]);
        Assert.True(Painted(c) > before);
        c.DeleteSelected();
        Assert.Equal(10, Assert.Single(c.Shapes).Points[0].Y);
        // A click on empty space at (200,180) clears the selection.
        Click(c, 200, 180);
        Assert.Null(c.GetSelectedShape());
    }

    [Fact]
    public void TextIsTypedThroughKeyPress()
    {
        var c = new Canvas();
        c.SetTool(ToolType.Text);
        Click(c, 20, 20);
        // The '\b' removes the 'x', giving "Hio".
        foreach (char k in "Hix\bo")
            c.KeyPress(null, new KeyPressEventArgs(k));
        Assert.Equal("Hio", ((TextShape)c.Shapes[0]).Text);
        Assert.True(Painted(c) > 5);
        Click(c, 100, 100);
        Click(c, 150, 150);
        Assert.Equal(2, c.Shapes.Count);	// the text left empty is dropped
    }

    [Fact]
    public void MomentsHideShapesWhileTimingsAreHonoured()
    {
        var c = new Canvas();
        int changes = 0;
        c.CanvasChanged += () => changes++;
        Drag(c, ToolType.Square, 20, 20, 200, 150);
        // Starting at 1000 with duration 500 gives a visible window of 1000 to 1500, and timing
        // only matters once TemporalRendering is on.
        c.Shapes[0].SetStartMoment(1000);
        c.Shapes[0].SetDuration(500);
        c.CurrentMoment = 200;
        Assert.True(Painted(c) > 0);
        c.TemporalRendering = true;
        Assert.Equal(0, Painted(c));
        changes = 0;
        c.CurrentMoment = 1200;
        Assert.Equal(1, changes);
        Assert.True(Painted(c) > 0);
        // Moving within the window raises no further change event; 1600 lies past the window.
        c.CurrentMoment = 1300;
        Assert.Equal(1, changes);
        c.CurrentMoment = 1600;
        Assert.Equal(0, Painted(c));
        c.forceDistraction = true;
        using (var bmp = new Bitmap(10, 10))
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            c.Draw(g);
            Assert.True(bmp.GetPixel(5, 5).GetBrightness() < 0.5);
        }
    }

    [Fact]
    public void PresetSaveAndLoadBringTheShapesBack()
    {
        var c = new Canvas();
        c.SetColor(Color.Blue);
        c.LineWidth = 5;
        // The end moment is set before the start moment. The text "a\tb\r%" is stored with '\r' as
        // '\n', and the save-load round trip must keep the tab, the newline, the '%' and the
        // colour.
        Drag(c, ToolType.PolyCurveArrow, 10, 10, 50, 80);
        Click(c, 90, 20);
        c.MouseUp(M(MouseButtons.Right, 90, 20));
        c.Shapes[0].SetEndMoment(float.MaxValue);
        c.Shapes[0].SetStartMoment(1234.5f);
        c.SetTool(ToolType.Text);
        Click(c, 30, 40);
        foreach (char k in "a\tb\r%")
            c.KeyPress(null, new KeyPressEventArgs(k));
        string[] saved = c.Shapes.Select(s => s.ToLine()).ToArray();
        string file = Path.GetTempFileName();
        try
        {
            c.Save(file);
            c.ClearAll();
            Assert.Empty(c.Shapes);
            c.Load(file);
        }
        finally { File.Delete(file); }
        Assert.Equal(saved, c.Shapes.Select(s => s.ToLine()));
        Assert.Equal("a\tb\n%", ((TextShape)c.Shapes[1]).Text);
        Assert.Equal(Color.Blue.ToArgb(), c.Shapes[0].Color.ToArgb());
    }

    [Fact]
    public void AKnownLengthGivesTheScale()
    {
        var c = new Canvas();
        Assert.False(c.Calibrate("1.00 m"));	// no line yet
        // This line is 200 px long, the square root of 120² + 160², so "1.00 m" gives 0.005 units
        // per pixel. A unit with no number is refused.
        Drag(c, ToolType.Line, 0, 0, 120, 160);
        Assert.False(c.Calibrate("m"));
        Assert.True(c.Calibrate("1.00 m"));
        Assert.Equal(0.005f, c.Settings.UnitsPerPixel, 6);
        Assert.Equal("m", c.Settings.Units);
        // With a length of 100 px, "2,5 ft" gives 2.5 / 100 = 0.025, so a comma is accepted as the
        // decimal mark.
        Assert.True(c.Calibrate(100, "2,5 ft"));
        Assert.Equal(0.025f, c.Settings.UnitsPerPixel, 6);
        Assert.Equal("ft", c.Settings.Units);
    }
}
