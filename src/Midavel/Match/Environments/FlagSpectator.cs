using UnityEngine;

namespace Midavel.Match.Environments
{
	/// <summary>
	/// Spectator that can carry one randomly chosen banner prefab.
	/// </summary>
	public class FlagSpectator : Spectator
	{
		public GameObject[] BannerPrefabs;

		public Transform bannerContainer;

		public bool useBanner;

		public override void OnStartup()
		{
			base.OnStartup();
			// Needs useBanner, at least one prefab and a container, otherwise no banner is made.
			if (useBanner && BannerPrefabs.Length > 0 && !(bannerContainer == null))
			{
				GameObject original = RandomUtil.GetValue(BannerPrefabs);
				GameObject gameObject = Object.Instantiate(original, bannerContainer);
				SpriteRenderer component = GetComponent<SpriteRenderer>();
				SpriteRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer spriteRenderer in componentsInChildren)
				{
					// Copies the spectator's sorting order so the banner draws in its layer.
					spriteRenderer.sortingOrder = component.sortingOrder;
				}
			}
		}
	}
}
