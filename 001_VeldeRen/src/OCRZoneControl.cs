using System;
using System.Drawing;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// An OCR zone of a property laid over the page image, showing the property's name. Its buttons
  /// (read, anchor, delete) sit in a small bar on the parent just above the zone and follow it;
  /// RemoveButtonControl takes the bar away before the zone is removed. The bar stays behind its
  /// zone in the parent's controls, so callers that walk the controls backwards and remove a zone
  /// with its bar never skip one. Moving or resizing the zone with the mouse reads it again.
  /// </summary>
  public class OCRZoneControl : UserControl
  {
    private FlowLayoutPanel pnlButtons;
    private Button btnRead;
    private CheckBox cbAnchor;
    private Button btnDelete;
    private string mPropertyName = "";
    private ZoneStateEnum mZoneState = ZoneStateEnum.ZoneStateNormal;
    // Set while the anchor box is changed from code, so that no event is raised.
    private bool mSettingState = false;

    public event OCRControlEvent OnReadClick;
    public event OCRControlEvent OnDeleted;
    public event ZoneAnchorStateChange OnChangeAnchorState;
    public event ZoneChangeToAnchor OnZoneChangeToAnchor;

    public OCRZoneControl()
    {
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
      BorderStyle = BorderStyle.FixedSingle;
      Size = new Size(200, 60);

      btnRead = new Button();
      btnRead.Text = "Read";
      btnRead.Size = new Size(48, 22);
      btnRead.Click += new EventHandler(btnRead_Click);
      cbAnchor = new CheckBox();
      cbAnchor.Text = "Anchor";
      cbAnchor.AutoSize = true;
      cbAnchor.CheckedChanged += new EventHandler(cbAnchor_CheckedChanged);
      btnDelete = new Button();
      btnDelete.Text = "X";
      btnDelete.Size = new Size(24, 22);
      btnDelete.Click += new EventHandler(btnDelete_Click);
      pnlButtons = new FlowLayoutPanel();
      pnlButtons.AutoSize = true;
      pnlButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      pnlButtons.WrapContents = false;
      pnlButtons.Margin = new Padding(0);
      pnlButtons.BackColor = SystemColors.Control;
      pnlButtons.Controls.Add(btnRead);
      pnlButtons.Controls.Add(cbAnchor);
      pnlButtons.Controls.Add(btnDelete);

      SetStateLook();
    }

    public string PropertyInternalName { get; set; }

    public string PropertyName
    {
      get { return mPropertyName; }
      set
      {
        mPropertyName = value ?? "";
        Invalidate();
      }
    }

    public ZoneStateEnum ZoneState
    {
      get { return mZoneState; }
      set
      {
        mZoneState = value;
        SetStateLook();
      }
    }

    /// <summary>
    /// Takes the button bar off the parent.
    /// </summary>
    public void RemoveButtonControl()
    {
      if (pnlButtons.Parent != null)
        pnlButtons.Parent.Controls.Remove(pnlButtons);
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      if (Parent != null && pnlButtons.Parent != Parent)
      {
        Parent.Controls.Add(pnlButtons);
        PlaceButtons();
      }
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);
      PlaceButtons();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      PlaceButtons();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // The zone was moved or resized: its words are read anew.
      RaiseReadClick();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (Brush b = new SolidBrush(ForeColor))
        e.Graphics.DrawString(mPropertyName, Font, b, 2, 2);
    }

    private void PlaceButtons()
    {
      // Sizing in the constructor comes before the bar exists.
      if (pnlButtons == null || pnlButtons.Parent == null)
        return;
      pnlButtons.Left = Left;
      pnlButtons.Top = Math.Max(0, Top - pnlButtons.Height);
    }

    /// <summary>
    /// Colour after the state: green for a field, orange for an anchor, blue for a field that is
    /// also an anchor. An anchor zone is always one, so it has no anchor box.
    /// </summary>
    private void SetStateLook()
    {
      switch (mZoneState)
      {
        case ZoneStateEnum.ZoneStateAnchor:
          BackColor = Color.FromArgb(80, 255, 160, 0);
          break;
        case ZoneStateEnum.ZoneStateMixed:
          BackColor = Color.FromArgb(80, 0, 128, 255);
          break;
        default:
          BackColor = Color.FromArgb(80, 0, 192, 0);
          break;
      }
      mSettingState = true;
      cbAnchor.Checked = mZoneState != ZoneStateEnum.ZoneStateNormal;
      cbAnchor.Visible = mZoneState != ZoneStateEnum.ZoneStateAnchor;
      mSettingState = false;
      Invalidate();
    }

    private void RaiseReadClick()
    {
      if (OnReadClick != null)
        OnReadClick(this);
    }

    private void btnRead_Click(object sender, EventArgs e)
    {
      RaiseReadClick();
    }

    /// <summary>
    /// A field zone becomes an anchor as well (mixed) when the owner allows it, and back.
    /// </summary>
    private void cbAnchor_CheckedChanged(object sender, EventArgs e)
    {
      if (mSettingState)
        return;
      ZoneStateEnum state = cbAnchor.Checked ? ZoneStateEnum.ZoneStateMixed : ZoneStateEnum.ZoneStateNormal;
      if (cbAnchor.Checked && OnZoneChangeToAnchor != null && !OnZoneChangeToAnchor(this))
      {
        mSettingState = true;
        cbAnchor.Checked = false;
        mSettingState = false;
        return;
      }
      ZoneState = state;
      if (OnChangeAnchorState != null)
        OnChangeAnchorState(this, state);
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      Control parent = Parent;
      RemoveButtonControl();
      if (parent != null)
        parent.Controls.Remove(this);
      if (OnDeleted != null)
        OnDeleted(this);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        RemoveButtonControl();
        pnlButtons.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
