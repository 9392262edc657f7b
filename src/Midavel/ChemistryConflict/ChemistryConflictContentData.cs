/*
 * Wraps one ConflictData with the changing state of playing it: the current node and chemistry
 * value, the message index, the answer display timing, the speakers and expressions on each side,
 * and story and completion flags. GetCharacterExpressions walks every message of every node to
 * collect the expressions each speaker type needs. GetEnvironments wraps the conflict's single
 * environment in a list. StartNode and CurrentNode turn stored ids back into node objects through
 * the conflict's id lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Midavel.ChemistryConflict
{
public class ChemistryConflictContentData
{
    public readonly ConflictData conflictData;
    public readonly int startNodeId = -1;
    public int currentNodeId = -1;
    public float currentChemistryValue;
    public int currentMessageIndex;
    public bool isDisplayingAnswer;
    public float displayAnswerTime;
    public DialogueExpressionType leftExpression = DialogueExpressionType.NONE;
    public DialogueExpressionType rightExpression = DialogueExpressionType.NONE;
    public List<ChemistryConflictSpeakerData> leftSpeakers;
    public List<ChemistryConflictSpeakerData> rightSpeakers;
    public ChemistryConflictSpeakerType leftSpeaker;
    public ChemistryConflictSpeakerType rightSpeaker;
    public bool isStory;
    public bool isComplete;

    public ChemistryConflictContentData(ConflictData conflictData)
    {
        this.conflictData = conflictData;
    }

    /// <summary>
    /// Player-character speaker types start with DEFAULT, HAPPY and ANGRY, and all others start
    /// with DEFAULT only. Each message's expression is then appended if it is missing, so lists
    /// hold no duplicates. For example, a non-player speaker whose messages use DEFAULT, HAPPY,
    /// HAPPY ends with [DEFAULT, HAPPY].
    /// </summary>
    public Dictionary<ChemistryConflictSpeakerType,List<DialogueExpressionType>> GetCharacterExpressions()
    {
        Dictionary<ChemistryConflictSpeakerType,List<DialogueExpressionType>> t = new Dictionary<ChemistryConflictSpeakerType, List<DialogueExpressionType>>();
        
        for(int index = 0; index < conflictData.nodes.Count; index++)
        {
            ChemistryConflictNodeData nodeData = conflictData.nodes[index];

            for(int j = 0; j < nodeData.messages.Count; j++)
            {
                ChemistryConflictNodeMessageData m = nodeData.messages[j];

                ChemistryConflictSpeakerType speakerType = ChemistryConflictUtil.GetSpeakerTypeById(m.speakerId);

                if(t.ContainsKey(speakerType) == false)
                {
                    if(ChemistryConflictUtil.IsSpeakerCharacterPlayerCharacter(speakerType))
                    {
                        t.Add(speakerType,new List<DialogueExpressionType>()
                        {
                            DialogueExpressionType.DEFAULT,
                            DialogueExpressionType.HAPPY,
                            DialogueExpressionType.ANGRY
                        });
                    }
                    else
                    {
                        t.Add(speakerType,new List<DialogueExpressionType>() {
                            DialogueExpressionType.DEFAULT
                        });
                    }
                }

                if(t[speakerType].Contains(m.expressionType) == false)
                {
                    t[speakerType].Add(m.expressionType);
                }
            }
        }

        return t;
    }

    public List<ChemistryConflictEnvironmentType> GetEnvironments()
    {
        List<ChemistryConflictEnvironmentType> e = new List<ChemistryConflictEnvironmentType>();
        
        e.Add(conflictData.environmentType);
        
        return e;
    }

    /// <summary>
    /// Uses startNodeId unless it is -1. Otherwise it uses the conflict's default entry node id, or
    /// -1 when there is no such node.
    /// </summary>
    public int StartNodeId
    {
        get
        {
            if(startNodeId != -1)
            {
                return startNodeId;
            }

            return conflictData.GetDefaultEntryNode()?.id ?? -1;
        }
    }

    public ChemistryConflictNodeData StartNode { get { return conflictData.GetNodeById(StartNodeId); } }

    /// <summary>
    /// Returns null when no node has currentNodeId, for example while it is still -1.
    /// </summary>
    public ChemistryConflictNodeData CurrentNode { get { return conflictData.GetNodeById(currentNodeId); } }
}
}
