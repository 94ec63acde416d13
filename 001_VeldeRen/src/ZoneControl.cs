using System.Drawing;
using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// A barcode zone laid over the page image, with its delete and test buttons.
  /// </summary>
  public class ZoneControl : UserControl
  {
    public Button btnDelete;
    public Button btnTest;

    public ZoneControl()
    {
      btnDelete = new Button();
      btnTest = new Button();
      btnDelete.Text = "X";
      btnDelete.Size = new Size(24, 22);
      btnDelete.Location = new Point(2, 2);
      btnTest.Text = "Test";
      btnTest.Size = new Size(44, 22);
      btnTest.Location = new Point(28, 2);
      Controls.Add(btnDelete);
      Controls.Add(btnTest);
      BorderStyle = BorderStyle.FixedSingle;
      BackColor = Color.FromArgb(255, 255, 192);
      Size = new Size(200, 80);
    }
  }
}
