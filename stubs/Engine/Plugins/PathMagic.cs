// Stand-in for the PathMagic plug-in's path component: keeps the position set on it; no path is followed.
using UnityEngine;

namespace Jacovone
{
    public class PathMagic : MonoBehaviour
    {
        public float CurrentPos { get; set; }
    }
}
