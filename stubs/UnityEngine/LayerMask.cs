// Stand-in for the Unity engine: LayerMask, a bit mask of layers that converts to and from int.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LayerMask {
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) {
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
