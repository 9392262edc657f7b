/*
 * Pops a character image in with an elastic scale, an upward slide and a white flash, and slides
 * it back down to leave. The flash writes _FlashAmount to a copy of the image's material, made on
 * first use and destroyed in OnDestroy. Other images that share the original material are
 * therefore left unchanged.
 */
using System;
using Mode;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

public class UIWarmupSpecialCharacter : MonoBehaviour
{
	public Image characterImage;

	/// <summary>
	/// Owned by this component: it is created in GetFlashMotion and destroyed in OnDestroy.
	/// </summary>
	private Material flashMaterial;

	private void OnDestroy()
	{
		if ( flashMaterial != null )
		{
			Destroy( flashMaterial );
		}
	}

	public IMotion GetAnimateInMotion()
	{
		var motion = new GroupMotion();

		var scaleInMotion = MotionUtil.GetScaleFromMotion( this.gameObject, new Vector3( 1.2f, 1.4f, 1f ), 0.4f );
		scaleInMotion.SetEaseEquation( Elastic.easeOut );
		scaleInMotion.startDelay = 0.2f;

		var slideInMotion = MotionUtil.GetSlideFromMotion( this.gameObject, new Vector3( 0f, -700f, 0f ), 0.3f );
		slideInMotion.SetEaseEquation( Quadratic.easeOut );

		// The three motions run together: the slide starts at once, while the scale and the flash
		// each start after 0.2 s.
		motion.Add( scaleInMotion, slideInMotion, this.GetFlashMotion() );

		return motion;
	}

	public IMotion GetAnimateOutMotion()
	{
		var slideOutMotion = MotionUtil.GetSlideToMotion( this.gameObject, new Vector3( 0f, -700f, 0f ), 0.3f );
		slideOutMotion.SetEaseEquation( Quadratic.easeIn );
		return slideOutMotion;
	}

	public IMotion GetFlashMotion()
	{
		Action<float> setFlashAmount = delegate(float flashAmount)
		{
			if ( flashMaterial == null )
			{
				flashMaterial = new Material( characterImage.material );
			}
			flashMaterial.SetFloat( "_FlashAmount", flashAmount );
			characterImage.material = flashMaterial;
			characterImage.SetMaterialDirty();
		};
		// Applied as soon as the motion is built, so the character shows fully flashed during the
		// 0.2 s delay.
		setFlashAmount( 1f );

		var flashMotion = new NumberMotion();
		flashMotion.SetParameters( 1f, 0f );
		flashMotion.SetEaseEquation( Quadratic.easeOut );
		flashMotion.startDelay = 0.2f;
		flashMotion.duration = 0.4f;
		// Eases from 1 to 0 over 0.4 s after the delay; onComplete forces exactly 0 so no flash
		// remains.
		flashMotion.onUpdate += delegate() {
			setFlashAmount( flashMotion.currentValue );
		};
		flashMotion.onComplete += delegate() {
			setFlashAmount( 0f );
		};
		return flashMotion;
	}
}
