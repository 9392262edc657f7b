/*
 * Records and replays frames of scene state. Initialize captures each ReplayObject's active flag,
 * transform, listed renderer properties and particle emission into lists it reuses. ApplySnapshot
 * writes one captured frame back, and LerpSnapshot blends two frames, A and B, matching objects
 * across them by identity even when their list positions have shifted. Renderer values are stored
 * as boxed objects in the order of each renderer's property list, so capture and playback must
 * walk the same property list for the casts to line up. Entries whose object has been destroyed
 * are removed from the lists during playback.
 */
namespace Midavel.Match.Replay
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class ReplaySnapshotData
	{
		/// <summary>
		/// Time.time at the moment of capture.
		/// </summary>
		public float frameTime;
		/// <summary>
		/// One entry per ReplayObject, in the order Initialize was given them. An entry is kept
		/// from one capture to the next when the same object sits at the same index.
		/// </summary>
		public List<ReplayObjectSnapshotData> replayObjectSnapshotDataList;
		private static int counter;

		
		/// <summary>
		/// Fills this instance in place so that repeated captures can reuse its lists and entries
		/// instead of building new ones.
		/// </summary>
		public void Initialize (List<ReplayObject> replayObjects)
		{
			frameTime = Time.time;
			int replayObjectsCount = replayObjects.Count;

			// Capacity is four slots above the object count, so 10 objects give capacity 14. It is
			// raised when too small and never lowered.
			if (replayObjectSnapshotDataList == null)
				replayObjectSnapshotDataList = new List<ReplayObjectSnapshotData>(replayObjectsCount + 4);
			else if (replayObjectSnapshotDataList.Capacity < replayObjectsCount + 4)
				replayObjectSnapshotDataList.Capacity = replayObjectsCount + 4;
			
			// The count is read once, before any entries are added, and then passed to HasIndex
			// for each index.
			int snapshotCount = replayObjectSnapshotDataList.Count;
			for (int i = 0; i < replayObjectsCount; i++) {
				ReplayObject replayObject = replayObjects[i];
				Transform replayTransform = replayObject.targetTransform;

				bool hasSnapshot = replayObjectSnapshotDataList.HasIndex(i, snapshotCount);
				ReplayObjectSnapshotData snapshotData = 
					!hasSnapshot ? null : replayObjectSnapshotDataList[i];
				// A new entry replaces the old one when it is missing or belongs to a different
				// object, so an entry is only overwritten in place when it already holds this same
				// object.
				if (snapshotData == null || snapshotData.replayObject != replayObject) {
					snapshotData = new ReplayObjectSnapshotData();
					if (hasSnapshot)
						replayObjectSnapshotDataList[i] = snapshotData;
					else
						replayObjectSnapshotDataList.Add(snapshotData);
				}

				snapshotData.replayObject = replayObject;
				snapshotData.isActive = replayObject.targetObject.activeSelf;
				// useLocal picks local or world space here, and ApplySnapshot and LerpSnapshot
				// write back in the same space.
				snapshotData.position = !replayObject.useLocal ? replayTransform.position : replayTransform.localPosition;
				snapshotData.rotation = !replayObject.useLocal ? replayTransform.rotation : replayTransform.localRotation;
				// Scale is captured only when recordScale is set, so a reused entry otherwise
				// keeps its old value. Playback also reads scale only under recordScale.
				if (replayObject.recordScale) snapshotData.scale = replayTransform.localScale;

				#region render
				if (snapshotData.rendererList == null)
					snapshotData.rendererList = new List<ReplayRendererSnapshotData>(replayObject.targetRenderers.Count);
				int rendererSnapshotCount = snapshotData.rendererList.Count;

				for (int j = 0; j < replayObject.targetRenderers.Count; j++) {
					// Built from default and filled field by field, then stored at index j by
					// SetOrAdd below.
					ReplayRendererSnapshotData renderSnapshotData = default(ReplayRendererSnapshotData);
					ReplayRendererData rendererData = replayObject.targetRenderers[j];
					Renderer renderer = rendererData.renderer;

					renderSnapshotData.isEnabled = renderer.enabled;

					ReplayRendererData replayData = replayObject.targetRenderers[j];
					int propertiesLength = replayData.properties.Count;
					// propertyValues stays null when the renderer lists no properties. The loop
					// below then never runs, so nothing is ever added to it.
					if (propertiesLength > 0)
						renderSnapshotData.propertyValues = new List<object>(propertiesLength);

					// Values are stored in property order, so index k here is index k in
					// ApplySnapshot and LerpSnapshot.
					for (int k = 0; k < propertiesLength; k++) {
						ReplayRendererData data = replayObject.targetRenderers[j];
						ReplayRendererPropertyData propertyData = data.properties[k];
						string property = propertyData.name;
						ReplayRendererData rendererData2 = replayObject.targetRenderers[j];
						ReplayRendererPropertyData propertyData2 = rendererData2.properties[k];
						ReplayRendererPropertyType propertyType = propertyData2.type;
						// saveValue stays null for a type the switch does not list, and that null
						// is still added, which keeps the later indices aligned.
						object saveValue = null;

						// Renderer.material gives this renderer its own material instance,
						// creating one on first access, so the reads below see per-renderer
						// values.
						switch (propertyType)
						{
						case ReplayRendererPropertyType.COLOR:
							// A SpriteRenderer's "color" is read from the component itself, while
							// any other color comes from the material by property name.
							if (renderer is SpriteRenderer && property.Equals("color"))
								saveValue = (renderer as SpriteRenderer).color;
							else saveValue = renderer.material.GetColor(property);
							break;
						case ReplayRendererPropertyType.FLOAT:
							// For a TrailRenderer, "width" and "time" map to the component's
							// widthMultiplier and time, while any other float comes from the
							// material.
							if (renderer is TrailRenderer && property.Equals("width"))
								saveValue = (renderer as TrailRenderer).widthMultiplier;
							else if (renderer is TrailRenderer && property.Equals("time"))
								saveValue = (renderer as TrailRenderer).time;
							else saveValue = renderer.material.GetFloat(property);
							break;
						case ReplayRendererPropertyType.VECTOR:
							saveValue = renderer.material.GetVector(property);
							break;
						case ReplayRendererPropertyType.INT:
							saveValue = renderer.material.GetInt(property);
							break;
						case ReplayRendererPropertyType.TEXTURE:
							saveValue = renderer.material.GetTexture(property);
							break;
						case ReplayRendererPropertyType.TEXTURE_OFFSET:
							saveValue = renderer.material.GetTextureOffset(property);
							break;
						case ReplayRendererPropertyType.TEXTURE_SCALE:
							saveValue = renderer.material.GetTextureScale(property);
							break;
						case ReplayRendererPropertyType.MATRIX:
							saveValue = renderer.material.GetMatrix(property);
							break;
						case ReplayRendererPropertyType.COLOR_ARRAY:
							saveValue = renderer.material.GetColorArray(property);
							break;
						case ReplayRendererPropertyType.FLOAT_ARRAY:
							saveValue = renderer.material.GetFloatArray(property);
							break;
						case ReplayRendererPropertyType.MATRIX_ARRAY:
							saveValue = renderer.material.GetMatrixArray(property);
							break;
						case ReplayRendererPropertyType.VECTOR_ARRAY:
							saveValue = renderer.material.GetVectorArray(property);
							break;
						}
						renderSnapshotData.propertyValues.Add(saveValue);
					}	
					// Stored at index j, using the renderer snapshot count read before this loop.
					snapshotData.rendererList.SetOrAdd(renderSnapshotData, j, rendererSnapshotCount);
				}
				#endregion

				#region particles
				if (snapshotData.particleSystemList == null)
					snapshotData.particleSystemList = new List<ReplayParticleSystemSnapshotData>(replayObject.targetParticleSystems.Count);
				int particleSnapshotCount = snapshotData.particleSystemList.Count;

				for (int j = 0; j < replayObject.targetParticleSystems.Count; j++) {
					ReplayParticleSystemSnapshotData particleData = default(ReplayParticleSystemSnapshotData);
					ParticleSystem ps = replayObject.targetParticleSystems[j].particleSystem;
					// Only the enabled flag of each particle system's emission is recorded.
					particleData.emissionEnabled = ps.emission.enabled;
					snapshotData.particleSystemList.SetOrAdd(particleData, j, particleSnapshotCount);
				}
				#endregion
			}
		}

		/// <summary>
		/// Writes this frame's recorded values straight onto every remaining object, with no
		/// blending.
		/// </summary>
		public void ApplySnapshot ()
		{
			// Walks backwards so that RemoveAt on a destroyed object's entry does not shift
			// entries that have not been visited yet.
			for (int i = replayObjectSnapshotDataList.Count - 1; i >= 0; i--) {
				ReplayObjectSnapshotData snapshotObject = replayObjectSnapshotDataList[i];

				//objects will become invalid (Unity signals this null) when they are destroyed, if so we just 
				//take them out of the list
				if (!ReplayObjectSnapshotData.IsValid(snapshotObject)) {
					replayObjectSnapshotDataList.RemoveAt(i);
					continue;
				}

				GameObject targetObject = snapshotObject.replayObject.targetObject;
				targetObject.SetActive(snapshotObject.isActive);
				// Writes through targetTransform, the same transform Initialize read.
				Transform targetTransform = snapshotObject.replayObject.targetTransform;
				if (snapshotObject.replayObject.useLocal) {
					targetTransform.localPosition = snapshotObject.position;
					targetTransform.localRotation = snapshotObject.rotation;
				} else {
					targetTransform.position = snapshotObject.position;
					targetTransform.rotation = snapshotObject.rotation;
				}

				if (snapshotObject.replayObject.recordScale)
					targetTransform.localScale = snapshotObject.scale;

				for (int j = 0; j < snapshotObject.replayObject.targetRenderers.Count; j++) {
					ReplayRendererData data = snapshotObject.replayObject.targetRenderers[j];
					Renderer renderer = data.renderer;
					// The object's renderers and their property lists must have the same lengths
					// as at capture, otherwise rendererList[j] or propertyValues[k] goes out of
					// range.
					ReplayRendererSnapshotData renderSnapshotData = snapshotObject.rendererList[j];
					renderer.enabled = renderSnapshotData.isEnabled;

					for (int k = 0; k < snapshotObject.replayObject.targetRenderers[j].properties.Count; k++) {
						ReplayRendererData rendererData = snapshotObject.replayObject.targetRenderers[j];
						ReplayRendererPropertyData propertyData = rendererData.properties[k];
						string property = propertyData.name;
						ReplayRendererData rendererData2 = snapshotObject.replayObject.targetRenderers[j];
						ReplayRendererPropertyData propertyData2 = rendererData2.properties[k];	
						ReplayRendererPropertyType propertyType = propertyData2.type;
						// Each cast below unboxes the stored object to the exact type its property
						// type implies. For example, a FLOAT entry holds a boxed float and must
						// come back as float, not int.
						object saveData = snapshotObject.rendererList[j].propertyValues[k];

						switch (propertyType)
						{
						case ReplayRendererPropertyType.COLOR:
							if (renderer is SpriteRenderer && property.Equals("color")) {
								SpriteRenderer spriteRenderer = (SpriteRenderer)renderer;
								spriteRenderer.color = (Color)saveData;
							} else renderer.material.SetColor(property, (Color)saveData);
							break;
						case ReplayRendererPropertyType.FLOAT:
							if (renderer is TrailRenderer && property.Equals("width")) {
								TrailRenderer trailRenderer = (TrailRenderer)renderer;
								trailRenderer.widthMultiplier = (float)saveData;
							} else if (renderer is TrailRenderer && property.Equals("time")) {
								TrailRenderer trailRenderer = (TrailRenderer)renderer;
								trailRenderer.time = (float)saveData;
							} else renderer.material.SetFloat(property, (float)saveData);
							break;
						case ReplayRendererPropertyType.VECTOR:
							renderer.material.SetVector(property, (Vector4)saveData);
							break;
						case ReplayRendererPropertyType.INT:
							renderer.material.SetInt(property, (int)saveData);
							break;
						case ReplayRendererPropertyType.TEXTURE:
							renderer.material.SetTexture(property, (Texture)saveData);
							break;
						case ReplayRendererPropertyType.TEXTURE_OFFSET:
							renderer.material.SetTextureOffset(property, (Vector2)saveData);
							break;
						case ReplayRendererPropertyType.TEXTURE_SCALE:
							renderer.material.SetTextureScale(property, (Vector2)saveData);
							break;
						case ReplayRendererPropertyType.MATRIX:
							renderer.material.SetMatrix(property, (Matrix4x4)saveData);
							break;
						case ReplayRendererPropertyType.COLOR_ARRAY:
							renderer.material.SetColorArray(property, (Color[])saveData);
							break;
						case ReplayRendererPropertyType.FLOAT_ARRAY:
							renderer.material.SetFloatArray(property, (float[])saveData);
							break;
						case ReplayRendererPropertyType.MATRIX_ARRAY:
							renderer.material.SetMatrixArray(property, (Matrix4x4[])saveData);
							break;
						case ReplayRendererPropertyType.VECTOR_ARRAY:
							renderer.material.SetVectorArray(property, (Vector4[])saveData);
							break;
						}
					}
				}

				for (int j = 0; j < snapshotObject.replayObject.targetParticleSystems.Count; j++) {
					ParticleSystem ps = snapshotObject.replayObject.targetParticleSystems[j].particleSystem;
					{
						// EmissionModule is a struct, but its setters write through to the
						// particle system, so setting enabled on this local copy takes effect.
						var emission = ps.emission;
						emission.enabled = snapshotObject.particleSystemList[j].emissionEnabled;
					}
				}
			}
		}

		/// <summary>
		/// Blends from A at normalizedTime 0 to B at 1, writing onto A's objects. Position,
		/// rotation, scale, colors, floats, vectors, ints and texture offset and scale are
		/// interpolated. Active state, renderer enabled flags, textures, matrices, arrays and
		/// emission switch from A to B at 0.5.
		/// </summary>
		public static void LerpSnapshot (ReplaySnapshotData snapshotA, ReplaySnapshotData snapshotB, float normalizedTime)
		{
			// How far the matching B entry sat from i at the last window-search hit, so lower
			// indices try i - indexShift first. If A index 7 matched B index 5, the shift is 2 and
			// A index 6 first tries B index 4.
			int indexShift = 0;
			// Iterates A backwards so that removals do not disturb the lower indices still to be
			// visited.
			for (int i = snapshotA.replayObjectSnapshotDataList.Count - 1; i >= 0; i--) {
				ReplayObjectSnapshotData replayObjectSnapshotDataA = snapshotA.replayObjectSnapshotDataList[i];
			
				//objects will become invalid (Unity signals this null) when they are destroyed, if so we just 
				//take them out of the list
				if (!ReplayObjectSnapshotData.IsValid(replayObjectSnapshotDataA)) {
					snapshotA.replayObjectSnapshotDataList.RemoveAt(i);
					// A destroyed entry at the same index in B is removed as well, and HasIndex
					// guards that lookup.
					if (snapshotB.replayObjectSnapshotDataList.HasIndex(i) && !ReplayObjectSnapshotData.IsValid(snapshotB.replayObjectSnapshotDataList[i]))
						snapshotB.replayObjectSnapshotDataList.RemoveAt(i);
					continue;
				}

				ReplayObjectSnapshotData replayObjectSnapshotDataB = null;

				// First guess: B at i - indexShift. The index must be above 0, so B index 0 is
				// never chosen here and is left to the later checks.
				if (i - indexShift < snapshotB.replayObjectSnapshotDataList.Count && 
					i - indexShift > 0) {
					replayObjectSnapshotDataB = snapshotB.replayObjectSnapshotDataList[i - indexShift];
				}
				// Second guess: B at the same index i, taken only when the shifted guess did not
				// match.
				if (i < snapshotB.replayObjectSnapshotDataList.Count &&
					!ReplayObjectSnapshotData.IsMatching(replayObjectSnapshotDataA, replayObjectSnapshotDataB, false, true)) {
					replayObjectSnapshotDataB = snapshotB.replayObjectSnapshotDataList[i];
				}

				// Third try: search B within i ± (count difference + 1), clamped to B's bounds.
				// With 10 entries in A, 8 in B and i = 5, countDiff is 2 and j runs from 2 to 7. A
				// hit updates indexShift for the following indices.
				if (!ReplayObjectSnapshotData.IsMatching(replayObjectSnapshotDataA, replayObjectSnapshotDataB, false, true)) {
					int countDiff = Mathf.Abs(snapshotA.replayObjectSnapshotDataList.Count - snapshotB.replayObjectSnapshotDataList.Count);
					for (int j = Mathf.Max(0, i - countDiff - 1); j < Mathf.Min(i + countDiff + 1, snapshotB.replayObjectSnapshotDataList.Count); j++) {
						if (snapshotB.replayObjectSnapshotDataList[j].replayObject == replayObjectSnapshotDataA.replayObject) {
							indexShift = i - j;
							replayObjectSnapshotDataB = snapshotB.replayObjectSnapshotDataList[j];
							break;
						}
					}
					//last ditch effort to find a matching snapshot in case the index stuff didn't work
					if (!ReplayObjectSnapshotData.IsMatching(replayObjectSnapshotDataA, replayObjectSnapshotDataB, false, true)) {
						// Find scans the whole of B and yields null when no entry holds this
						// object.
						replayObjectSnapshotDataB = 
							snapshotB.replayObjectSnapshotDataList.Find(x => x.replayObject == replayObjectSnapshotDataA.replayObject);
					}
				}

				// Without a valid match in B, this object is left untouched for this frame.
				if (ReplayObjectSnapshotData.IsValid(replayObjectSnapshotDataB))
				{
					//we instantly change to the B snapshot's active state
					if (normalizedTime < 0.5f) {
						GameObject targetObjectA = replayObjectSnapshotDataA.replayObject.targetObject;
						targetObjectA.SetActive(replayObjectSnapshotDataA.isActive);
					} else {
						// This is the same object as targetObjectA, because a match requires equal
						// replayObject references.
						GameObject targetObjectB = replayObjectSnapshotDataB.replayObject.targetObject;
						targetObjectB.SetActive(replayObjectSnapshotDataB.isActive);
					}

					// The transform and renderer lists come from A's ReplayObject, which is the
					// same object B refers to.
					Transform targetTransform = replayObjectSnapshotDataA.replayObject.targetTransform;
					if (replayObjectSnapshotDataA.replayObject.useLocal) {
						targetTransform.localPosition = Vector3.Lerp(replayObjectSnapshotDataA.position, replayObjectSnapshotDataB.position, normalizedTime);
						// Quaternion.Lerp interpolates the components and then normalizes, so the
						// turn speed is not constant the way Slerp's is.
						targetTransform.localRotation = Quaternion.Lerp(replayObjectSnapshotDataA.rotation, replayObjectSnapshotDataB.rotation, normalizedTime);
					} else {
						targetTransform.position = Vector3.Lerp(replayObjectSnapshotDataA.position, replayObjectSnapshotDataB.position, normalizedTime);
						targetTransform.rotation = Quaternion.Lerp(replayObjectSnapshotDataA.rotation, replayObjectSnapshotDataB.rotation, normalizedTime);
					}

					if (replayObjectSnapshotDataA.replayObject.recordScale)
						targetTransform.localScale = Vector3.Lerp(replayObjectSnapshotDataA.scale, replayObjectSnapshotDataB.scale, normalizedTime);

					for (int j = 0; j < replayObjectSnapshotDataA.replayObject.targetRenderers.Count; j++) {
						ReplayRendererData featureData = replayObjectSnapshotDataA.replayObject.targetRenderers[j];
						Renderer renderer = featureData.renderer;

						if (normalizedTime < 0.5f) {
							// As in ApplySnapshot, both rendererLists must have one entry per
							// current renderer.
							ReplayRendererSnapshotData renderSnapshotDataA = replayObjectSnapshotDataA.rendererList[j];
							renderer.enabled = renderSnapshotDataA.isEnabled;
						} else {
							ReplayRendererSnapshotData renderSnapshotDataB = replayObjectSnapshotDataB.rendererList[j];
							renderer.enabled = renderSnapshotDataB.isEnabled;
						}

						for (int k = 0; k < replayObjectSnapshotDataA.replayObject.targetRenderers[j].properties.Count; k++) {
							ReplayRendererData rendererData = replayObjectSnapshotDataA.replayObject.targetRenderers[j];
							ReplayRendererPropertyData propertyData = rendererData.properties[k];	
							string property = propertyData.name;
							ReplayRendererData rendererData2 = replayObjectSnapshotDataA.replayObject.targetRenderers[j];
							ReplayRendererPropertyData propertyData2 = rendererData2.properties[k];
							ReplayRendererPropertyType propertyType = propertyData2.type;
							ReplayRendererSnapshotData renderSnapshotDataA = replayObjectSnapshotDataA.rendererList[j];
							object saveDataA = renderSnapshotDataA.propertyValues[k];
							// B's values are read at the same j and k as A's, which relies on both
							// frames having been captured with the same renderer and property
							// lists.
							object saveDataB = replayObjectSnapshotDataB.rendererList[j].propertyValues[k];
							switch (propertyType)
							{
							case ReplayRendererPropertyType.COLOR:
								Color colorA = (Color)saveDataA;
								Color colorB = (Color)saveDataB;
								Color colorLerp = Color.Lerp(colorA, colorB, normalizedTime);
								if (renderer is SpriteRenderer && property.Equals("color")) {
									SpriteRenderer spriteRenderer = (SpriteRenderer)renderer;
									spriteRenderer.color = colorLerp;
								} else renderer.material.SetColor(property, colorLerp);
								break;
							case ReplayRendererPropertyType.FLOAT:
								float floatA = (float)saveDataA;
								float floatB = (float)saveDataB;
								float floatLerp = Mathf.Lerp(floatA, floatB, normalizedTime);
								if (renderer is TrailRenderer && property.Equals("width")) {
									TrailRenderer trailRenderer = (TrailRenderer)renderer;
									trailRenderer.widthMultiplier = floatLerp;
								} else if (renderer is TrailRenderer && property.Equals("time")) {
									TrailRenderer trailRenderer = (TrailRenderer)renderer;
									trailRenderer.time = floatLerp;
								} else renderer.material.SetFloat(property, floatLerp);
								break;
							case ReplayRendererPropertyType.VECTOR:
								Vector4 vectorA = (Vector4)saveDataA;
								Vector4 vectorB = (Vector4)saveDataB;
								renderer.material.SetVector(property, Vector4.Lerp(vectorA, vectorB, normalizedTime));
								break;
							case ReplayRendererPropertyType.INT:
								int intA = (int)saveDataA;
								int intB = (int)saveDataB;
								// Ints are blended as floats and then rounded. From 2 to 5 at 0.5
								// the blend is 3.5, and Mathf.RoundToInt returns the even
								// neighbour at .5, giving 4.
								renderer.material.SetInt(property, Mathf.RoundToInt(Mathf.Lerp((float)intA, (float)intB, normalizedTime)));
								break;
							case ReplayRendererPropertyType.TEXTURE:
								// A texture reference cannot be blended, so it switches from A to
								// B at the halfway point.
								if (normalizedTime < 0.5f)
									renderer.material.SetTexture(property, (Texture)saveDataA);
								else
									renderer.material.SetTexture(property, (Texture)saveDataB);
								break;
							case ReplayRendererPropertyType.TEXTURE_OFFSET:
								Vector2 offsetA = (Vector2)saveDataA;
								Vector2 offsetB = (Vector2)saveDataB;
								renderer.material.SetTextureOffset(property, Vector2.Lerp(offsetA, offsetB, normalizedTime));
								break;
							case ReplayRendererPropertyType.TEXTURE_SCALE:
								Vector2 scaleA = (Vector2)saveDataA;
								Vector2 scaleB = (Vector2)saveDataB;
								renderer.material.SetTextureScale(property, Vector2.Lerp(scaleA, scaleB, normalizedTime));
								break;
							case ReplayRendererPropertyType.MATRIX:
								// Matrices and all array types are switched at 0.5 as well, not
								// interpolated.
								if (normalizedTime < 0.5f)
									renderer.material.SetMatrix(property, (Matrix4x4)saveDataA);
								else
									renderer.material.SetMatrix(property, (Matrix4x4)saveDataB);
								break;
							case ReplayRendererPropertyType.COLOR_ARRAY:
								if (normalizedTime < 0.5f)
									renderer.material.SetColorArray(property, (Color[])saveDataA);
								else
									renderer.material.SetColorArray(property, (Color[])saveDataB);
								break;
							case ReplayRendererPropertyType.FLOAT_ARRAY:
								if (normalizedTime < 0.5f)
									renderer.material.SetFloatArray(property, (float[])saveDataA);
								else
									renderer.material.SetFloatArray(property, (float[])saveDataB);
								break;
							case ReplayRendererPropertyType.MATRIX_ARRAY:
								if (normalizedTime < 0.5f)
									renderer.material.SetMatrixArray(property, (Matrix4x4[])saveDataA);
								else
									renderer.material.SetMatrixArray(property, (Matrix4x4[])saveDataB);
								break;
							case ReplayRendererPropertyType.VECTOR_ARRAY:
								if (normalizedTime < 0.5f)
									renderer.material.SetVectorArray(property, (Vector4[])saveDataA);
								else
									renderer.material.SetVectorArray(property, (Vector4[])saveDataB);
								break;
							}
						}
					}

					for (int j = 0; j < replayObjectSnapshotDataA.replayObject.targetParticleSystems.Count; j++) {
						ReplayParticleSystemData psData = replayObjectSnapshotDataA.replayObject.targetParticleSystems[j];
						ParticleSystem ps = psData.particleSystem;
						// Assigning enabled on this struct copy writes through to the particle
						// system, as in ApplySnapshot.
						var emission = ps.emission;
						if (normalizedTime < 0.5f) {
							ReplayParticleSystemSnapshotData particleData = replayObjectSnapshotDataA.particleSystemList[j];
							emission.enabled = particleData.emissionEnabled;
						} else
							emission.enabled = replayObjectSnapshotDataB.particleSystemList[j].emissionEnabled;
					}
				}
			}
		}
	}
}
