/*
 * Eases only the alpha of a named color property on a Renderer's material, from its alpha on the
 * first played frame to targetValue. The Material property picks renderer.material when
 * materialIndex is negative, and otherwise that slot of renderer.materials. Every write first
 * reads the current color back, so RGB changes made elsewhere survive.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	public class MaterialColorAlphaPropertyMotion : EaseEquationMotion
	{
		// [Animation Value] 시작 값
		public float startValue;
		// [Animation Value] 변화량
		public float deltaValue;

		public float targetValue;

		// 현재 값
		private float currentValue;

		public Renderer renderer;
		public string propertyName;
		/// <summary>
		/// -1, the default, selects the renderer's main material.
		/// </summary>
		public int materialIndex;

		public MaterialColorAlphaPropertyMotion() : base()
		{
			this.currentValue = 0;
		}

		public void SetParameters(float targetValue, Renderer renderer, string propertyName, int materialIndex = -1)
		{
			this.targetObject = renderer;
			this.targetValue = targetValue;
			this.renderer = renderer;
			this.propertyName = propertyName;
			this.materialIndex = materialIndex;
		}

		protected override void PlayNextFrame()
		{

			if(this.renderer == null)
			{
				this.isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		public override void Reset()
		{
			base.Reset();

			if(this.resetFromStart)
			{
				Material material = this.Material;
				Color color = material.GetColor(this.propertyName);
				// Only alpha is rewound; RGB keeps its current value.
				color.a = this.startValue;
				material.SetColor(this.propertyName, color);
                this.Material = material;
			}
		}

		protected override void ApplyValue(float value)
		{
			// 현재의 값을 적용한다.
			this.currentValue = this.startValue + this.deltaValue * value;
			Material material = this.Material;
			// Reading the color fresh each frame keeps RGB in step with any other writer; for
			// example, start 1, target 0 and eased 0.25 set alpha 0.75.
			Color color = material.GetColor(this.propertyName);
			color.a = this.currentValue;
			material.SetColor(this.propertyName, color);
			
			this.Material = material;
		}

		protected override void OnBeforeStart()
		{
			// The start alpha is read once per start, so a repeat without resetFromStart begins
			// from the alpha reached at the end.
			this.startValue = this.Material.GetColor(this.propertyName).a;
			this.deltaValue = this.targetValue - this.startValue;
		}

		private Material Material
		{
			get 
			{
				if (this.materialIndex < 0) return this.renderer.material;
				else return this.renderer.materials[this.materialIndex];
			}
			set 
			{
				if (this.materialIndex < 0)
				{
					this.renderer.material = value;
				}
				else
				{
					this.renderer.materials[this.materialIndex] = value;
				}
			}
		}
	}
}
