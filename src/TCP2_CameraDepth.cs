/*
 * Turns the camera's depth texture on or off from RenderDepth, reapplied on enable and on
 * inspector edits, also in edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class TCP2_CameraDepth : MonoBehaviour
{

	public bool RenderDepth = true;

	void OnEnable()
	{
		SetCameraDepth();
	}

	void OnValidate()
	{
		SetCameraDepth();
	}

	void SetCameraDepth()
	{
		var camera = GetComponent<Camera>();
		// Only the Depth bit is set or cleared; other depth texture modes on the camera stay as
		// they are.
		if (RenderDepth)
			camera.depthTextureMode |= DepthTextureMode.Depth;
		else
			camera.depthTextureMode &= ~DepthTextureMode.Depth;
	}
}
