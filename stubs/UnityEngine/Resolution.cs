// Stand-in for the Unity engine: Resolution, a screen mode (size in pixels and refresh rate in Hz).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Resolution {
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}
}
