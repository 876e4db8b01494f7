/*
 * Wraps an EnemyData record as unit information for an enemy. The constructor resolves a
 * translated name and copies the AI class name. The other properties read straight through to the
 * data by casting UnitData back to EnemyData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnemyInformation : UnitInformation
{
    string _enemyAi;

    public EnemyInformation(EnemyData unitData) : base(unitData)
    {
        // The name key uses the enemy type's numeric value, so a type whose value is 3 looks up
        // ENEMY_3.
        this.Name = TranslationBase.Instance.GetTranslationFor(string.Format("ENEMY_{0}", (int)unitData.EnemyType));
        _enemyAi = unitData.EnemyAiClass;
    }

    public string EnemyAi
    {
        get
        {
            return _enemyAi;
        }
    }
    public EnemyType EnemyType
    {
        get
        {
            return (UnitData as EnemyData).EnemyType;
        }
    }
    public float WaveDelay
    {
        get
        {
            return (UnitData as EnemyData).WaveDelay;
        }
    }

    public SpecialGameplayType SpecialGameplayType
    {
        get
        {
            return (UnitData as EnemyData).SpecialGameplayType;
        }
    }

    public int WorldEnvironmentIndex
    {
        get
        {
            return (UnitData as EnemyData).WorldEnvironmentIndex;
        }
    }

    public List<FieldData> AIParams
    {
        get
        {
            return (UnitData as EnemyData).AIParams;
        }
    }
}
