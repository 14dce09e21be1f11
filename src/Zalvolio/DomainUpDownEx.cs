/*
 * Steps a domain up-down control through its items by whole mouse-wheel notches of 120. Partial
 * wheel deltas build up until they add to a notch, and each notch then calls the up or down button
 * once. Wheel input is skipped while Alt or Shift is held or any mouse button is down, and an
 * event already marked handled is ignored.
 */
using System.Windows.Forms;

namespace Zalvolio {
////////////////////////////////////////////////////////////////////////////////

//=============================================================================
//ノッチ１個＝＋／－１２０（３６０の３分の１）が一般規定。
//１ノッチ＝整数変換して１２０が基本。
public
class DomainUpDownEx : DomainUpDown {
	public const float WHEEL_DELTA = 120; //１ノッチ整数変換の除数

	private int WheelDelta = 0;

	//--------------------------------------------------------------------------
	protected override void OnMouseWheel(MouseEventArgs e) {
		//.NET Framework 2.0 から
		HandledMouseEventArgs HandledE = e as HandledMouseEventArgs;
		if (HandledE != null) {
			if (HandledE.Handled) {
				return;
			}
			HandledE.Handled = true;
		}
		if ((ModifierKeys & (Keys.Alt | Keys.Shift)) != 0 ||
				MouseButtons != 0) {
			return;
		}
		WheelDelta += e.Delta;
		// The leftover delta is kept for the next event: three deltas of 40 reach 120, giving one
		// UpButton and leaving 0; a delta of -250 gives NotchCount -2 (truncated toward zero), two
		// DownButton calls, and leaves -10.
		int NotchCount = (int)(WheelDelta / WHEEL_DELTA);
		if (NotchCount != 0) {
			WheelDelta -= (int)(NotchCount * WHEEL_DELTA);
			if (NotchCount > 0) {
				while (NotchCount > 0) {
					UpButton();
					--NotchCount;
				}
			} else {
				while (NotchCount < 0) {
					DownButton();
					++NotchCount;
				}
			}
		}
	}
}

////////////////////////////////////////////////////////////////////////////////
}
