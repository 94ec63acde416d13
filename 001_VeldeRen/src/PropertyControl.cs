using System;
using System.Drawing;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// One document property in the properties panel: its names, value, type and OCR zone. In button
  /// mode (no zone yet) its button asks for a zone; otherwise the button takes the zone away.
  /// Reading the zone (OCRZoneData) shows the words read as the value.
  /// </summary>
  public class PropertyControl : UserControl
  {
    private Label lblName = new Label();
    private TextBox tbValue = new TextBox();
    private Button btnZone = new Button();
    private bool mButtonMode = true;
    private AnchorData mOCRZoneData;

    /// <summary>The zone button was clicked in button mode.</summary>
    internal event PropertyZoneEvent AddZoneClick;
    /// <summary>The zone button was clicked while the property has a zone.</summary>
    internal event PropertyZoneEvent DeleteZoneClick;

    public PropertyControl()
    {
      lblName.Dock = DockStyle.Top;
      lblName.Height = 18;
      btnZone.Dock = DockStyle.Right;
      btnZone.Width = 96;
      btnZone.Click += new EventHandler(btnZone_Click);
      tbValue.Dock = DockStyle.Fill;
      Controls.Add(tbValue);
      Controls.Add(btnZone);
      Controls.Add(lblName);
      Height = 46;
      Width = 260;
      SetButtonText();
    }

    public bool ButtonMode
    {
      get { return mButtonMode; }
      set
      {
        mButtonMode = value;
        SetButtonText();
      }
    }

    public AnchorData OCRZoneData
    {
      get { return mOCRZoneData; }
      set
      {
        mOCRZoneData = value;
        if (value != null)
          PropertyValue = value.FullSentence;
      }
    }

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
      tbValue.BackColor = Color.MistyRose;
      lblName.ForeColor = Color.Red;
    }

    private void SetButtonText()
    {
      btnZone.Text = mButtonMode ? "Add zone" : "Remove zone";
    }

    private void btnZone_Click(object sender, EventArgs e)
    {
      if (mButtonMode)
      {
        if (AddZoneClick != null) AddZoneClick(this);
      }
      else
      {
        if (DeleteZoneClick != null) DeleteZoneClick(this);
      }
    }
  }
}
