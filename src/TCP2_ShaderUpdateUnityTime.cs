using UnityEngine;

public class TCP2_ShaderUpdateUnityTime : MonoBehaviour
{
	// Update is called once per frame
	void LateUpdate()
	{
		// Shaders read the game clock from the global "unityTime", in seconds since start.
		Shader.SetGlobalFloat("unityTime", Time.time);
	}
}
