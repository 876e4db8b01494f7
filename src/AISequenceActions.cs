/*
 * Serializable group of sequence actions tagged with a sequence type, a selection weight and an
 * enable flag.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AISequenceActions
{
    public enum AISequenceType
    {
        RandomPhase1,
        RandomPhase2,
        RandomPhase1_2,
        Start1,
        Start2
    }

    public AISequenceActions.AISequenceType SequenceType;
    public float Weight = 1f;
    public bool CanUse = true;

    public List<AISequenceAction> List = new List<AISequenceAction>();
}
