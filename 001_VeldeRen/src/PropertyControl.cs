using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// One document property in the properties panel: its names, value, type and OCR zone.
  /// </summary>
  public class PropertyControl : UserControl
  {
    private Label lblName = new Label();
    private TextBox tbValue = new TextBox();

    public PropertyControl()
    {
      lblName.Dock = DockStyle.Left;
      tbValue.Dock = DockStyle.Fill;
      Controls.Add(tbValue);
      Controls.Add(lblName);
      Height = 24;
    }

    public bool ButtonMode { get; set; }
    public AnchorData OCRZoneData { get; set; }
    public string PropertyInternalName { get; set; }
    public PropertyType PropertyValueType { get; set; }
    public ZoneStateEnum ZoneState { get; set; }

    public string PropertyName
    {
      get { return lblName.Text; }
      set { lblName.Text = value; }
    }

    public string PropertyValue
    {
      get { return tbValue.Text; }
      set { tbValue.Text = value; }
    }

    /// <summary>Marks a property the library does not have.</summary>
    public void SetInvalidPropertyState()
    {
      tbValue.BackColor = System.Drawing.Color.MistyRose;
    }
  }
}
