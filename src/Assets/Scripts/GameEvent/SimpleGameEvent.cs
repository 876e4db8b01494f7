using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GameEvent
{
    /// <summary>
    /// A choice event of the event data: shows its pop-up, rolls the outcome of a percent choice,
    /// then applies the chosen consequences to the run. A consequence that starts a fight or another
    /// event hands the end of the location to it.
    /// </summary>
    public class SimpleGameEvent : BaseGameEvent
    {
        private GameHistoryManager m_manager;
        private bool m_handedOver;
        private Dictionary<SimpleQuestConsequence, HeroItem> m_items = new Dictionary<SimpleQuestConsequence, HeroItem>();
        private HeroItem m_uniqueItem;
        private HeroView m_hero;
        private HeroInformation m_heroInfo;
        private int m_consequenceIndex;

        /// <summary>
        /// Index of the event in the event data; -1 when the event is given directly.
        /// </summary>
        public int EventIndex { get; private set; }

        public SimpleGameEvent(int eventIndex)
        {
            EventIndex = eventIndex;
        }

        public override IEnumerator Start(GameHistoryManager manager)
        {
            m_manager = manager;
            yield return Play(MainGameplay.Instance.EventDatas.GameEvent[EventIndex]);
            if (!m_handedOver)
            {
                manager.ShowNextLocation();
            }
        }

        /// <summary>
        /// Plays the given event without ending the location, for the debug event.
        /// </summary>
        public IEnumerator DebugWorkingStart(SimpleGameEventInformation information)
        {
            m_manager = MainGameplay.Instance.GameHistory;
            yield return Play(information);
        }

        /// <summary>
        /// Called by the pop-up before it builds its previews: picks the hero that may leave or be
        /// hurt and the hero that may join, and forgets the items rolled for an earlier showing.
        /// </summary>
        public void InitializeEvent()
        {
            m_items.Clear();
            m_uniqueItem = null;
            m_hero = PickExistingHero();
            m_heroInfo = PickNewHero();
        }

        public HeroView GetHero()
        {
            return m_hero;
        }

        public HeroInformation GetHeroInfo()
        {
            return m_heroInfo;
        }

        /// <summary>
        /// Rolls the item of an item consequence by its rarity; it is kept for that consequence so
        /// the item given is the one shown.
        /// </summary>
        public void RollItem(SimpleQuestConsequence consequence)
        {
            m_items[consequence] = ItemsManager.Instance.GetItemByPower(GetItemPower(consequence.ConsequenceType));
        }

        public HeroItem GetItem(SimpleQuestConsequence consequence)
        {
            HeroItem item;
            m_items.TryGetValue(consequence, out item);
            return item;
        }

        /// <summary>
        /// The event's single special item: the one set by SetItem, else a relic rolled once.
        /// </summary>
        public HeroItem GetUniqueItem(SimpleQuestConsequence consequence)
        {
            if (m_uniqueItem == null)
            {
                m_uniqueItem = ItemsManager.Instance.GetRelic();
            }
            return m_uniqueItem;
        }

        public void SetItem(HeroItem item)
        {
            m_uniqueItem = item;
        }

        /// <summary>
        /// Rolls a percent choice: 0 for its first consequence, 1 for its second. The first one's
        /// chance is its percent plus the luck bonus, times the luck modifier, as the pop-up shows.
        /// </summary>
        public int ChooseConsequence(SimpleQuestChoice choice)
        {
            float leftPercent = Mathf.Clamp(
                (choice.Consequences[0].ConsequencePercent + MainGameplay.Instance.LuckBonus) * MainGameplay.Instance.LuckModifier,
                0f, 100f);
            m_consequenceIndex = Random.Range(0f, 100f) < leftPercent ? 0 : 1;
            return m_consequenceIndex;
        }

        private IEnumerator Play(SimpleGameEventInformation information)
        {
            m_handedOver = false;
            m_consequenceIndex = 0;

            CanvasEvent canvas = DisplayEvent(information, this);
            SimpleQuestChoice choice = null;
            // The pop-up destroys itself once the choice and its result have been shown.
            while (canvas != null)
            {
                choice = canvas.Choice;
                yield return new WaitForEndOfFrame();
            }

            if (choice == null)
            {
                yield break;
            }

            List<SimpleQuestConsequence> consequences = choice.Consequences;
            if (choice.IsPercentChoice)
            {
                consequences = new List<SimpleQuestConsequence> { choice.Consequences[m_consequenceIndex] };
            }

            // Paying gold for an item or a relic buys it.
            if (consequences.Exists(c => c.ConsequenceType == GameEventConsequenceType.RemoveGold || c.ConsequenceType == GameEventConsequenceType.RemovePercentGold)
                && consequences.Exists(c => c.ConsequenceType is GameEventConsequenceType.AddItemCommon or GameEventConsequenceType.AddItemRare or GameEventConsequenceType.AddItemEpic or GameEventConsequenceType.AddItemLegendary or GameEventConsequenceType.AddRelic or GameEventConsequenceType.AddItemByID))
            {
                AchievementsManager.Instance.ProgressTracker.AddItemBought();
            }

            foreach (SimpleQuestConsequence consequence in consequences)
            {
                if (consequence.ConsequenceType == GameEventConsequenceType.Fight ||
                    consequence.ConsequenceType == GameEventConsequenceType.FightMultipleMob)
                {
                    m_handedOver = true;
                    yield return Fight(consequence.ConsequenceType == GameEventConsequenceType.FightMultipleMob);
                    yield break;
                }
                if (consequence.ConsequenceType == GameEventConsequenceType.Event)
                {
                    int next = MainGameplay.Instance.EventDatas.GameEvent.FindIndex(e => e.ID == (int)consequence.ConsequenceAmount);
                    if (next >= 0)
                    {
                        m_handedOver = true;
                        SimpleGameEvent nextEvent = new SimpleGameEvent(next);
                        MainGameplay.Instance.CurrentEvent = nextEvent;
                        yield return nextEvent.Start(m_manager);
                        yield break;
                    }
                    continue;
                }
                yield return Apply(consequence);
            }
        }

        private IEnumerator Apply(SimpleQuestConsequence consequence)
        {
            switch (consequence.ConsequenceType)
            {
                case GameEventConsequenceType.AddGold:
                    PlayerGameplay.Instance.AddGold((int)(consequence.ConsequenceAmount * MainGameplay.Instance.GoldMultiplier));
                    break;
                case GameEventConsequenceType.RemoveGold:
                    RemoveGold((int)(consequence.ConsequenceAmount * MainGameplay.Instance.GoldMultiplier));
                    break;
                case GameEventConsequenceType.RemovePercentGold:
                    RemoveGold((PlayerGameplay.Instance.Gold * (int)consequence.ConsequenceAmount) / 100);
                    break;
                case GameEventConsequenceType.AddLife:
                    foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
                    {
                        group.Heal(GetStatValue(consequence));
                    }
                    break;
                case GameEventConsequenceType.RemoveLife:
                    foreach (HeroView hero in new List<HeroView>(MainGameplay.Instance.PlayerUnits))
                    {
                        hero.ForceDamage(GetStatValue(consequence), HitType.Ally);
                    }
                    break;
                case GameEventConsequenceType.AddLifeClass:
                    HeroGroupView healedGroup = MainGameplay.Instance.GetGroup(consequence.ConsequenceClass);
                    if (healedGroup != null)
                    {
                        healedGroup.Heal(GetStatValue(consequence));
                    }
                    break;
                case GameEventConsequenceType.RemoveLifeClass:
                    HeroGroupView hurtGroup = MainGameplay.Instance.GetGroup(consequence.ConsequenceClass);
                    if (hurtGroup != null)
                    {
                        foreach (HeroView hero in new List<HeroView>(hurtGroup.Units))
                        {
                            hero.ForceDamage(GetStatValue(consequence), HitType.Ally);
                        }
                    }
                    break;
                case GameEventConsequenceType.RemoveLifeExHero:
                    if (m_hero != null)
                    {
                        m_hero.ForceDamage(GetStatValue(consequence), HitType.Ally);
                    }
                    break;
                case GameEventConsequenceType.RemoveHero:
                    if (m_hero != null)
                    {
                        m_hero.ForceDamage(m_hero.Life, HitType.Ally);
                    }
                    break;
                case GameEventConsequenceType.AddHero:
                    if (m_heroInfo != null)
                    {
                        AchievementsManager.Instance.ProgressTracker.AddHeroRecruited();
                        MainGameplay.Instance.AddHero(m_heroInfo);
                        for (int i = 1; i < (int)consequence.ConsequenceAmount; i++)
                        {
                            MainGameplay.Instance.AddHero(HeroCreator.Instance.CreateUnit(m_heroInfo.ClassType));
                        }
                    }
                    break;
                case GameEventConsequenceType.AddHeroClass:
                    AchievementsManager.Instance.ProgressTracker.AddHeroRecruited();
                    // A class new to the run gets its group, so the run save keeps its heroes.
                    if (!PlayerGameplay.Instance.GroupInstances.ContainsKey(consequence.ConsequenceClass))
                    {
                        PlayerGameplay.Instance.GroupInstances[consequence.ConsequenceClass] = new GroupInstance(consequence.ConsequenceClass);
                    }
                    for (int i = 0; i < (int)consequence.ConsequenceAmount; i++)
                    {
                        MainGameplay.Instance.AddHero(HeroCreator.Instance.CreateUnit(consequence.ConsequenceClass));
                    }
                    break;
                case GameEventConsequenceType.AddLevelClass:
                    GroupInstance groupInstance;
                    if (PlayerGameplay.Instance.GroupInstances.TryGetValue(consequence.ConsequenceClass, out groupInstance))
                    {
                        for (int i = 0; i < (int)consequence.ConsequenceAmount; i++)
                        {
                            groupInstance.AddClassLevel();
                        }
                    }
                    break;
                case GameEventConsequenceType.RemoveLevelClass:
                    // Levels are capacities that a group cannot give back, as the pop-up's preview says.
                    Debug.Log("Remove level not implemented");
                    break;
                case GameEventConsequenceType.AddItemCommon:
                case GameEventConsequenceType.AddItemRare:
                case GameEventConsequenceType.AddItemEpic:
                case GameEventConsequenceType.AddItemLegendary:
                    if (GetItem(consequence) == null)
                    {
                        RollItem(consequence);
                    }
                    yield return GiveItem(GetItem(consequence));
                    break;
                case GameEventConsequenceType.AddRelic:
                case GameEventConsequenceType.AddItemByID:
                    if (consequence.ConsequenceType == GameEventConsequenceType.AddItemByID && m_uniqueItem == null)
                    {
                        SetItem(ItemsManager.Instance.GetItem((int)consequence.ConsequenceAmount));
                    }
                    yield return GiveItem(GetUniqueItem(consequence));
                    break;
                case GameEventConsequenceType.Benediction:
                    StartEffect(EventSpecialEffectFactory.GetRandomBenediction(), consequence, 1);
                    break;
                case GameEventConsequenceType.Malediction:
                    StartEffect(EventSpecialEffectFactory.GetRandomMalediction(), consequence, 1);
                    break;
                case GameEventConsequenceType.BigMalediction:
                    StartEffect(EventSpecialEffectFactory.GetRandomMalediction(), consequence, 2);
                    break;
            }
        }

        private int GetStatValue(SimpleQuestConsequence consequence)
        {
            return MainGameplay.Instance.Datas.GetStatValue(consequence.ConsequenceGlobalValue);
        }

        private void RemoveGold(int amount)
        {
            PlayerGameplay.Instance.AddGold(-Mathf.Min(amount, PlayerGameplay.Instance.Gold));
        }

        /// <summary>
        /// A big malediction lasts twice the fights of a plain one. The banner is run on the UI,
        /// since this event is no behaviour.
        /// </summary>
        private void StartEffect(EventSpecialEffect effect, SimpleQuestConsequence consequence, int lengthFactor)
        {
            int fights = Mathf.Max(1, (int)consequence.ConsequenceAmount) * lengthFactor;
            MainGameplay.Instance.StartSpecialEffect(effect, fights);
            MainGameplayUI.Instance.StartCoroutine(MainGameplayUI.Instance.BenedictionUI.Show(effect.RemainingFight, (int)effect.Type));
        }

        private IEnumerator GiveItem(HeroItem item)
        {
            if (item == null)
            {
                yield break;
            }
            m_manager.ShowItemWon(item);
            while (MainGameplayUI.Instance.CanvasItemFoundVisible())
            {
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Plays a fight of the current world in place of the rest of the event: one of its normal
        /// enemies, or for several mobs one of its fights of two or more (two normal enemies when it
        /// has none). The fight ends the location with its reward.
        /// </summary>
        private IEnumerator Fight(bool multipleMob)
        {
            WorldDefinition world = WorldsDefinitions.Instance.WorldsAvailable[m_manager.CurrentWorld];
            BaseFightGameEvent fight;
            if (multipleMob)
            {
                List<HardFightProbabilityDefinition> groups = world.HardFight.FindAll(f => f.Enemies.Count >= 2);
                if (groups.Count > 0)
                {
                    HardFightProbabilityDefinition picked = groups[Random.Range(0, groups.Count)];
                    fight = new DoubleFightGameEvent(picked.Enemies[0], picked.Enemies[1]);
                }
                else
                {
                    fight = new DoubleFightGameEvent(PickWorldEnemy(world), PickWorldEnemy(world));
                }
            }
            else
            {
                fight = new FightGameEvent(PickWorldEnemy(world));
            }

            MainGameplay.Instance.CurrentEvent = fight;
            yield return fight.Start(m_manager);
        }

        private EnemyType PickWorldEnemy(WorldDefinition world)
        {
            return world.Fights[Random.Range(0, world.Fights.Count)].Enemy;
        }

        /// <summary>
        /// A hero who may leave or be hurt: any living hero but a leader.
        /// </summary>
        private HeroView PickExistingHero()
        {
            List<HeroView> heroes = new List<HeroView>();
            foreach (HeroView hero in MainGameplay.Instance.PlayerUnits)
            {
                if (hero != null && hero.Life > 0 && hero.UnitInformations.LeaderData == null)
                {
                    heroes.Add(hero);
                }
            }
            if (heroes.Count == 0)
            {
                return null;
            }
            return heroes[Random.Range(0, heroes.Count)];
        }

        /// <summary>
        /// A hero who may join: one of the composition's classes that is not full yet.
        /// </summary>
        private HeroInformation PickNewHero()
        {
            List<HeroClass> classes = new List<HeroClass>();
            foreach (HeroClass heroClass in PlayerGameplay.Instance.Composition.Classes)
            {
                if (heroClass != HeroClass.Random &&
                    GameplayTools.GetHeroCount(heroClass) < MainGameplay.Instance.Datas.HeroPerClassMax)
                {
                    classes.Add(heroClass);
                }
            }
            if (classes.Count == 0)
            {
                return null;
            }
            return HeroCreator.Instance.CreateUnit(classes[Random.Range(0, classes.Count)]);
        }

        private static ItemDescription.ItemPower GetItemPower(GameEventConsequenceType type)
        {
            switch (type)
            {
                case GameEventConsequenceType.AddItemRare:
                    return ItemDescription.ItemPower.Rare;
                case GameEventConsequenceType.AddItemEpic:
                    return ItemDescription.ItemPower.Epic;
                case GameEventConsequenceType.AddItemLegendary:
                    return ItemDescription.ItemPower.Legendary;
                default:
                    return ItemDescription.ItemPower.Common;
            }
        }
    }
}
