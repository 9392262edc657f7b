// Stand-in for the UIShapes plug-in's arc graphic: keeps the arc's end set on it; nothing is drawn.
using UnityEngine.UI;

namespace Scripts.Core.Tools.UIShapes
{
    public class UIArc : MaskableGraphic
    {
        public float To { get; set; }
    }
}
