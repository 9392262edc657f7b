/*
 * Spectator variant that can carry a banner. On startup it first applies the base flip, then, if
 * useBanner is on, prefabs exist and a container is set, it spawns one prefab from
 * RandomUtil.GetValue under the container.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class FlagSpectator : Spectator
	{
		public GameObject[] BannerPrefabs;

		public Transform bannerContainer;

		public bool useBanner;

		public override void OnStartup()
		{
			base.OnStartup();
			if (useBanner && BannerPrefabs.Length > 0 && !(bannerContainer == null))
			{
				GameObject bannerPrefab = RandomUtil.GetValue(BannerPrefabs);
				GameObject banner = Object.Instantiate(bannerPrefab, bannerContainer);
				SpriteRenderer spectatorRenderer = GetComponent<SpriteRenderer>();
				SpriteRenderer[] componentsInChildren = banner.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer spriteRenderer in componentsInChildren)
				{
					// Copying the carrier's sortingOrder onto every banner sprite keeps the banner
					// drawn at the same order as the spectator.
					spriteRenderer.sortingOrder = spectatorRenderer.sortingOrder;
				}
			}
		}
	}
}
