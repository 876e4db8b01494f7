/*
 * Shows or hides a notification dot on a menu button according to its PastilleType and the
 * player's progress lists. Refresh reads the new-leader, new-item and new-enemy lists once, then
 * each type checks its own condition: any new leader, a new leader of one specific class, new
 * items, new enemies, either of those two, or the daily challenge. Types without a case leave the
 * dot as it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PastilleBtnIndicator : MonoBehaviour
{
    public GameObject Visual;
    public PastilleType PastilleType;

    public void Refresh(bool nativeSize = false)
    {
        // A null list counts the same as an empty one.
        bool newLeader = PlayerGameplay.Instance.NewLeader != null && PlayerGameplay.Instance.NewLeader.Count > 0;
        bool newItem = PlayerGameplay.Instance.NewItemsUNlocked != null && PlayerGameplay.Instance.NewItemsUNlocked.Count > 0;
        bool newMonster = PlayerGameplay.Instance.NewEnemyEncounter != null && PlayerGameplay.Instance.NewEnemyEncounter.Count > 0;
        // The general heroes dot stays hidden while TutorialStep is below 2; the per-class dots
        // don't check it.
        bool tuto = PlayerGameplay.Instance.TutorialStep < 2;
        switch (PastilleType)
        {
            case PastilleType.HEROES:
                Visual.SetActive(newLeader && !tuto);
                break;
            case PastilleType.ITEMS:
                Visual.SetActive(newItem);
                break;
            case PastilleType.BESTIAIRE:
                Visual.SetActive(newMonster);
                break;
            case PastilleType.HERO_ARCANIST:
                // newLeader is false when the list is null, so the && keeps Contains from being
                // called on null.
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.ManaHealer));
                break;
            case PastilleType.HERO_BARBARIAN:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Barbarian));
                break;
            case PastilleType.HERO_BARDE:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Bard));
                break;
            case PastilleType.HERO_HEALER:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Healer));
                break;
            case PastilleType.HERO_MAGICIAN:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.FireMagician));
                break;
            case PastilleType.HERO_MERCHANT:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Merchant));
                break;
            case PastilleType.HERO_NECRO:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Necromancer));
                break;
            case PastilleType.HERO_NINJA:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Ninja));
                break;
            case PastilleType.HERO_PEASANT:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Peasant));
                break;
            case PastilleType.HERO_RANGER:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Archer));
                break;
            case PastilleType.HERO_VAMPIRE:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Vampyr));
                break;
            case PastilleType.HERO_WARRIOR:
                Visual.SetActive(newLeader && PlayerGameplay.Instance.NewLeader.Contains(HeroClass.Warrior));
                break;
            case PastilleType.COLLECTION:
                // Lit when either new items or new enemies exist.
                Visual.SetActive(newMonster || newItem);
                break;
            case PastilleType.DAILY_CHALLENGE:
                // Needs both the classic mode unlocked and a new day.
                Visual.SetActive(PlayerGameplay.Instance.ClassicModeUnlocked && PlayerGameplay.Instance.IsNewDay);
                break;
        }
        // Resizes the dot image only when asked and only while it is shown.
        if (Visual.activeSelf && nativeSize)
            Visual.GetComponent<Image>().SetNativeSize();
    }
}
