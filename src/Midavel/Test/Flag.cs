/*
 * Animates a flag by rewriting its mesh vertices every visible frame. Start copies the original
 * vertices twice and records their x and y bounds. Update then advances a wave phase and, from
 * each untouched original vertex, builds a displaced copy into the second list, which it writes
 * back to the mesh. Movement is damped along x, so one edge stays fixed while the far edge swings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Test {
  public class Flag : MonoBehaviour {
    public Vector3 wavePosition;
    public Vector3 waveSpeed;
    public Vector3 waveAmount;
    public Vector3 waveAmountFactor;

    public Vector3 offsetSize;

    public float orientationAmount;
    public float scaleFactorAmount;

    private MeshRenderer currentMeshRenderer;
    private MeshFilter currentMeshFilter;
    private Mesh currentMesh;

    /// <summary>
    /// Original vertices are only read, so each frame starts from the rest pose and offsets never
    /// build up.
    /// </summary>
    private List<Vector3> initialVertices;
    private List<Vector3> meshVertices;

    /// <summary>
    /// Only x and y bounds are kept, and only minX and maxX are used, to scale motion across the
    /// flag's width.
    /// </summary>
    private Vector2 minVertex;
    private Vector2 maxVertex;

    private int vertexCount;

    private void Start () {
      currentMeshRenderer = GetComponent<MeshRenderer>();
      currentMeshFilter = GetComponent<MeshFilter>();
      currentMesh = currentMeshFilter.mesh;

      meshVertices = new List<Vector3>();
      initialVertices = new List<Vector3>();
      currentMesh.GetVertices(initialVertices);
      currentMesh.GetVertices(meshVertices);

      minVertex = new Vector2(float.MaxValue, float.MaxValue);
      maxVertex = new Vector2(float.MinValue, float.MinValue);
      for (int i = 0; i < initialVertices.Count; i++) {
        var vertex = initialVertices[i];
        if (vertex.x < minVertex.x) { minVertex.x = vertex.x; }
        if (vertex.y < minVertex.y) { minVertex.y = vertex.y; }
        if (vertex.x > maxVertex.x) { maxVertex.x = vertex.x; }
        if (vertex.y > maxVertex.y) { maxVertex.y = vertex.y; }
      }
      vertexCount = initialVertices.Count;
    }

    private void Update () {
      // Hidden flags skip both the phase step and the mesh update, so their wave pauses.
      if (!currentMeshRenderer.isVisible) { return; }

      // The phase moves a fixed amount per frame, so wave speed follows frame rate.
      wavePosition += waveSpeed;

      for (int i = 0; i < vertexCount; i++) {
        Vector3 initialVertex = initialVertices[i];
        Vector3 meshVertex = meshVertices[i];

        // At minX this is 1 and at maxX it is 0: with x from -5 to 5, a vertex at x 0 gets 0.5.
        float scaleFactor = 1f - (initialVertex.x - minVertex.x) / (maxVertex.x - minVertex.x);
        // Caps the factor, so scaleFactorAmount below 1 stops the flag from moving more than that
        // fraction.
        scaleFactor = Mathf.Min(scaleFactor, scaleFactorAmount);

        float moveX = Mathf.Cos(wavePosition.x + initialVertex.x * offsetSize.x) * scaleFactor;
        float moveY = Mathf.Sin(wavePosition.y + initialVertex.y * offsetSize.y) * scaleFactor;
        float moveZ = Mathf.Sin(wavePosition.z + initialVertex.x * offsetSize.z) * scaleFactor;

        // X leans in proportion to the vertex's height and the scale factor, then adds the cosine
        // wave.
        meshVertex.x = initialVertex.x + (initialVertex.y * orientationAmount * scaleFactor) + (moveX * (waveAmount.x / waveAmountFactor.x));
        meshVertex.y = initialVertex.y + (moveY * (waveAmount.y / waveAmountFactor.y));
        meshVertex.z = initialVertex.z + (moveZ * (waveAmount.z / waveAmountFactor.z));

        meshVertices[i] = meshVertex;
      }

      currentMesh.SetVertices(meshVertices);
    }
  }
}
