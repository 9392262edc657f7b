/*
 * Draws a tiling texture on a camera-centred quad and scrolls it by shifting the material's
 * texture offset every frame. Start picks the texture whose type matches backgroundType.
 * Invalidate then builds a quad sized to the camera view and sets the tiling from screen size,
 * texture size and aspect ratio. The material is the renderer's shared one, so texture, tiling and
 * offset changes reach every renderer that shares it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel
{
    [System.Serializable]
    public class UIScrollBackgroundAsset
    {
        public ScrollingBackgroundType backgroundType;
        public Texture2D texture;
    }

    public class UIScrollingBackground : MonoBehaviour
    {
        public UIScrollBackgroundAsset[] assets;
        public ScrollingBackgroundType backgroundType;
        public Vector2 scrollVelocity;
        public float scrollFactor;
        public Vector2 textureSize;
        public float desiredAspectRatio;

        MeshRenderer currentRenderer;
        Material currentMaterial;
        Vector2 textureOffset;

        void Start()
        {
            currentRenderer = GetComponent<MeshRenderer>();
            currentMaterial = currentRenderer.sharedMaterial;
            textureOffset = currentMaterial.mainTextureOffset;
            // First throws if no asset has the selected type.
            currentMaterial.mainTexture = assets.Where(x => x.backgroundType == backgroundType).First().texture;
            Invalidate();
        }

        void Invalidate()
        {
            MeshFilter meshFilterComponent = GetComponent<MeshFilter>();
            Mesh mesh = meshFilterComponent.mesh;
            Mesh newMesh = new Mesh();

            // Center this thing on the camera view
            Camera camera = Camera.main;
            Vector3 v = camera.transform.position;
            Vector3 p = transform.position;
            // Keeps this object's depth and follows the camera only in x and y.
            transform.position = new Vector3(v.x, v.y, p.z);

            // The +z distance from this thing to the camera
            // Gives us the screen dimensions based on the field of view
            Vector3 size = ScreenUtil.GetScreenHalfExtents(camera, p.z);
            Vector3[] vertices = new Vector3[4];

            // Calculate what the aspect ratio should be based on the desired
            float scale = camera.aspect / desiredAspectRatio;

            Vector2 customScale = currentMaterial.mainTextureScale;
            // Example: a 1920-pixel-wide screen, a textureSize.x of 512, and a camera aspect equal
            // to desiredAspectRatio give a scale of 1 and 3.75 repeats across the screen.
            customScale.x = Screen.width / textureSize.x * scale;
            customScale.y = Screen.height / textureSize.y * scale;

            float halfXExtent = size.x;
            float halfYExtent = size.y;
            vertices[0].x = -halfXExtent;
            vertices[0].y = -halfYExtent;
            vertices[1].x = halfXExtent;
            vertices[1].y = -halfYExtent;
            vertices[2].x = halfXExtent;
            vertices[2].y = halfYExtent;
            vertices[3].x = -halfXExtent;
            vertices[3].y = halfYExtent;
            newMesh.SetVertices(new List<Vector3> {
                vertices[0],
                vertices[1],
                vertices[2],
                vertices[3]
            });
            // Two triangles, 0-2-1 and 0-3-2, cover the quad. The four corners are listed from
            // bottom-left going counter-clockwise.
            newMesh.SetIndices(new[] { 0, 2, 1, 0, 3, 2 }, MeshTopology.Triangles, 0);
            newMesh.SetUVs(0, new List<Vector2>
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(1, 1),
                new Vector2(0, 1)
            });

            newMesh.RecalculateBounds();
            newMesh.RecalculateNormals();
            meshFilterComponent.mesh = newMesh;

            currentMaterial.mainTextureScale = customScale;
        }

        void Update()
        {
            // Advances per frame, not per second, so scroll speed follows the frame rate; a larger
            // scrollFactor slows it.
            textureOffset.x += (scrollVelocity.x / scrollFactor);
            textureOffset.y += (scrollVelocity.y / scrollFactor);
            currentMaterial.mainTextureOffset = textureOffset;
        }
    }
}
