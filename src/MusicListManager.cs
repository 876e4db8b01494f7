/*
 * Keeps one music list alive across scene loads: the first copy to wake becomes Instance and
 * persists, while any later copy destroys its own object.
 */
using UnityEngine;

/// <summary>
/// The FMOD event of each music of the game.
/// </summary>
public class MusicListManager : MonoBehaviour
{
    public static MusicListManager Instance;

    public string MusicMenu;
    public string MusicBattle;
    public string MusicBattle2;
    public string MusicBossBattle;
    public string MusicBonusStage;
    public string MusicFountain;
    public string MusicNewLeader;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            // Returning here keeps a duplicate from replacing Instance.
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }
}
