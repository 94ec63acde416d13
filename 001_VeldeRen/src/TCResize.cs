using System.Windows.Forms;

namespace VeldeRen
{
  /// <summary>
  /// Lets the user resize a zone control with the mouse. Declared for the zones issue.
  /// </summary>
  public class TCResize
  {
    private Control mControl;

    public TCResize(Control control)
    {
      mControl = control;
    }
  }
}

namespace VeldeRen.Helper
{
  /// <summary>
  /// Lets the user move a zone control with the mouse. Declared for the zones issue.
  /// </summary>
  public static class ControlMover
  {
    public static void Init(System.Windows.Forms.Control control)
    {
    }
  }
}
