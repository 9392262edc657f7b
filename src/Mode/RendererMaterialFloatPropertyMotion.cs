/*
 * Tweens one float shader property on a renderer's material from its value at start to a target
 * value. SetParameters picks the renderer, the property name and the material slot. OnBeforeStart
 * reads the start value and the delta. ApplyValue writes start plus delta times the eased value on
 * each frame. Reset can restore the start value.
 */
using UnityEngine;

namespace Mode {
	public class RendererMaterialFloatPropertyMotion : EaseEquationMotion {	

		public float startValue;
		public float deltaValue;		
		public float targetValue;
		private float currentValue;
		public Renderer renderer;
		public string propertyName;
		public int materialIndex;

		public RendererMaterialFloatPropertyMotion () {
			currentValue = 0;
		}

		/// <summary>
		/// A negative materialIndex, which is the default, addresses renderer.material. An index of
		/// zero or more addresses that slot of renderer.materials.
		/// </summary>
		public void SetParameters(float targetValue, Renderer renderer, string propertyName, int materialIndex = -1)  {
			this.targetObject = renderer;
			this.targetValue = targetValue;
			this.renderer = renderer;
			this.propertyName = propertyName;
			this.materialIndex = materialIndex;
		}

		protected override void PlayNextFrame () {
			if (renderer == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		public override void Reset () {
			base.Reset ();
			if (resetFromStart) {	
				Material material = Material;
				material.SetFloat(propertyName, startValue);
				Material = material;
			}
		}

		protected override void ApplyValue (float value) {	
			// Example: start 0.2, target 1 and an eased value of 0.5 give 0.2 + 0.8 * 0.5 = 0.6.
			currentValue = startValue + deltaValue * value;			
			Material material = Material;
			material.SetFloat(propertyName, currentValue);
			Material = material;
		}

		protected override void OnBeforeStart () {						
			Material material = Material;
			// The start value is read when the tween begins, so it reflects any changes made after
			// SetParameters.
			startValue = material.GetFloat(propertyName); 			
			deltaValue = targetValue - startValue;
		}

		private Material Material {
			get {
				if (materialIndex < 0) return renderer.material;
				else return renderer.materials[materialIndex];
			} set {
				if (materialIndex < 0) {
					renderer.material = value;                  
				} else {
					renderer.materials[materialIndex] = value;
                }
            }
        }		
	}
}
