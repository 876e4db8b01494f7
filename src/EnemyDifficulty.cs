/// <summary>
/// Enemy difficulty levels. Normal is 0, the default, and Noob comes after it.
/// </summary>
[System.Serializable]
public enum EnemyDifficulty
{
    Normal,
    Noob,
    Hard,
    VeryHard
}
