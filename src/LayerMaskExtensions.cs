/*
 * Tests whether a layer, or a GameObject's layer, is included in a LayerMask.
 */
using UnityEngine;
public static class LayerMaskExtensions {
	public static bool Contains(this LayerMask layerMask, GameObject gameObj) {
		return layerMask.Contains (gameObj.layer);
	}

	public static bool Contains(this LayerMask layerMask, int layer) {
		// OR-ing in the layer's bit leaves the mask unchanged only if that bit was already set.
		// Example: mask 5 with layer 2 gives 5 | 4 = 5, so the result is true.
		return ((int)layerMask == ((int)layerMask | 1 << layer));
	}
}
