/*
 * Base class for eye states. Startup finds the GregoryCharacter on the same GameObject and picks
 * out the iris material, which subclasses then move through eyeMaterial or EyeTextureOffset.
 * Startup must run before either is used.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match.Environments.Backstreet {
	public abstract class GregoryCharacterEyeState : MonoBehaviour
	{
		protected GregoryCharacter gregoryCharacter;

		protected Material eyeMaterial;

		public virtual void Startup()
		{
			gregoryCharacter = GetComponent<GregoryCharacter>();
			SkinnedMeshRenderer currentRenderer = gregoryCharacter.currentRenderer;
			// Reading renderer.materials returns per-renderer instances, so the iris offset
			// changes only this character. The array is assigned back to the renderer.
			Material[] materials = currentRenderer.materials;
			this.eyeMaterial = materials[GregoryMaterialIndicies.EYE_IRIS];
			currentRenderer.materials = materials;
		}

		public virtual void Shutdown()
		{

		}

		public Vector2 EyeTextureOffset
		{
			get
			{
				return eyeMaterial.mainTextureOffset;
			}
			set
			{
				eyeMaterial.mainTextureOffset = value;
			}
		}
	}
}
