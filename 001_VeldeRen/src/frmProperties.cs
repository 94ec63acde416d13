/*
 * A tool window that lists one PropertyControl row per template property, with the template-name,
 * trial and wait lines above the rows and the Save and Cancel buttons below. The owner fills the
 * rows through AddProperty and reads them back through GetAllProperties or by internal name. Zone
 * clicks in a row are forwarded through OnAddPropertyZone and OnDeletePropertyZone for the owner
 * to handle. Save sets SaveProperties before closing and Cancel closes without it;
 * OnPropertiesFormClosing is raised once, on the first closing that is not cancelled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// The document properties panel beside the main window: the properties of the zone template
  /// with their values and OCR zones, and the template's names. "Save" closes it with
  /// SaveProperties set, so the owner stores the values on the page; closing raises
  /// OnPropertiesFormClosing either way.
  /// </summary>
  public class frmProperties : Form
  {
    private Label lblTemplate = new Label();
    private Label lblTrial = new Label();
    private Label lblWait = new Label();
    private FlowLayoutPanel panelProperties = new FlowLayoutPanel();
    private Panel panelButtons = new Panel();
    private Button btnSave = new Button();
    private Button btnCancel = new Button();
    private List<PropertyControl> properties = new List<PropertyControl>();
    private string mTemplateName;
    private bool mTrialVersion;
    private bool mWaitVisible;
    private bool mClosingRaised = false;

    public event PropertyZoneEvent OnAddPropertyZone;
    public event PropertyZoneEvent OnDeletePropertyZone;
    public event FormPropertiesEvent OnPropertiesFormClosing;

    public frmProperties()
    {
      lblTemplate.Dock = DockStyle.Top;
      lblTemplate.Height = 22;
      lblTemplate.Font = new Font(Font, FontStyle.Bold);
      lblTrial.Dock = DockStyle.Top;
      lblTrial.Height = 34;
      lblTrial.ForeColor = Color.DarkRed;
      lblTrial.Text = "Trial version: at most two text properties.";
      lblTrial.Visible = false;
      lblWait.Dock = DockStyle.Top;
      lblWait.Height = 22;
      lblWait.Text = "Please wait...";
      lblWait.Visible = false;
      panelProperties.Dock = DockStyle.Fill;
      panelProperties.FlowDirection = FlowDirection.TopDown;
      panelProperties.WrapContents = false;
      panelProperties.AutoScroll = true;
      btnSave.Text = "Save";
      btnSave.Size = new Size(90, 26);
      btnSave.Location = new Point(8, 6);
      btnSave.Click += new EventHandler(btnSave_Click);
      btnCancel.Text = "Cancel";
      btnCancel.Size = new Size(90, 26);
      btnCancel.Location = new Point(104, 6);
      btnCancel.Click += new EventHandler(btnCancel_Click);
      panelButtons.Dock = DockStyle.Bottom;
      panelButtons.Height = 38;
      panelButtons.Controls.Add(btnSave);
      panelButtons.Controls.Add(btnCancel);
      // Add order sets docking: the control added last claims its edge first, so the name label
      // sits on top with the trial and wait lines below it, and the fill panel takes what remains
      // above the buttons.
      Controls.Add(panelProperties);
      Controls.Add(panelButtons);
      Controls.Add(lblWait);
      Controls.Add(lblTrial);
      Controls.Add(lblTemplate);
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      StartPosition = FormStartPosition.Manual;
      ShowInTaskbar = false;
      BackColor = SystemColors.Window;
      ClientSize = new Size(300, 500);
      Text = "Document properties";
      // Goes through the setter, so the label starts as "New template".
      TemplateName = null;
    }

    public bool SaveProperties { get; set; }
    public string TemplateComments { get; set; }
    public string TemplateDocPrefix { get; set; }
    public string TemplateFileName { get; set; }
    public ZoneTemplateSource TemplateSource { get; set; }

    public string TemplateName
    {
      get { return mTemplateName; }
      set
      {
        mTemplateName = value;
        // A null or empty name shows "New template"; any other name is prefixed with "Template: ".
        lblTemplate.Text = string.IsNullOrEmpty(value) ? "New template" : "Template: " + value;
      }
    }

    public bool TrialVersion
    {
      get { return mTrialVersion; }
      set
      {
        mTrialVersion = value;
        lblTrial.Visible = value;
      }
    }

    /// <summary>
    /// Shows the wait line and holds the properties while the owner fetches or reads them.
    /// </summary>
    public bool WaitVisible
    {
      get { return mWaitVisible; }
      set
      {
        mWaitVisible = value;
        lblWait.Visible = value;
        // The rows and Save are disabled while waiting, but Cancel stays usable.
        panelProperties.Enabled = !value;
        btnSave.Enabled = !value;
      }
    }

    public PropertyControl AddProperty(string displayName, string internalName, PropertyType type, ZoneStateEnum state)
    {
      PropertyControl pc = new PropertyControl();
      pc.PropertyName = displayName;
      pc.PropertyInternalName = internalName;
      pc.PropertyValueType = type;
      pc.ZoneState = state;
      // Leaves room for a vertical scroll bar plus 6 pixels; for example, a 280-pixel panel with a
      // 17-pixel bar gives 257. The width is set only once, when the row is added.
      pc.Width = panelProperties.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 6;
      pc.AddZoneClick += new PropertyZoneEvent(pc_AddZoneClick);
      pc.DeleteZoneClick += new PropertyZoneEvent(pc_DeleteZoneClick);
      properties.Add(pc);
      panelProperties.Controls.Add(pc);
      return pc;
    }

    public void DeletePropertyControl(PropertyControl pc)
    {
      properties.Remove(pc);
      panelProperties.Controls.Remove(pc);
    }

    public List<PropertyControl> GetAllProperties()
    {
      // Returns a copy, so callers may delete rows while iterating without changing the list they
      // walk.
      return new List<PropertyControl>(properties);
    }

    /// <summary>
    /// Anchor zones and field zones that are anchors as well.
    /// </summary>
    public int GetAnchorsCount()
    {
      // Counts both pure anchor rows and mixed rows.
      return properties.FindAll(p => p.ZoneState == ZoneStateEnum.ZoneStateAnchor || p.ZoneState == ZoneStateEnum.ZoneStateMixed).Count;
    }

    public PropertyControl GetPropertyByInternalName(string internalName)
    {
      // Returns the first row with that internal name, or null if none matches.
      return properties.Find(p => p.PropertyInternalName == internalName);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      // The base call runs the FormClosing handlers first, so a cancel made there stops the event
      // below.
      base.OnFormClosing(e);
      // Raised once: Application.Exit sends closing again to a panel its owner already closed.
      if (!e.Cancel && !mClosingRaised && OnPropertiesFormClosing != null)
      {
        mClosingRaised = true;
        OnPropertiesFormClosing(this);
      }
    }

    private void pc_AddZoneClick(PropertyControl sender)
    {
      // The row leaves button mode before the owner is asked to add its zone.
      sender.ButtonMode = false;
      if (OnAddPropertyZone != null)
        OnAddPropertyZone(sender);
    }

    /// <summary>
    /// The owner removes the zone (and an anchor's property); a field property stays without zone.
    /// </summary>
    private void pc_DeleteZoneClick(PropertyControl sender)
    {
      if (OnDeletePropertyZone != null)
        OnDeletePropertyZone(sender);
      // The owner's handler may have removed the row through DeletePropertyControl; only a row
      // still listed goes back to button mode.
      if (properties.Contains(sender))
        sender.ButtonMode = true;
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
      // Set before Close so the OnPropertiesFormClosing handler already sees it.
      SaveProperties = true;
      Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      Close();
    }
  }
}
