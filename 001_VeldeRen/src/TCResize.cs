using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// Lets the user resize a zone control with the mouse: dragging its right edge, bottom edge or
  /// bottom right corner. It attaches itself to the control's mouse events.
  /// </summary>
  public class TCResize
  {
    private const int EdgeWidth = 6;
    private const int MinSize = 20;

    private Control mControl;
    private bool mResizing = false;
    private bool mRight = false;
    private bool mBottom = false;
    private Point mStart;
    private Size mStartSize;

    public TCResize(Control control)
    {
      mControl = control;
      mControl.MouseDown += new MouseEventHandler(control_MouseDown);
      mControl.MouseMove += new MouseEventHandler(control_MouseMove);
      mControl.MouseUp += new MouseEventHandler(control_MouseUp);
    }

    private void control_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
        return;
      mRight = e.X >= mControl.Width - EdgeWidth;
      mBottom = e.Y >= mControl.Height - EdgeWidth;
      if (!mRight && !mBottom)
        return;
      mResizing = true;
      mStart = mControl.PointToScreen(e.Location);
      mStartSize = mControl.Size;
    }

    private void control_MouseMove(object sender, MouseEventArgs e)
    {
      if (mResizing)
      {
        Point p = mControl.PointToScreen(e.Location);
        int w = mRight ? Math.Max(MinSize, mStartSize.Width + p.X - mStart.X) : mStartSize.Width;
        int h = mBottom ? Math.Max(MinSize, mStartSize.Height + p.Y - mStart.Y) : mStartSize.Height;
        mControl.Size = new Size(w, h);
        return;
      }
      // The cursor tells where a drag resizes; the control mover leaves those places alone.
      bool right = e.X >= mControl.Width - EdgeWidth;
      bool bottom = e.Y >= mControl.Height - EdgeWidth;
      if (right && bottom)
        mControl.Cursor = Cursors.SizeNWSE;
      else if (right)
        mControl.Cursor = Cursors.SizeWE;
      else if (bottom)
        mControl.Cursor = Cursors.SizeNS;
      else
        mControl.Cursor = Cursors.Default;
    }

    private void control_MouseUp(object sender, MouseEventArgs e)
    {
      mResizing = false;
    }
  }
}

namespace VeldeRen.Helper
{
  /// <summary>
  /// Lets the user move a control inside its parent by dragging it with the left mouse button
  /// (not where TCResize shows a sizing cursor); the control stays within the parent.
  /// </summary>
  public static class ControlMover
  {
    private static bool mMoving = false;
    private static Point mStart;
    private static Point mStartLocation;

    public static void Init(Control control)
    {
      control.MouseDown += new MouseEventHandler(control_MouseDown);
      control.MouseMove += new MouseEventHandler(control_MouseMove);
      control.MouseUp += new MouseEventHandler(control_MouseUp);
    }

    private static void control_MouseDown(object sender, MouseEventArgs e)
    {
      Control c = (Control)sender;
      if (e.Button != MouseButtons.Left || c.Cursor == Cursors.SizeNWSE || c.Cursor == Cursors.SizeWE || c.Cursor == Cursors.SizeNS)
        return;
      mMoving = true;
      mStart = c.PointToScreen(e.Location);
      mStartLocation = c.Location;
      c.BringToFront();
    }

    private static void control_MouseMove(object sender, MouseEventArgs e)
    {
      if (!mMoving)
        return;
      Control c = (Control)sender;
      Point p = c.PointToScreen(e.Location);
      int x = mStartLocation.X + p.X - mStart.X;
      int y = mStartLocation.Y + p.Y - mStart.Y;
      if (c.Parent != null)
      {
        x = Math.Max(0, Math.Min(x, c.Parent.ClientSize.Width - c.Width));
        y = Math.Max(0, Math.Min(y, c.Parent.ClientSize.Height - c.Height));
      }
      c.Location = new Point(x, y);
    }

    private static void control_MouseUp(object sender, MouseEventArgs e)
    {
      mMoving = false;
    }
  }
}
