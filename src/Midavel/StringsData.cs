/*
 * Text collections grouped by id and type, with static lookups over an array of collections and
 * per-collection lookups of entries by id.
 */
using System;
using System.Collections.Generic;
namespace Midavel
{
	public class StringsData
	{
		public StringsData() { }

		public static StringCollectionData GetCollection(StringCollectionData[] collections, string type)
		{
			// Array.Find returns the first collection whose type matches, or null when none does.
			return Array.Find(collections, x => type == x.type);
		}

		public static StringCollectionData GetCollection(StringCollectionData[] collections, int id)
		{
			return Array.Find(collections, x => id == x.id);
		}
	}

	[Serializable]
	public class StringCollectionData
	{
		public int id;
		public string type;
		public StringData[] values;

		public StringCollectionData() { }

		public int GetIndexOf(int id)
		{
			// A null values array is treated as empty, so the result is -1 when values is null or
			// when no entry has the id.
			var list = new List<StringData>(values ?? new StringData[0]);
			return list.FindIndex(0, x => x.id == id);
		}

		public string GetTextById(int id)
		{
			var list = new List<StringData>(values);
			return list.Find(x => x.id == id).text;
		}

		public string[] GetAsStrings()
		{
			var list = new List<string>();
			for (int i = 0; i < values.Length; i++)
			{
				list.Add(values[i].text);
			}
			return list.ToArray();
		}
	}

	[Serializable]
	public class StringData
	{
		public int id;
		public string text;
		public StringData() { }
	}
}
