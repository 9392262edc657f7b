/*
 * Pairs a Renderer with a list of named, typed property entries; both structs are Serializable so
 * Unity can save them.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Midavel.Match.Replay
{
	[System.Serializable]
	public struct ReplayRendererData
	{
		#region Fields

		public Renderer renderer;
		/// <summary>
		/// Copying this struct copies only the list reference, so both copies share one list.
		/// </summary>
		public List<ReplayRendererPropertyData> properties;

		#endregion
	}


	[System.Serializable]
	public struct ReplayRendererPropertyData
	{
		#region Fields

		public string name;
		public ReplayRendererPropertyType type;

		#endregion
	}
}
