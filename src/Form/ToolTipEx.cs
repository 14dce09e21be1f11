/*
 * Tooltip that shows even over inactive forms, appears after half a second, and stays up to twenty
 * seconds.
 */
using System.Windows.Forms;
using Teltavan;

namespace Zalvolio
{
  public class ToolTipEx : System.Windows.Forms.ToolTip
  {
    public ToolTipEx(System.ComponentModel.IContainer cont) : base(cont)
    {
      ShowAlways = true;
      AutoPopDelay = 20000; // 20 s
      InitialDelay =   500;
      ReshowDelay  =   100;
    } // ToolTipEx::ToolTipEx
  } // class Zalvolio.ToolTipEx
} // namespace Zalvolio
