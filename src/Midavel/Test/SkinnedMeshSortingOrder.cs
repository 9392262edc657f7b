/*
 * Copies the sorting layer name and order set in the inspector onto the object's
 * SkinnedMeshRenderer once, when it starts.
 */
using UnityEngine;
using Midavel;

namespace Midavel.Test {
  public class SkinnedMeshSortingOrder : MonoBehaviour {
    public string sortingLayerName;
    public int sortingOrder;

    private SkinnedMeshRenderer meshRenderer;
    void Start () {
      meshRenderer = GetComponent<SkinnedMeshRenderer>();
      meshRenderer.sortingLayerName = sortingLayerName;
      meshRenderer.sortingOrder = sortingOrder;
    }
  }
}
