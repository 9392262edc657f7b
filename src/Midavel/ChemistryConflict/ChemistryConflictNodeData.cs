/*
 * Data model for one conflict's dialogue graph. Each node holds spoken messages and answers, and
 * every answer can link to another node's id through a connection, where id -1 means unconnected.
 * EXIT nodes report no answers and no outgoing connections even if answers are stored. The drag
 * class records which answer of which node a connection belongs to while it is being dragged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;

namespace Midavel.ChemistryConflict
{
[System.Serializable]
public class ChemistryConflictNodeData
{
    public int id;
    public string name;
    public ChemistryConflictNodeType type;
    public List<ChemistryConflictNodeMessageData> messages;
    public List<ChemistryConflictNodeAnswerData> answers;
    public List<string> metadata;
    public static string[] NodeTypes = new string[]{
        "Entry", "Conversation", "Exit"
    };
    /// <summary>
    /// New nodes start as CONVERSATION with empty lists. ConflictData.AddNode changes the first
    /// node of a conflict to ENTRY.
    /// </summary>
    public ChemistryConflictNodeData(int id, string name)
    {
        this.id = id;
        this.name = name;
        this.type = ChemistryConflictNodeType.CONVERSATION;
        this.answers = new List<ChemistryConflictNodeAnswerData>();
        this.messages = new List<ChemistryConflictNodeMessageData>();
        this.metadata = new List<string>();
    }
    
    /// <summary>
    /// Recreates the list if it is null before appending. The new message starts with the DEFAULT
    /// expression.
    /// </summary>
    public ChemistryConflictNodeMessageData AddMessage(string message, int nodeSpeakerId)
    {
        if(messages == null)
        {
            messages = new List<ChemistryConflictNodeMessageData>();
        }
        
        ChemistryConflictNodeMessageData d = new ChemistryConflictNodeMessageData(message, nodeSpeakerId);

        messages.Add(d);
        
        return d;
    }

    public ChemistryConflictNodeAnswerData AddAnswer(string message, int nodeSpeakerId)
    {
        if(answers == null)
        {
            answers = new List<ChemistryConflictNodeAnswerData>();
        }
        
        ChemistryConflictNodeAnswerData d = new ChemistryConflictNodeAnswerData(message, nodeSpeakerId);

        answers.Add(d);
        
        return d;
    }

    /// <summary>
    /// Exact string match against the metadata list. Unlike the Add methods, it does not guard
    /// against a null list.
    /// </summary>
    public bool HasMetadata(string data)
    {
        return metadata.Contains(data);
    }

    public bool HasMessages { get { return messages != null && messages.Any(); }}
    /// <summary>
    /// Always false for EXIT nodes, whatever the answers list holds.
    /// </summary>
    public bool HasAnswers { get { return type != ChemistryConflictNodeType.EXIT && answers != null && answers.Any(); }}

    /// <summary>
    /// Blends from the current GUI.backgroundColor toward green for ENTRY, red for EXIT or white
    /// for CONVERSATION. A strength of 0 gives the background unchanged, 1 gives the pure color,
    /// and 0.5 gives halfway. Any other type returns the background.
    /// </summary>
    public static Color GetTypeColor(ChemistryConflictNodeType type, float strength)
    {
        switch(type)
        {
            case ChemistryConflictNodeType.ENTRY:
            {
                return Color.Lerp(GUI.backgroundColor, Color.green, strength);
            }
            case ChemistryConflictNodeType.EXIT:
            {
                return Color.Lerp(GUI.backgroundColor, Color.red, strength);
            }
            case ChemistryConflictNodeType.CONVERSATION:
            {
                return Color.Lerp(GUI.backgroundColor, Color.white, strength);
            }
        }

        return GUI.backgroundColor;
    }

    /// <summary>
    /// Collects distinct target ids of connected answers in answer order. Answers linking to 3, -1,
    /// 3 and 5 give [3, 5].
    /// </summary>
    public List<int> GetConnectedIds()
    {
        if(type == ChemistryConflictNodeType.EXIT)
        {
            return new List<int>();
        }
        
        List<int> l = new List<int>();
        
        for(int index = 0; index < answers.Count; index++)
        {
            if(answers[index].HasConnection && l.Contains(answers[index].connection.id) == false)
            {
                l.Add(answers[index].connection.id);
            }
        }
        
        return l;
    }

    /// <summary>
    /// True only when the index lies in [0, Count). With two messages, 1 is valid, while 2 and -1
    /// are not.
    /// </summary>
    public bool HasMessage(float currentMessageIndex)
    {
        return HasMessages && currentMessageIndex >= 0 && currentMessageIndex < messages.Count;
    }
}
    
[System.Serializable]
public class ChemistryConflictNodeMessageData
{
    public string text;
    public int speakerId;
    public DialogueExpressionType expressionType;
    
    public ChemistryConflictNodeMessageData(string text, int speakerId)
    {
        this.text = text;
        this.speakerId = speakerId;
        this.expressionType = DialogueExpressionType.DEFAULT;
    }
}

[System.Serializable]
public class ChemistryConflictNodeConnectionData
{
    public int id;
    
    public ChemistryConflictNodeConnectionData(int id)
    {
        this.id = id;
    }
}

[System.Serializable]
public class ChemistryConflictNodeAnswerData
{
    public ChemistryConflictNodeMessageData message;
    public ChemistryConflictNodeConnectionData connection;
    public float chemistryImpact;

    /// <summary>
    /// A new answer starts unconnected (id -1) and has no chemistry effect.
    /// </summary>
    public ChemistryConflictNodeAnswerData(string message, int speakerId)
    {
        this.message = new ChemistryConflictNodeMessageData(message, speakerId);
        this.connection = new ChemistryConflictNodeConnectionData(-1);
        this.chemistryImpact = 0f;
    }

    /// <summary>
    /// Replaces the connection object instead of changing the old one, so references to the
    /// previous connection keep the old id.
    /// </summary>
    public ChemistryConflictNodeConnectionData ConnectTo(int id)
    {
        var connectionData = new ChemistryConflictNodeConnectionData(id);
        connection = connectionData;
        return connectionData;
    }

    public bool HasConnection
    {
        get { return connection != null && connection.id != -1; }
    }

    /// <summary>
    /// Clamps the value to [-1, 1], so 1.5 is stored as 1. ConflictData.GetChemistryImpact later
    /// scales this value by the conflict's chemistry scales.
    /// </summary>
    public void SetChemistryImpact(float value)
    {
        this.chemistryImpact = Mathf.Clamp(value, -1f, 1f);
    }
}

public class ChemistryConflictNodeDragAnswerData
{
    public ChemistryConflictNodeConnectionData nodeConnection;
    public int owningNodeId;
    public int answerIndex;
    
    public ChemistryConflictNodeDragAnswerData(ChemistryConflictNodeConnectionData nodeConnection, int owningNodeId, int answerIndex)
    {
        this.nodeConnection = nodeConnection;
        this.owningNodeId = owningNodeId;
        this.answerIndex = answerIndex;
    }
}
}
