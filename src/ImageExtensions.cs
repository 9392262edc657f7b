/*
 * Sets only the alpha of an Image's color and keeps its RGB. Color is a struct, so the copy is
 * modified and then assigned back.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions {
	public static void SetAlpha(this Image image, float alpha) {
		if (image == null) {
			throw new System.ArgumentNullException ("image");
		}
		var col = image.color;
		col.a = alpha;
		image.color = col;
	}
}
