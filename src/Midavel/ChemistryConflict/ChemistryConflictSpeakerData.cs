/*
 * Serializable speaker records. One type is a wrapper around a speaker list. Another is a speaker
 * with an id, a name and optional replacement text, whose type is derived from its id. The last
 * assigns a speaker id to a side within one conflict.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.ChemistryConflict
{
[System.Serializable]
public class ChemistryConflictSpeakerListData
{
	public List<ChemistryConflictSpeakerData> speakers;

	public ChemistryConflictSpeakerListData()
	{
		speakers = new List<ChemistryConflictSpeakerData>();
	}

	/// <summary>
	/// Keeps the passed list itself rather than a copy.
	/// </summary>
	public ChemistryConflictSpeakerListData(List<ChemistryConflictSpeakerData> speakers)
	{
		this.speakers = speakers;
	}
}

[System.Serializable]
public class ChemistryConflictSpeakerData
{
    public int id;
    public string name;
    public string replacement;

    public ChemistryConflictSpeakerData(int id, string name)
    {
        this.id = id;
        this.name = name;
    }
    
    /// <summary>
    /// False when replacement is null or empty.
    /// </summary>
    public bool HasReplacement { get { return string.IsNullOrEmpty(replacement) == false; }}
    public ChemistryConflictSpeakerType Type { get { return ChemistryConflictUtil.GetSpeakerTypeById(id); }}
}
	
[System.Serializable]
public class ChemistryConflictNodeSpeakerData
{
	public int id;
	public ChemistryConflictSpeakerSideType sideType;
	
	public ChemistryConflictNodeSpeakerData(int id, ChemistryConflictSpeakerSideType sideType)
	{
		this.id = id;
		this.sideType = sideType;
	}
}
}
