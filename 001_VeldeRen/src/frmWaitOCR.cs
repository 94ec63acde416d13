/*
 * A top-most tool window with a single label that fills it and centers its recognition message; it
 * has no logic of its own, so closing it is left to the code that shows it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// A small window shown while OCR runs.
  /// </summary>
  public class frmWaitOCR : Form
  {
    public frmWaitOCR()
    {
      Label lbl = new Label();
      lbl.Text = "Recognition in progress, please wait...";
      lbl.Dock = DockStyle.Fill;
      lbl.TextAlign = ContentAlignment.MiddleCenter;
      Controls.Add(lbl);
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      StartPosition = FormStartPosition.CenterScreen;
      ShowInTaskbar = false;
      TopMost = true;
      ClientSize = new Size(300, 80);
      Text = "The eDocStation";
    }
  }
}
