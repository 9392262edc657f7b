/*
 * Inspector pairing of a setup environment type with its SpriteRenderSizeFitter.
 */
using UnityEngine;

namespace Midavel.MatchSetup
{
	public class MatchSetupEnvironmentBackground : MonoBehaviour
	{
		public MatchSetupEnvironmentType environmentType;
		public SpriteRenderSizeFitter sizeFitter;
	}
}
