using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One AI parameter slot of an enemy. A slot holds a value of each kind, and the AI class's
/// constructor reads, by position, the kinds it needs: slot 0 usually gives the attack definition
/// and slot 1 the action sequences, while the same slots may also give numbers.
/// </summary>
[Serializable]
public class FieldData
{
    public AIAttackDefinition AttackDefinition = new AIAttackDefinition();
    public List<AISequenceActions> ListSequenceActions = new List<AISequenceActions>();
    public int IntValue;
    public float FloatValue;
    public bool BoolValue;
    public AttackType AttackTypeValue;
    public AnimationCurve CurveValue = new AnimationCurve();
}
