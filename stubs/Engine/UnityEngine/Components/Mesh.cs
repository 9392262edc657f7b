// Stand-in for Unity's Mesh and MeshFilter: keeps vertices, UVs and indices (a per-filter mesh copy on first access, as in Unity); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // Each setter replaces these with new collections, so a copy of the mesh can share them.
        List<Vector3> vertices = new List<Vector3>();
        internal Dictionary<int, List<Vector2>> uvs = new Dictionary<int, List<Vector2>>();
        internal Dictionary<int, int[]> indices = new Dictionary<int, int[]>();

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            vertices = source.vertices;
            uvs = source.uvs;
            indices = source.indices;
        }

        public void GetVertices(List<Vector3> vertices)
        {
            vertices.Clear();
            vertices.AddRange(this.vertices);
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = new List<Vector3>(inVertices);

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            this.uvs = new Dictionary<int, List<Vector2>>(this.uvs) { [channel] = new List<Vector2>(uvs) };
        }

        // Only triangle lists are made by the game; the topology is not kept.
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            this.indices = new Dictionary<int, int[]>(this.indices) { [submesh] = (int[])indices.Clone() };
        }

        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh sharedMesh;
        // Whether sharedMesh is this filter's own mesh; a copy of the filter owns none.
        [NonSerialized] bool ownsMesh;

        /// <summary>The filter's own copy of its mesh, made on first access (a new empty mesh if there is none).</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh || sharedMesh == null)
                {
                    sharedMesh = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh) { name = sharedMesh.name + " Instance" };
                    ownsMesh = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                ownsMesh = true;
            }
        }
    }

    public enum MeshTopology { Triangles }
}
