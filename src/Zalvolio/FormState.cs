using System;
using System.Drawing;

namespace Teltavan.Structs {
////////////////////////////////////////////////////////////////////////////////
//Window state with fixed size
[Serializable]
public struct FormStateFix {
	public bool Maximized;
	public Point Location;
}

//Window state with size
[Serializable]
public struct FormStateSize {
	public bool Maximized;
	public Rectangle Rectangle;
}
}
