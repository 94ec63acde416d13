using System.Drawing;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// An OCR zone of a property laid over the page image. Declared for the zones issue.
  /// </summary>
  public class OCRZoneControl : UserControl
  {
    public event OCRControlEvent OnReadClick;
    public event OCRControlEvent OnDeleted;
    public event ZoneAnchorStateChange OnChangeAnchorState;
    public event ZoneChangeToAnchor OnZoneChangeToAnchor;

    public OCRZoneControl()
    {
      BorderStyle = BorderStyle.FixedSingle;
      BackColor = Color.FromArgb(192, 255, 192);
      Size = new Size(200, 60);
    }

    public string PropertyInternalName { get; set; }
    public string PropertyName { get; set; }
    public ZoneStateEnum ZoneState { get; set; }

    public void RemoveButtonControl()
    {
    }
  }
}
