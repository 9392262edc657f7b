/*
 * Serializable root list of all speakers and conflicts. The Add methods give each new item the
 * largest existing id plus one, or 0 when the list is empty or null, so ids stay unique even when
 * removals leave gaps. Lookups by id or by chapter, scene and part return the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Midavel.ChemistryConflict
{
[System.Serializable]
public class ChemistryConflictData
{
    public List<ChemistryConflictSpeakerData> speakers;
    public List<ConflictData> conflicts;

    public ChemistryConflictData()
    {
        speakers = new List<ChemistryConflictSpeakerData>();
        conflicts = new List<ConflictData>();
    }

    public ChemistryConflictSpeakerData AddSpeaker(string name)
    {
        int id = 0;
        
        if(speakers == null)
        {
            speakers = new List<ChemistryConflictSpeakerData>();
        }
        else if(speakers.Count > 0)
        {
            id = speakers.Max(x => x.id) + 1;
        }

        ChemistryConflictSpeakerData data = new ChemistryConflictSpeakerData(id,name);
        // The placeholder name counts list entries rather than using the id. With speakers of ids
        // 0 and 5, the new speaker gets id 6 and replacement "Character3".
        data.replacement = "Character" + (speakers.Count+1);

        speakers.Add(data);
        
        return data;
    }

    public ChemistryConflictSpeakerData GetSpeakerById(int id)
    {
        return speakers.Find(x => x.id == id);
    }

    public ConflictData AddConflict(string name)
    {
        int id = 0;
        
        if(conflicts == null)
        {
            conflicts = new List<ConflictData>();
        }
        else if(conflicts.Count > 0)
        {
            id = conflicts.Max(x => x.id) + 1;
        }

        ConflictData data = new ConflictData(id, name);
        
        conflicts.Add(data);
        
        return data;
    }

    public ConflictData GetConflictDataById(int id)
    {
        return conflicts.Find(x => x.id == id);
    }

    public ConflictData GetConflict(int chapter, int scene, int part)
    {
        return conflicts.Find(x => x.chapter == chapter && x.scene == scene && x.part == part);
    }

    /// <summary>
    /// Returns null when there are no conflicts. Otherwise it returns the conflict with the
    /// requested id, falling back to the first conflict in the list when that id is not found.
    /// </summary>
    public ConflictData GetDefaultConflict(int defaultConflictId)
    {
        if(conflicts == null || !conflicts.Any())
        {
            return null;
        }

        ConflictData cd = GetConflictDataById(defaultConflictId);

        if(cd != null)
        {
            return cd;
        }

        return conflicts.FirstOrDefault();
    }

    public bool HasSpeakers { get { return speakers != null && speakers.Any() == true; }}
    public bool HasConflicts { get { return conflicts != null && conflicts.Any() == true; }}
}
}
