/*
 * Holds one conflict: its place by chapter, scene and part, the characters involved, its chemistry
 * scales and environment, per-conflict speaker sides, its node graph and its metadata. AddNode
 * gives ids as the largest existing id plus one and makes the first node both ENTRY and the
 * default entry. GetChemistryImpact maps an answer's impact from -1 to 1 onto the positive or
 * negative scale. GetFirstSpeakerId searches the default entry node for the first speaker on a
 * given side.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Midavel.ChemistryConflict
{
[System.Serializable]
public class ConflictData
{
    public int id;
    public int chapter;
    public int scene;
    public int part;
    public string name;
    public ChemistryConflictCharacterType withCharacter;
    public ChemistryConflictCharacterType againstCharacter;
    public int defaultEntryNodeId;
    public float positiveChemistryScale;
    public float negativeChemistryScale;
    public ChemistryConflictEnvironmentType environmentType;
    public List<ChemistryConflictNodeSpeakerData> speakers;
    public List<ChemistryConflictNodeData> nodes;
    public List<string> metadata;

    /// <summary>
    /// Leaves every field at its type default, so the lists stay null here, unlike the named
    /// constructor.
    /// </summary>
    public ConflictData()
    {
        
    }
    
    /// <summary>
    /// Uses -1 to mean unset for chapter, scene, part and the entry node id, and starts both
    /// chemistry scales at 10.
    /// </summary>
    public ConflictData(int id, string name)
    {
        this.id = id;
        this.chapter = -1;
        this.scene = -1;
        this.part = -1;
        this.name = name;
        this.withCharacter = ChemistryConflictCharacterType.NONE;
        this.againstCharacter = ChemistryConflictCharacterType.NONE;
        this.defaultEntryNodeId = -1;
        this.positiveChemistryScale = 10f;
        this.negativeChemistryScale = 10f;
        this.environmentType = ChemistryConflictEnvironmentType.NONE;
        this.speakers = new List<ChemistryConflictNodeSpeakerData>();
        this.nodes = new List<ChemistryConflictNodeData>();
        this.metadata = new List<string>();
    }

    public ChemistryConflictNodeData AddNode(string name)
    {
        int id = 0;
        
        if(nodes == null)
        {
            nodes = new List<ChemistryConflictNodeData>();
        }
        else if(nodes.Count > 0)
        {
            id = nodes.Max(x => x.id) + 1;
        }

        ChemistryConflictNodeData data = new ChemistryConflictNodeData(id, name);

        // True only for the very first node, which becomes the default entry and is typed ENTRY.
        if(nodes.Any() == false)
        {
            defaultEntryNodeId = id;
            data.type = ChemistryConflictNodeType.ENTRY;
        }
        
        nodes.Add(data);
        
        return data;
    }

    public ChemistryConflictNodeData GetNodeById(int id)
    {
        return nodes.Find(x => x.id == id);
    }

    /// <summary>
    /// Returns null if the default entry id matches no node, or if that node's type is no longer
    /// ENTRY.
    /// </summary>
    public ChemistryConflictNodeData GetDefaultEntryNode()
    {
        return nodes.Find(x => x.id == defaultEntryNodeId && x.type == ChemistryConflictNodeType.ENTRY);
    }

    public List<ChemistryConflictNodeData> GetAllEntryNodes()
    {
        return nodes.FindAll(x => x.type == ChemistryConflictNodeType.ENTRY);
    }

    public bool HasNodes { get { return nodes != null && nodes.Any(); }}

    public bool HasMetadata(string data)
    {
        return metadata.Contains(data);
    }

    /// <summary>
    /// Positive impacts scale toward positiveChemistryScale and negative ones toward minus
    /// negativeChemistryScale. With both scales at 10, an impact of 0.5 yields 5 and an impact of
    /// -0.25 yields -2.5.
    /// </summary>
    public float GetChemistryImpact(ChemistryConflictNodeAnswerData answer)
    {
        float cm = answer.chemistryImpact;

        if(cm == 0f)
        {
            return 0f;
        }

        if(cm > 0f)
        {
            return Mathf.Lerp(0f, positiveChemistryScale, cm);
        }

        return Mathf.Lerp(0f, -negativeChemistryScale, Mathf.Abs(cm));
    }

    /// <summary>
    /// Checks the entry node's messages first, then its answers, and returns the first speaker id
    /// whose side matches. It returns -1 if there is no entry node or no match. Each speaker id
    /// used there is expected to have an entry in speakers, because the side is read from the
    /// lookup result directly.
    /// </summary>
    public int GetFirstSpeakerId(ChemistryConflictSpeakerSideType sideType)
    {
        ChemistryConflictNodeData node = GetDefaultEntryNode();
        
        if(node == null)
        {
            return -1;
        }
        
        if(node.HasMessages)
        {
            for(int index = 0; index < node.messages.Count; index++)
            {
                ChemistryConflictNodeMessageData m = node.messages[index];
                int speakerId = m.speakerId;
                
                ChemistryConflictNodeSpeakerData speaker = speakers.Find(x => x.id == speakerId);

                if(speaker.sideType == sideType)
                {
                    return speakerId;
                }
            }
        }
        
        if(node.HasAnswers)
        {
            for(int index = 0; index < node.answers.Count; index++)
            {
                ChemistryConflictNodeAnswerData a = node.answers[index];
                int speakerId = a.message.speakerId;
                
                ChemistryConflictNodeSpeakerData speaker = speakers.Find(x => x.id == speakerId);

                if(speaker.sideType == sideType)
                {
                    return speakerId;
                }
            }
        }

        return -1;
    }
}
}
