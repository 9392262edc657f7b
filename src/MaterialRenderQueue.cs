/*
 * Gives the MeshRenderer's material the render queue set in the inspector, once in Awake.
 */
using UnityEngine;
using Midavel;

public class MaterialRenderQueue : MonoBehaviour {
  public int renderQueue;
  void Awake () {
    var meshRenderer = GetComponent<MeshRenderer>();
    // The queue is set on the renderer's material and then assigned back.
    var material = meshRenderer.material;
    material.renderQueue = renderQueue;
    meshRenderer.material = material;
  }
}
