/*
 * Each test builds a fight from a seed, a world and a team, or only a reset engine, and drives it
 * the way a player would, with click commands and polling through Engine.WaitFor with a time limit
 * in seconds. The fight tests check the enemy that the map draws, the arena the harder-fight
 * effect lays out, bomb damage on the group under the bomb, roulette targets, and a boss's phase
 * change and death. Two tests check data coverage: every enemy's AI name resolves to a class of
 * that name, and every bestiary enemy appears in some world. A recording AI swaps its attacks for
 * lists of indexes, so the sequence and target picking of BaseAI can be checked with no waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelnerix.dts;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The enemies of a fight: the view made from the enemy's data, the AI class that the factory
    /// gives it, the arena it sets up, its action sequences, projectiles and board items, its phases
    /// and its death.
    /// </summary>
    public class EnemyTests
    {
        /// <summary>
        /// Lines are command strings such as "call MainGameplayUI.OnClickGo", with an optional
        /// argument after the method name as in "ClickEntry 29".
        /// </summary>
        static void Click(string line)
        {
            Example.Clicks.Run(line);
        }

        static EnemyView WaitEnemy()
        {
            // The enemy is assigned inside the wait condition, so the value returned is the one
            // that ended the wait; the assert fails if none appears within ten seconds.
            EnemyView enemy = null;
            Assert.True(Engine.WaitFor(() => (enemy = MainGameplay.Instance.Enemies.FirstOrDefault()) != null, 10f));
            return enemy;
        }

        static float Life(HeroGroupView group)
        {
            // A null group and null heroes count as zero life, so a group that has lost heroes or
            // been destroyed still gives a number to compare.
            return group == null ? 0f : group.Units.Sum(u => u == null ? 0f : u.Life);
        }

        [Fact]
        public void HarderFightSetsUpItsArenaAndTheBeesBombsHurtTheGroupTheyFallOnUntilTheBeeDies()
        {
            // On the map of seed 12 the first fight is a bomber bee; the harder-fight effect gives it
            // a layout of magic barriers.
            RunSave run = GameHost.Team(12, 1, HeroClass.Archer, HeroClass.FireMagician, HeroClass.Healer);
            // The effect is added before StartRun so the run starts with it.
            run.RunEffectIndexes.Add((int)RunEffectType.HarderFight);
            GameHost.StartRun(run);
            Click("call MainGameplayUI.OnClickGo");
            Click("call LocationNodeTarget.OnClick");
            EnemyView bee = WaitEnemy();

            Assert.Equal(EnemyType.BomberBee, bee.Informations.EnemyType);
            Assert.IsType<AIBomberBee>(bee.GetAI());
            Assert.Equal(3, Object.FindObjectsOfType(typeof(MagicBarrier)).Length);
            Assert.Equal(new Vector3(0f, 0.2f, 0f), bee.transform.position);

            // Each bomb that goes off on a group's case takes life from that group.
            var watched = new HashSet<MoveableBomb>();
            var lives = new Dictionary<HeroGroupView, float>();
            var hurt = new List<HeroGroupView>();
            // Each poll first hooks any bombs not yet seen, then records every group's life. When
            // a bomb goes off, the handler compares against the life from the last poll, so any
            // drop since then counts as that bomb's hit.
            Assert.True(Engine.WaitFor(() =>
            {
                foreach (MoveableBomb bomb in Object.FindObjectsOfType(typeof(MoveableBomb)).Cast<MoveableBomb>())
                {
                    // HashSet.Add returns false for a bomb already seen, so each bomb gets one
                    // handler however many polls find it.
                    if (watched.Add(bomb))
                    {
                        bomb.OnDestroy += b =>
                        {
                            // The group is read from the case the bomb stands on when it is
                            // destroyed, not when it was found.
                            HeroGroupView group = b.CurrentCase.CurrentGroup;
                            if (group != null && Life(group) < lives[group])
                            {
                                hurt.Add(group);
                            }
                        };
                    }
                }
                foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
                {
                    lives[group] = Life(group);
                }
                // The wait ends when the fight is recorded as an encounter, that is once the bee
                // is beaten.
                return PlayerGameplay.Instance.Encounters.Count == 1;
            }, 30f));

            Assert.NotEmpty(watched);
            Assert.NotEmpty(hurt);
            Assert.Equal(new[] { EnemyType.BomberBee }, PlayerGameplay.Instance.Encounters[0].Enemies);
            Assert.Empty(MainGameplay.Instance.Enemies);
            Assert.False(MainGameplay.Instance.IsGameOver);
        }

        [Fact]
        public void HarderFightInTheLavaWorldLaysItsLava()
        {
            // On the lava world's map of seed 2 the first fight is a lava troll.
            RunSave run = GameHost.Team(2, 1, HeroClass.Warrior);
            run.WorldIndex = 3;
            run.RunEffectIndexes.Add((int)RunEffectType.HarderFight);
            GameHost.StartRun(run);
            Click("call MainGameplayUI.OnClickGo");
            Click("call LocationNodeTarget.OnClick");

            EnemyView troll = WaitEnemy();
            Assert.Equal(EnemyType.LavaTroll, troll.Informations.EnemyType);
            // With the harder-fight effect in this world, every case carries the lava effect, not
            // only some.
            Assert.All(MainGameplay.Instance.Board.Cases, c => Assert.IsType<LavaCaseEffect>(c.CurrentEffectOnTile));

            // Each barrier layout that a harder fight may draw stands on its own inter-cases.
            var before = Object.FindObjectsOfType(typeof(MagicBarrier)).ToList();
            troll.GetAI().InitializeScene(SpecialGameplayType.Barrier_2_3_9);
            // Except(before) keeps only the barriers made by this call, leaving out the ones the
            // fight had already laid.
            var laid = Object.FindObjectsOfType(typeof(MagicBarrier)).Except(before).Select(b => ((MagicBarrier)b).transform.position);
            // Positions are compared in order with the inter-cases 2, 3 and 9.
            Assert.Equal(new[] { 2, 3, 9 }.Select(MainGameplay.Instance.Board.GetInterCase), laid);
        }

        [Fact]
        public void RouletteBombsTheCasesOfTheColourItLights()
        {
            // On the fifth world's map of seed 3 the first fight is a roulette.
            RunSave run = GameHost.Team(3, 6, HeroClass.Warrior);
            run.WorldIndex = 4;
            GameHost.StartRun(run);
            Click("call MainGameplayUI.OnClickGo");
            Click("call LocationNodeTarget.OnClick");
            EnemyView roulette = WaitEnemy();
            Assert.Equal(EnemyType.Roulette, roulette.Informations.EnemyType);

            // Finds live sprites by name prefix; the roulette's lit cases and its bomb targets are
            // told apart this way.
            Func<string, List<SpriteRenderer>> named = name => Object.FindObjectsOfType(typeof(SpriteRenderer)).Cast<SpriteRenderer>().Where(s => s.name.StartsWith(name)).ToList();
            string lit = null;
            List<SpriteRenderer> targets = null;
            Assert.True(Engine.WaitFor(() =>
            {
                string state = roulette.GetComponentInChildren<ActorView>().CurrentState?.Name;
                // Only the blue and purple idle states set the colour; any other state keeps the
                // last one seen.
                lit = state == "IdleBlue" || state == "IdlePurple" ? state : lit;
                // The wait needs both a lit colour and at least one target on screen.
                return lit != null && (targets = named("TargetNaval")).Count > 0;
            }, 20f));

            Color colour = lit == "IdleBlue" ? new Color32(46, 221, 255, 255) : new Color32(255, 46, 248, 255);
            var litCases = named("TwisterColor").Where(i => i.color == colour).Select(i => i.transform.position);
            // Both sides are sorted by x then y, so the sets of positions are compared whatever
            // order the scene returns them in.
            Assert.Equal(litCases.OrderBy(p => p.x).ThenBy(p => p.y), targets.Select(t => t.transform.position).OrderBy(p => p.x).ThenBy(p => p.y));
        }

        [Fact]
        public void FactoryGivesEveryEnemyTheAIItsDataNamesAndEveryAIClassServesAnEnemyThatAWorldHolds()
        {
            GameHost.ResetEngine();
            EnemyInformations informations = Resources.Load<GameObject>("Managers/EnemyInformations").GetComponent<EnemyInformations>();
            EnemyView view = GameHost.Make<EnemyView>();
            var served = new HashSet<Type>();

            foreach (EnemyData data in informations.Enemies)
            {
                // One view is reused; only its informations change before each factory call.
                view.Informations = new EnemyInformation(data);
                BaseAI ai = AIFactory.GetAI(data.EnemyAiClass, view);
                Assert.True(ai != null, data.EnemyType + " has no AI");
                // The factory picks the class by the name in the data, so the class name must
                // match that string exactly.
                Assert.Equal(data.EnemyAiClass, ai.GetType().Name);
                served.Add(ai.GetType());
            }

            Type[] classes = typeof(BaseAI).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseAI))).ToArray();
            Assert.Empty(classes.Except(served));
            Assert.Null(AIFactory.GetAI("AINoSuchEnemy", view));

            // Each enemy of the bestiary is met in a world: in its fights, hard fights or boss, or
            // as the hard version of one of them.
            var met = new HashSet<EnemyType>();
            foreach (WorldDefinition world in WorldsDefinitions.Instance.WorldsAvailable)
            {
                met.Add(world.Boss);
                met.UnionWith(world.Fights.Select(f => f.Enemy));
                met.UnionWith(world.HardFight.SelectMany(f => f.Enemies));
            }
            // ToList takes the hard types before UnionWith, since changing a HashSet while it is
            // being enumerated throws.
            met.UnionWith(met.Select(e => informations.GetHardType(e, out _)).ToList());
            // Only enemies shown in the bestiary must be met; the others are not checked.
            Assert.Empty(informations.Enemies.Where(e => e.InBestiary && !met.Contains(e.EnemyType)).Select(e => e.EnemyType));
        }

        /// <summary>An AI whose attacks only note what they were asked to hit.</summary>
        class RecordingAI : BaseAI
        {
            public readonly List<int> Cases = new List<int>();
            public readonly List<int> Arounds = new List<int>();
            public readonly List<int> Squares = new List<int>();

            public RecordingAI(EnemyView enemy) : base(enemy)
            {
            }

            /// <summary>
            /// Runs one action to the end at once, within the call.
            /// </summary>
            public void Play(AISequenceAction action)
            {
                Run(ExecuteAIAction(action));
            }

            static void Run(IEnumerator routine)
            {
                // Nested enumerators that are yielded are run in place; any other yielded value,
                // such as a wait, is skipped, so no time passes.
                while (routine.MoveNext())
                {
                    if (routine.Current is IEnumerator inner)
                    {
                        Run(inner);
                    }
                }
            }

            protected override IEnumerator AttackCase(int index)
            {
                Cases.Add(index);
                yield break;
            }

            protected override IEnumerator AttackAround(int index)
            {
                Arounds.Add(index);
                yield break;
            }

            protected override IEnumerator Attack4Case(int index)
            {
                Squares.Add(index);
                yield break;
            }
        }

        static AISequenceActions Sequence(float weight)
        {
            // The list is empty; only the weight matters to the draw.
            return new AISequenceActions { Weight = weight, List = new List<AISequenceAction>() };
        }

        [Fact]
        public void SequencesAreDrawnByWeightAndRandomCasesDoNotRepeatUntilAllWereHit()
        {
            GameHost.ResetEngine();
            var ai = new RecordingAI(GameHost.Make<EnemyView>());

            var sequences = new List<AISequenceActions> { Sequence(2), Sequence(0), Sequence(3) };
            // 2 + 0 + 3 = 5.
            float total = ai.GetTotalWeight(sequences);
            Assert.Equal(5f, total);
            // Over 2000 draws the expected counts are 2/5 × 2000 = 800 and 3/5 × 2000 = 1200; each
            // range allows 100 either way, and the weight-0 sequence never comes up.
            var drawn = Enumerable.Range(0, 2000).Select(_ => sequences.IndexOf(ai.GetWeightedRandomSequence(sequences, total))).ToList();
            Assert.DoesNotContain(1, drawn);
            Assert.InRange(drawn.Count(i => i == 0), 700, 900);
            Assert.InRange(drawn.Count(i => i == 2), 1100, 1300);
            Assert.Null(ai.GetWeightedRandomSequence(new List<AISequenceActions>(), 0f));

            // The nine cases come once each before any comes back.
            for (int i = 0; i < 10; i++)
            {
                // Ten plays over nine cases: the first nine are 0 to 8 in some order, and the
                // tenth may be any of them.
                ai.Play(AISequenceAction.AttackCaseRnd);
            }
            Assert.Equal(Enumerable.Range(0, 9), ai.Cases.Take(9).OrderBy(i => i));
            Assert.InRange(ai.Cases[9], 0, 8);

            // Twelve around attacks in a row: no index twice, except 7 which is played as 1.
            ai.FillAvailableCases();
            for (int i = 0; i < 12; i++)
            {
                ai.Play(AISequenceAction.AttackAroundRandom);
            }
            Assert.DoesNotContain(7, ai.Arounds);
            // Twelve values with 1 twice and no 7 show that the pool gives out each index once and
            // that 7 is played as 1.
            Assert.Equal(new[] { 0, 1, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11 }, ai.Arounds.OrderBy(i => i));
        }

        [Fact]
        public void AttacksAimedAtAHeroRunAlongItsLineOrCoverItsSquare()
        {
            GameHost.StartRun(GameHost.Team(1234, 1, HeroClass.Warrior));
            Board board = MainGameplay.Instance.Board;
            HeroGroupView group = MainGameplay.Instance.PlayerGroups[0];
            var ai = new RecordingAI(GameHost.Make<EnemyView>());

            foreach (BoardCase heroCase in board.Cases)
            {
                // Every case is emptied first, so the group stands on exactly one case during the
                // check.
                board.Cases.ForEach(c => c.CurrentGroup = null);
                heroCase.CurrentGroup = group;
                ai.Arounds.Clear();
                ai.Squares.Clear();
                for (int i = 0; i < 8; i++)
                {
                    ai.Play(AISequenceAction.AttackAroundHero);
                    ai.Play(AISequenceAction.Attack4CaseHero);
                }
                // 0-2 and 6-8 enter a column, 3-5 and 9-11 a row.
                foreach (int index in ai.Arounds)
                {
                    BoardCase entry = board.GetCaseAroundFromIndex(index);
                    // For example, index 7 gives 7 % 6 = 1, a column entry, so its X must equal
                    // the hero's X; index 4 gives 4, a row entry, compared by Y.
                    Assert.Equal(index % 6 < 3 ? heroCase.X : heroCase.Y, index % 6 < 3 ? entry.X : entry.Y);
                }
                foreach (int square in ai.Squares)
                {
                    BoardCase[] cases = null;
                    // The method fills the array by ref with the cases of that square; the hero's
                    // case must be one of them.
                    board.Get4CaseByPoint(ref cases, square);
                    Assert.Contains(heroCase, cases);
                }
            }
        }

        [Fact]
        public void BossChangesPhaseOnlyBelowHalfLifeBehindAWarningThenFightsOnToItsDeath()
        {
            GameHost.StartRun(GameHost.Team(1234, 1, HeroClass.Archer, HeroClass.FireMagician, HeroClass.Healer));
            Click("call MainGameplayUI.OnClickGo");
            Click("call MainGameplayUI.OnClickDebugEvent");
            Engine.Wait(1f);
            Click("call DebugGameEventCanvas.ClickFights");
            // The first world's fights: nineteen enemies, ten hard fights, then its boss.
            Click("call DebugGameEventCanvas.ClickEntry 29");
            EnemyView toad = WaitEnemy();
            Assert.Equal(EnemyType.BossToad, toad.Informations.EnemyType);
            Func<bool> warning = () => Object.FindObjectsOfType(typeof(Transform)).Any(t => t.name.StartsWith("Phase2"));

            // Life is only set once the boss can be hit.
            Assert.True(Engine.WaitFor(() => toad.Attackable, 10f));
            toad.Life = toad.LifeMax * 0.7f;
            // WaitFor returns false when time runs out, so this asserts that no warning shows
            // within six seconds at 70% life.
            Assert.False(Engine.WaitFor(warning, 6f));
            Assert.True(toad.Life > toad.LifeMax * 0.5f);

            toad.Life = toad.LifeMax * 0.4f;
            Assert.True(Engine.WaitFor(warning, 10f));
            // The warning must go away within three seconds, and the boss must still be alive
            // afterwards.
            Assert.True(Engine.WaitFor(() => !warning(), 3f));
            Assert.True(toad.IsAlive);

            toad.Life = 1f;
            // UnityEngine.Object compares equal to null once destroyed, so this waits for the boss
            // object to be gone.
            Assert.True(Engine.WaitFor(() => toad == null, 20f));
            Assert.False(MainGameplay.Instance.IsGameOver);
        }
    }
}
