/*
 * An enabled flag plus untyped property values; List<object> boxes value types, so readers must
 * cast back.
 */
using System.Collections.Generic;


namespace Midavel.Match.Replay
{
	public struct ReplayRendererSnapshotData
	{
		#region Fields

		public bool isEnabled;
		public List<object> propertyValues;

		#endregion
	}
}
