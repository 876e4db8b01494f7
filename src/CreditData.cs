using System;
using UnityEngine;

/// <summary>
/// Set of information to display credit
/// </summary>
[Serializable, CreateAssetMenu(fileName ="CreditData_Label", menuName ="Credit/Data", order = 1)]
public class CreditData : ScriptableObject
{
    /// <summary>
    /// Category Label
    /// </summary>
    public string CategoryLabel;

    /// <summary>
    /// Sprites from category
    /// </summary>
    public Sprite[] CategorySprites;

    /// <summary>
    /// Lines to Display
    /// </summary>
    public LineInformation[] LinesInformation;

    /// <summary>
    /// One credited entry inside a category.
    /// </summary>
    [Serializable]
    public class LineInformation
    {
        public string LineLabel;
        public Sprite[] Sprites;
        public int LeaderID;
        /// <summary>
        /// When true the leader icon is used and Sprites is ignored; a LeaderID of -1 picks a
        /// random leader.
        /// </summary>
        public bool UseLeader = true;
    }
}
