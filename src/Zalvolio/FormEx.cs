/*
 * Adds helpers to a form for keeping the window on the available screens, saving and restoring its
 * position or bounds, and converting layout sizes between scaled and unscaled pixels. ScaleControl
 * records the factor the framework applies during autoscaling. The Get helpers divide current
 * widths by that factor to get unscaled values for storage, and the Set helpers multiply stored
 * values by it, so a saved width comes back in proportion under a different scale. The save
 * methods read RestoreBounds unless the form is in the normal state. The restore methods act only
 * when the stored values differ from int.MinValue and the rectangle overlaps some screen's working
 * area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Teltavan;
using Teltavan.Structs;

namespace Zalvolio {
////////////////////////////////////////////////////////////////////////////////
public
class FormEx : Form {
	/// <summary>
	/// Pixel size of the font set by SetFontAndScaleFormStd; it is static, so one value serves
	/// every form.
	/// </summary>
	public static int FontSizeStd = 12;

	//--------------------------------------------------------------------------
	//ディスプレイ範囲内に収める
	public void AdjustFormBounds() {
		BoundsSpecified bs = BoundsSpecified.None;
		// When the form is maximized or minimized, its normal-state rectangle is the one tested
		// and corrected.
		Rectangle r = (WindowState == FormWindowState.Normal ?
			Bounds : RestoreBounds);

		//ディスプレイ範囲内に収まっているかテストする
		bool lt = false, rt = false, lb = false, rb = false;
		Screen[] scs = Screen.AllScreens;
		int sncGe = scs.Length;
		// Each corner counts as on screen if any screen's working area contains it, so a form
		// spanning two adjacent monitors can pass without being moved.
		for (int i = 0;i < sncGe;++i) {
			Rectangle ra = scs[i].WorkingArea;
			if (ra.Contains(r.X, r.Y)) lt = true;
			if (ra.Contains(r.X + r.Width, r.Y)) rt = true;
			if (ra.Contains(r.X, r.Y + r.Height)) lb = true;
			if (ra.Contains(r.X + r.Width, r.Y + r.Height)) rb = true;
		}
		if (lt & rt & lb & rb) return;

		// This is the working area of the screen holding the largest part of the rectangle, and
		// the form is fitted to that one screen.
		Rectangle wa = Screen.GetWorkingArea(r);

		// Size is reduced before position so that the clamping below can fit the whole rectangle.
		// For example, with a working area 1920 wide, X=1800 and Width=400 give Right=2200, so X
		// becomes 1520.
		if (r.Width > wa.Width) {
			r.Width = wa.Width;
			bs |= BoundsSpecified.Width;
		}
		if (r.Height > wa.Height) {
			r.Height = wa.Height;
			bs |= BoundsSpecified.Height;
		}

		if (r.Left < wa.Left) {
			r.X = wa.Left;
			bs |= BoundsSpecified.X;
		} else if (r.Right > wa.Right) {
			r.X = wa.Right - r.Width;
			bs |= BoundsSpecified.X;
		}
		if (r.Top < wa.Top) {
			r.Y = wa.Top;
			bs |= BoundsSpecified.Y;
		} else if (r.Bottom > wa.Bottom) {
			r.Y = wa.Bottom - r.Height;
			bs |= BoundsSpecified.Y;
		}
		// bs records which of the four values were changed, and it is passed along with the new
		// rectangle.
		SetBoundsCore(r.X, r.Y, r.Width, r.Height, bs);
	}

	//--------------------------------------------------------------------------
	//ディスプレイ範囲内に収まっていることを確認する
	public static bool IsRectVisible(Rectangle rect) {
		// Returns true if even one pixel overlaps any screen's working area.
		Screen[] scs = Screen.AllScreens;
		for (int sncge = scs.Length, i = 0;i < sncge;++i) {
			if (scs[i].WorkingArea.IntersectsWith(rect)) return true;
		}
		return false;
	}

	//--------------------------------------------------------------------------
	//ウィンドウ状態を保存する
	public FormStateFix GetFormStateFix() {
		FormStateFix state;
		// A minimized form is also saved from RestoreBounds, but with Maximized false.
		if (WindowState == FormWindowState.Maximized) {
			state.Maximized = true;
			state.Location = RestoreBounds.Location;
		} else if (WindowState == FormWindowState.Normal) {
			state.Maximized = false;
			state.Location = Location;
		} else {
			state.Maximized = false;
			state.Location = RestoreBounds.Location;
		}
		return state;
	}

	//ウィンドウ状態を設定する
	public void SetFormStateFix(FormStateFix state) {
		// The saved location is paired with the current Size for the visibility test. The
		// Maximized flag is not applied here.
		Rectangle rect = new Rectangle(state.Location, Size);
		if (state.Location.X != int.MinValue &&
				state.Location.Y != int.MinValue &&
					IsRectVisible(rect)) {
			StartPosition = FormStartPosition.Manual;
			Location = state.Location;
		}
	}

	//--------------------------------------------------------------------------
	//ウィンドウ状態を保存する
	public FormStateSize GetFormStateSize() {
		FormStateSize state;
		if (WindowState == FormWindowState.Maximized) {
			state.Maximized = true;
			state.Rectangle = RestoreBounds;
		} else if (WindowState == FormWindowState.Normal) {
			state.Maximized = false;
			state.Rectangle = Bounds;
		} else {
			state.Maximized = false;
			state.Rectangle = RestoreBounds;
		}
		return state;
	}

	//ウィンドウ状態を設定する
	public void SetFormStateSize(FormStateSize state) {
		// All four fields must differ from int.MinValue before the bounds are applied; Maximized
		// is not applied here either.
		if (state.Rectangle.X != int.MinValue &&
				state.Rectangle.Y != int.MinValue &&
					state.Rectangle.Width != int.MinValue &&
						state.Rectangle.Height != int.MinValue &&
							IsRectVisible(state.Rectangle)) {
			StartPosition = FormStartPosition.Manual;
			Bounds = state.Rectangle;
		}
	}

	//--------------------------------------------------------------------------
	//「フォントとDPI設定のサポート」
	protected SizeF ScaleFactor;	//AutoScaleDimensions

	/// <summary>
	/// The factor is stored only when sizes are being scaled, so location-only scaling leaves it
	/// unchanged. ScaleFactorSet then lets a subclass react to the new factor.
	/// </summary>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
		base.ScaleControl(factor, specified);
		if ((specified & BoundsSpecified.Size) != 0) {
			ScaleFactor = factor;
			ScaleFactorSet();
		}
	}
	//ScaleFactor.Width逆読み
	protected float GetScaleFactorWidth() {
		// Before any scaling ScaleFactor is zero and reads as 1. Values up to 0.5 read as 0.5 and
		// values above 5 read as 5; for example, 1.5 passes through unchanged.
		float f = ScaleFactor.Width;
		//変わることはないが念のため
		if (f <= 0) {
			f = 1;
		} else if (f <= 0.5f) {
			f = 0.5f;
		} else if (f > 5) {
			f = 5;
		}
		return f;
	}
	//ScaleFactor.Height逆読み
	protected float GetScaleFactorHeight() {
		// Same clamping as the width factor: 0 or less gives 1, up to 0.5 gives 0.5, above 5 gives
		// 5.
		float f = ScaleFactor.Height;
		//変わることはないが念のため
		if (f <= 0) {
			f = 1;
		} else if (f <= 0.5f) {
			f = 0.5f;
		} else if (f > 5) {
			f = 5;
		}
		return f;
	}
	//設定（オーバーライド・オプション）
	protected virtual void ScaleFactorSet() {
	}

	//ScaleFactorの逆読み
	public int[] GetListViewWidth(System.Windows.Forms.ListView.ColumnHeaderCollection Columns) {
		// With factor 1.5, a column 150 wide is stored as 100, and a column 15 wide gives 10,
		// which is raised to the floor of 12.
		float width = this.GetScaleFactorWidth();
		int i, w;
		int sncGe = Columns.Count;
		int[] v = new int[sncGe];

		for (i = 0; i < sncGe; ++i) {
			w = (int)Math.Round(Columns[i].Width / width);
			//最小限
			v[i] = (w < 12 ? 12 : w);
		}
		return v;
	}
	//--------------------------------------------------------------------------
	//ScaleFactor
	public void SetListViewWidth(System.Windows.Forms.ListView.ColumnHeaderCollection Columns, int[] ListViewWidth) {
		float width = this.GetScaleFactorWidth();
		int i, v;
		int sncGe = Columns.Count;
		// A null array counts as empty. A missing entry or one below 12 falls back to the column's
		// current width, which is then scaled too. A stored 100 at factor 1.5 becomes 150, and
		// results are capped at 20000.
		int sncList = (ListViewWidth != null ? ListViewWidth.Length : 0);

		for (i = 0; i < sncGe; ++i) {
			v = (i < sncList ? ListViewWidth[i] : 0);
			//予防線
			if (v < 12) {	//最小限
				v = Columns[i].Width;
			}
			v = (int)Math.Round(v * width);
			if (v > 20000) {
				v = 20000;
			}
			Columns[i].Width = v;
		}
	}
	//--------------------------------------------------------------------------
	//ScaleFactorの逆読み
	public int GetSplitDistWidth(System.Windows.Forms.SplitContainer splitcontainer) {
		float width = this.GetScaleFactorWidth();
		// Unscaled distance, with the same floor of 12 as list view columns.
		int v = (int)Math.Round(splitcontainer.SplitterDistance / width);
		//最小限
		return (v >= 12 ? v : 12);
	}
	//ScaleFactor
	public void SetSplitDistWidth(System.Windows.Forms.SplitContainer splitcontainer, int SplitDist) {
		float width = this.GetScaleFactorWidth();
		// A stored value below 12 falls back to the current distance before scaling; the result is
		// capped at 20000.
		int v = SplitDist;
		//予防線
		if (v < 12) {	//最小限
			v = splitcontainer.SplitterDistance;
		}
		v = (int)Math.Round(v * width);
		if (v > 20000) {
			v = 20000;
		}
		splitcontainer.SplitterDistance = v;

	}
	//--------------------------------------------------------------------------
	public void SetListViewVirtualListSize(System.Windows.Forms.ListView lvw, int VirtualListSize) {
		// In any of these cases (no handle, not virtual, not Details view, new size of 1 or less,
		// or current size of 0 or less), the size is simply assigned.
		if (!lvw.IsHandleCreated || !lvw.VirtualMode ||
				lvw.View != System.Windows.Forms.View.Details ||
				VirtualListSize <= 1 ||
				lvw.VirtualListSize <= 0) {
			//そのまま
			lvw.VirtualListSize = VirtualListSize;
			return;
		}
		// If a top item exists, the view is left where it is so that a content change does not
		// disturb the user's scroll position.
		if (lvw.TopItem != null) {
			//予防線
			//一般的な内容変化でユーザの動作を中断しないこと
			lvw.VirtualListSize = VirtualListSize;
			return;
		}
		// Otherwise item 0 is made the top item before the size changes.
		lvw.TopItem = lvw.Items[0];
		lvw.VirtualListSize = VirtualListSize;
	}
	//--------------------------------------------------------------------------
	public void SetFontAndScaleFormStd() {
		//文字フォント
		this.Font = new System.Drawing.Font("Tahoma", FormEx.FontSizeStd, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
		//文字寸法
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		// 7×14 is the base that font autoscaling compares with the current font's dimensions to
		// compute the factor passed to ScaleControl.
		this.AutoScaleDimensions = new System.Drawing.SizeF(7, 14);
	}
}

////////////////////////////////////////////////////////////////////////////////
}
