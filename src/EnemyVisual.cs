/*
 * Inspector data EnemyView reads for stun placement, sort offset, sounds and shadow.
 */
using UnityEngine;


public class EnemyVisual: MonoBehaviour
{
    public Transform StunPosition;
    public int SortOffset;

    [FMODUnity.EventRef] public string SoundSpawn;
    [FMODUnity.EventRef] public string SoundDeath;
    [FMODUnity.EventRef] public string SoundJump;

    public bool ShowShadow = true;
}
