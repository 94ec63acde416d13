using System.Collections.Generic;
using System.Windows.Forms;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// The document properties panel of the zone template: its properties, their OCR zones and the
  /// template's names. Declared for the zones issue.
  /// </summary>
  public class frmProperties : Form
  {
    private FlowLayoutPanel panelProperties = new FlowLayoutPanel();
    private List<PropertyControl> properties = new List<PropertyControl>();

    public event PropertyZoneEvent OnAddPropertyZone;
    public event PropertyZoneEvent OnDeletePropertyZone;
    public event FormPropertiesEvent OnProperiesFormClosing;

    public frmProperties()
    {
      panelProperties.Dock = DockStyle.Fill;
      panelProperties.FlowDirection = FlowDirection.TopDown;
      panelProperties.AutoScroll = true;
      Controls.Add(panelProperties);
      Text = "Properties";
    }

    public bool SaveProperties { get; set; }
    public string TemplateComments { get; set; }
    public string TemplateDocPrefix { get; set; }
    public string TemplateFileName { get; set; }
    public string TemplateName { get; set; }
    public ZoneTemplateSource TemplateSource { get; set; }
    public bool TrialVersion { get; set; }
    public bool WaitVisible { get; set; }

    public PropertyControl AddProperty(string displayName, string internalName, PropertyType type, ZoneStateEnum state)
    {
      PropertyControl pc = new PropertyControl();
      pc.PropertyName = displayName;
      pc.PropertyInternalName = internalName;
      pc.PropertyValueType = type;
      pc.ZoneState = state;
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
      return new List<PropertyControl>(properties);
    }

    public int GetAnchorsCount()
    {
      return properties.FindAll(p => p.ZoneState == ZoneStateEnum.ZoneStateAnchor).Count;
    }

    public PropertyControl GetPropertyByInternalName(string internalName)
    {
      return properties.Find(p => p.PropertyInternalName == internalName);
    }
  }
}
