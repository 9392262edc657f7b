// Stand-in for Unity UI's Graphic, MaskableGraphic and Image: keep their colour, material and sprite; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;

        // No mesh is built, so there is nothing to mark for rebuilding or to size from a sprite.
        public void SetAllDirty() { }
        public void SetMaterialDirty() { }
        public void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public enum CanvasUpdate { }
}
