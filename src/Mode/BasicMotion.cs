/*
 * A plain Motion that adds nothing to its base class's behavior.
 */
using UnityEngine;

namespace Mode
{
	public class BasicMotion: Motion
	{
		public BasicMotion()
		{
		}
	}
}
