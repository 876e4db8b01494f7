/*
 * Runs a boss fight with two queens beside a 3x3 board, in which each queen is blue or pink and
 * the board holds one of those colors. The laser, wave and thrown heads only hurt when the
 * attacking color differs from the current board color, and the centre switch button flips the
 * board color. Base-class attack and jump hooks are overridden here. AttackSpecial3 reveals the
 * second queen and sets m_phaseTwo, after which most attacks use both queens or the one picked by
 * m_queenDancingIndex. Queen positions are three slots tracked through CurrentCell,
 * m_enemyPlacement and the target offsets in m_enemyPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class AIBossCemetery: BaseAI
{
    /// <summary>
    /// Pairs a queen's body view with its "Card" child view and forwards every state and action to
    /// both, appending the queen's color suffix.
    /// </summary>
    public class QueenView
    {
        public int CurrentCell = 0;
        public bool IsBlue = false;
        public bool IsHeadless = false;
        public ActorViewStandAlone View = null;
        public ActorViewStandAlone CardView = null;
        public LaserBeam Laser = null;
        public BoxCollider2D LaserCollider;
        
        public QueenView(ActorViewStandAlone view, bool isBlue)
        {
            View = view;
            IsBlue = isBlue;
            // The view must have a child named "Card" carrying an ActorViewStandAlone, otherwise
            // construction fails.
            CardView = View.transform.Find("Card").GetComponent<ActorViewStandAlone>();
        }

        internal void SetIdle()
        {
            // The state name is built in order, for example "IdleHeadlessBlue" for a headless blue
            // queen or "IdlePink" otherwise.
            var state = "Idle";
            if (IsHeadless)
                state += "Headless";
            state += ColorSuffix(IsBlue);
            View.SetState(state);
            CardView.SetState(state);
        }

        internal void PlayAction(string state)
        {
            // Callers pass a base name, so "Attack" on a pink queen plays "AttackPink".
            state += ColorSuffix(IsBlue);
            View.PlayAction(state, false);
            CardView.PlayAction(state, false);
        }

        internal void SetState(string state)
        {
            state += ColorSuffix(IsBlue);
            View.SetState(state);
            CardView.SetState(state);
        }
        
        internal void SwitchColor(bool anim = true)
        {
            // The color flips before the animation name is built, so !IsBlue is the old color; a
            // pink queen plays "SwitchColorPinkToBlue".
            IsBlue = !IsBlue;
            SetIdle();
            if (anim)
            {
                View.PlayAction($"SwitchColor{ColorSuffix(!IsBlue)}To{ColorSuffix(IsBlue)}", false);
                CardView.PlayAction($"SwitchColor{ColorSuffix(!IsBlue)}To{ColorSuffix(IsBlue)}", false);
            }
        }

        internal void SetupLaser(LaserBeam laser, int damage)
        {
            // The laser is parented under the view's "LaserBeamPosition" child at zero offset so
            // it follows the queen, and its collider starts disabled until LaserAttack enables it.
            Laser = laser;
            Laser.GetComponent<MagicBarrier>().Damage = damage;
            laser.transform.parent = View.transform.Find("LaserBeamPosition").transform;
            laser.transform.localPosition = Vector3.zero;
            LaserCollider = Laser.GetComponent<BoxCollider2D>();
            LaserCollider.enabled = false;
        }

        internal string ColorSuffix(bool isBlue)
        {
            return isBlue ? "Blue" : "Pink";
        }

        internal void Hide()
        {
            View.gameObject.SetActive(false);
        }

        internal void Show()
        {
            View.gameObject.SetActive(true);
        }
    }
    
    public AIBossCemetery(EnemyView enemy) : base(enemy)
    {
        // AIParams is read by fixed index, so the list needs at least eight entries; entries 0 and
        // 1 each supply two values, and entries 2 to 7 one value each.
        var infos = enemy.Informations.AIParams;
        Attack = infos[0].AttackDefinition;
        ListActions = infos[1].ListSequenceActions;
        LaserDamage = infos[0].AttackTypeValue;
        WaveDamage = infos[1].AttackTypeValue;
        HeadDamage = infos[2].AttackTypeValue;
        ChangeColorChances = infos[3].IntValue;
        DelayHeadDamage = infos[4].FloatValue;
        HeadSpeed = infos[5].FloatValue;
        TimeHeadless = infos[6].FloatValue;
        DelayAnimWave = infos[7].FloatValue;
    }

    public AttackType LaserDamage;
    public AttackType WaveDamage;
    public AttackType HeadDamage;
    /// <summary>
    /// Percentage compared against Random.Range(1,101), a value from 1 to 100, in AnimationAttack3.
    /// </summary>
    public int ChangeColorChances = 0;
    public float DelayHeadDamage = 0f;
    public float HeadSpeed = 0f;
    public float TimeHeadless = 0f;
    public float DelayAnimWave = 0f;
    public AIAttackDefinition Attack;

    /// <summary>
    /// Picks which queen fires Attack1 in phase two; AttackSpecial2 sets it and JumpToX toggles it.
    /// </summary>
    private int m_queenDancingIndex = 0;
    private bool m_isBoardBlue = true;
    private bool m_phaseTwo = false;
    public Action<bool> OnColorChange;

    Color m_blueColor;
    Color m_purpleColor;
    SwitchColorButtonBoardItem m_switchColorButton;
    List<TwisterCase> m_coloredCases = new List<TwisterCase>();
    QueenView[] m_queens = new QueenView[2];
    Dictionary<int, bool> m_enemyPlacement = new Dictionary<int, bool>(); // False means case is free
    /// <summary>
    /// Target position per slot 0 to 2; JumpTo uses both coordinates and AnimationAttack2 uses only
    /// x.
    /// </summary>
    Dictionary<int, Vector3> m_enemyPos = new Dictionary<int, Vector3>();
    Material m_laserBlue;
    Material m_laserPink;
    
    protected override void InitializeSceneInternal()
    {
        SpriteRenderer TwisterCaseRender = null;
        m_isBoardBlue = true;
        m_blueColor = new Color32(46, 221, 255, 255);
        m_purpleColor = new Color32(255, 46, 248, 255);
        var coloredIndex = 0;
        // Index 4 of the first nine board cases gets the switch button and the other eight get
        // tinted TwisterCases, so coloredIndex runs separately from i to address m_coloredCases
        // without a gap.
        for (var i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                m_switchColorButton = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SwitchColorButton).GetComponent<SwitchColorButtonBoardItem>();
                m_switchColorButton.Initialize(MainGameplay.Instance.Board.Cases[i]);
                m_switchColorButton.OnSwitch = OnSwitch;
            }
            else
            {
                TwisterCaseRender = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TwisterColor).GetComponent<SpriteRenderer>();
                m_coloredCases.Add(new TwisterCase(MainGameplay.Instance.Board.Cases[i], TwisterCaseRender));
                m_coloredCases[coloredIndex].Initialize();
                // Cases 0, 3 and 6 have their visual shifted down to -0.51 local y.
                if (i % 3 == 0)
                    m_coloredCases[coloredIndex].Visual.transform.SetLocalY(-0.51f);
                AddGameplayGameObject(TwisterCaseRender.gameObject);
                coloredIndex++;
            }
        }
        SetBoardColor();
        
        // Queen one starts blue in slot 1 and queen two starts pink and hidden; queen two keeps
        // CurrentCell 0, so GetFreeCase returns slot 2 while queen one sits in slot 1.
        m_queens[0] = new QueenView(m_enemy.SpriteRenderer.transform.Find("VisualQueenOne").GetComponent<ActorViewStandAlone>(), true);
        m_queens[1] = new QueenView(m_enemy.SpriteRenderer.transform.Find("VisualQueenTwo").GetComponent<ActorViewStandAlone>(), false);
        
        m_queens[0].CurrentCell = 1;
        m_queens[0].SetupLaser(ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BossCemeteryQueenLaserBlue), GetDamage(LaserDamage));
        m_queens[1].SetupLaser(ResourcesManager.Instance.Instantiate<LaserBeam>(ResourcesCollection.Fight, ResourcesFight.BossCemeteryQueenLaserPink), GetDamage(LaserDamage));
        // Both materials are kept so SwitchQueenColor can give either laser the material matching
        // its queen's new color.
        m_laserBlue = m_queens[0].Laser.GetMaterial();
        m_laserPink = m_queens[1].Laser.GetMaterial();
        
        m_queens[1].Hide();

        m_enemyPlacement.Add(0, false);
        m_enemyPlacement.Add(1, true);
        m_enemyPlacement.Add(2, false);
        m_enemyPos.Add(0, new Vector3(-0.25f, 0.25f));
        m_enemyPos.Add(1, new Vector3(0f, 0.2f));
        m_enemyPos.Add(2, new Vector3(0.25f, 0.25f));
    }

    public override void BeforeStart()
    {
        // Reads the views built in InitializeSceneInternal, so scene initialization has to run
        // first.
        List <ColorModifier> bodies = new List<ColorModifier>();
        bodies.Add(m_queens[0].View.GetComponent<ColorModifier>());
        bodies.Add(m_queens[0].CardView.GetComponent<ColorModifier>());
        bodies.Add(m_queens[1].View.GetComponent<ColorModifier>());
        bodies.Add(m_queens[1].CardView.GetComponent<ColorModifier>());
        m_enemy.AddBodies(bodies);
    }

    void SetBoardColor()
    {
        foreach (var coloredCase in m_coloredCases)
        {
            coloredCase.Visual.color = m_isBoardBlue ? m_blueColor : m_purpleColor;
        }
    }

    protected override IEnumerator Start()
    {
        m_cancelEarly = true;
        yield return PhaseAIBehavior(ListActions, 50);
    }

    protected override IEnumerator AnimationAttack1()
    {
        if (m_phaseTwo)
            yield break;
        yield return SwitchQueenColor(m_queens[0]);
    }

    protected override IEnumerator AnimationAttack3()
    {
        if (m_phaseTwo)
            yield break;
        
        // Only a queen matching the board may switch; with ChangeColorChances at 30, rolls 1 to 30
        // switch it, a 30% chance.
        if (m_queens[0].IsBlue == m_isBoardBlue && UnityEngine.Random.Range(1,101) <= ChangeColorChances)
            yield return SwitchQueenColor(m_queens[0]); 
    }
    
    protected IEnumerator SwitchQueenColor(QueenView queen, bool anim = true)
    {
        // The laser material follows the queen's new color, and the one second wait happens only
        // when the switch is animated.
        SoundsManager.PlaySound("event:/SFX/Enemy/bossShadowQueen/SFX_BossShadowQueen_turn_01");
        queen.SwitchColor(anim);
        queen.Laser.SetMaterial(queen.IsBlue ? m_laserBlue : m_laserPink);
        if (anim)
            yield return new WaitForSeconds(1f);
    }

    protected void OnSwitch()
    {
        // Called by the centre button: it flips the board color, removes the shield, retints the
        // cases and reports the new color to listeners.
        AchievementsManager.Instance.ProgressTracker.IncrementQueenColorChangeCount();
            
        m_isBoardBlue = !m_isBoardBlue;
        m_enemy.HasShield = false;
        SetBoardColor();
        if (OnColorChange != null)
            OnColorChange(m_isBoardBlue);
    }
    
    protected override IEnumerator Attack1()
    {
        if (!m_phaseTwo)
            yield return CreateColorBullet(m_queens[0]);
        else
            yield return CreateColorBullet(m_queens[m_queenDancingIndex]);
    }

    private IEnumerator CreateColorBullet(QueenView queen)
    {
        queen.PlayAction("Attack");
        SoundsManager.PlaySound("event:/SFX/Enemy/bossShadowQueen/SFX_BossShadowQueen_attack_01");

        // The bullet spawns 0.88 s after the attack animation starts, and it takes the queen's
        // color and the board color as they are at that moment.
        yield return new WaitForSeconds(0.88f);
        
        var bullet = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, Attack.BulletResource).GetComponent<BulletColor>();
        bullet.transform.position = queen.View.transform.position;
        bullet.Speed = Attack.BulletSpeed;
        bullet.Damager.Damage = GetDamage(Attack.AttackValue);

        bullet.IsBlue = queen.IsBlue;
        bullet.Initialize(this, m_isBoardBlue);
    }
    
    protected override IEnumerator Attack2()
    {
        if (!m_phaseTwo)
            yield return LaserAttack(m_queens[0]);
        else
        {
            // In phase two queen one's laser runs on a separate coroutine while queen two's is
            // awaited; both use the same fixed timings, so they finish together.
            MainGameplay.Instance.StartCoroutine(LaserAttack(m_queens[0]));
            yield return LaserAttack(m_queens[1]);
        }
    }

    private IEnumerator LaserAttack(QueenView queen)
    {
        queen.Laser.StartLaser();
        queen.SetState("LaserCycle");
        queen.PlayAction("Laser");
        
        yield return new WaitForSeconds(0.48f);
        // The beam stops 2 s after the 0.48 s wind-up, about 2.48 s in total, and the loop below
        // ends once StopLaser makes IsShooting false.
        MainGameplay.Instance.StartCoroutine(StopLaser(queen, 2f));
        BaseGameEvent.ShakeCameraLittle(0.2f);
        
        while (queen.Laser.IsShooting())
        {
            // Rechecked each frame, so flipping the board mid-beam turns the damage on or off at
            // once.
            queen.LaserCollider.enabled = m_isBoardBlue != queen.IsBlue;
            // The beam is drawn from the laser's position one unit straight down.
            queen.Laser.DrawLaser(queen.Laser.transform.position, queen.Laser.transform.position + new Vector3(0, -1, 0));
            yield return new WaitForEndOfFrame();
        }
    }
    
    protected IEnumerator StopLaser(QueenView queen, float delay)
    {
        yield return new WaitForSeconds(delay);
        queen.LaserCollider.enabled = false;
        queen.Laser.StopLaser();
        queen.SetIdle();
    }

    protected override IEnumerator AttackSpecial1()
    {
        if (!m_phaseTwo)
            yield return Wave(m_queens[0]);
        else
        {
            // At phase two start the queens hold opposite colors, so this picks the one unlike the
            // board: with a blue board and a blue queen one, index 1 is used.
            var queenIndex = m_queens[0].IsBlue == m_isBoardBlue ? 1 : 0;
            yield return Wave(m_queens[queenIndex]);
        }
    }

    private IEnumerator Wave(QueenView queen)
    {
        queen.SetState("WaveCycle");
        yield return new WaitForSeconds(DelayAnimWave);
        
        var wave = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BossWaveCemetery);
        wave.transform.position = new Vector3(0, 2, 0);
        ActorViewStandAlone[] views = wave.GetComponentsInChildren<ActorViewStandAlone>();
        foreach (var view in views)
        {
            view.SetState("Idle" + (queen.IsBlue ? "Blue" : "Pink"));
        }
        // The wave travels from y 2 to y -2 over 1.5 s.
        LeanTween.move(wave, new Vector3(0, -2, 0), 1.5f);
        var collider = wave.GetComponent<Collider2D>();
        BaseGameEvent.ShakeCameraBig(0.2f);
        
        yield return new WaitForSeconds(0.5f);
        var groupHit = new List<HeroGroupView>();
        // After 0.5 s, 25 checks spaced 0.05 s apart cover about 1.25 s; each hero group is
        // damaged at most once per wave, and only during checks where the colors differ.
        for (var i = 0; i < 25; i++)
        {
            if (m_isBoardBlue != queen.IsBlue)
            {
                foreach (BoardCase boardcase in MainGameplay.Instance.Board.Cases)
                {
                    if (boardcase.Collider.bounds.Intersects(collider.bounds) && boardcase.CurrentGroup != null && !groupHit.Contains(boardcase.CurrentGroup))
                    {
                        groupHit.Add(boardcase.CurrentGroup);
                        boardcase.DoDamage(GetDamage(WaveDamage));
                    }
                }
            }
            yield return new WaitForSeconds(0.05f);
        }
        
        UnityEngine.Object.Destroy(wave);
        queen.SetState("Idle");
    }

    protected override IEnumerator AnimationAttack2()
    {
        // HasShield blocks a second set of shields until OnSwitch clears it.
        if (m_enemy.HasShield)
            yield break;
        m_enemy.HasShield = true;
        // One shield is placed under each of the three slots at y 0.15 and gets frame i; the
        // middle one has its draw order raised by 20.
        for (int i = 0; i < 3; i++)
        {
            var pos = new Vector3(m_enemyPos[i].x, 0.15f, 0);
            var shield = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.ColorShield).GetComponent<ColorShield>();
            shield.Initialize(this, m_isBoardBlue);
            shield.transform.position = pos;
            shield.View.SetFrame(i);
            if (i == 1)
                shield.GetComponent<OrderInLayerRuntime>().Offset = 20;
        }
        yield break;
    }
    
    protected override IEnumerator Attack3()
    {
        var m_heads = new List<BulletHeadColor>();

        for (var i = 0; i < 2; i++)
        {
            m_queens[i].SetState("IdleHeadless");
            m_queens[i].PlayAction("Throw");
        }

        yield return new WaitForSeconds(0.8f);
        
        // Each target case is marked Reserved so the second GetFreeCase call returns a different
        // case, and all reservations are cleared right after.
        for (var i = 0; i < 2; i++)
        {
            var caseTemp = MainGameplay.Instance.Board.GetFreeCase();
            m_heads.Add(CreateHead(m_queens[i], caseTemp));
            m_heads[i].Damager.CanUpdate = false;
            var endPos = caseTemp.transform.position;
            m_heads[i].transform.position = endPos + new Vector3(0, 1f, 0);
            LeanTween.moveY(m_heads[i].gameObject, endPos.y, 0.2f).setEaseInSine();
            BaseGameEvent.ShakeCameraLittle(0.2f);
            caseTemp.Reserved = true;
        }

        foreach (BoardCase boardcase in MainGameplay.Instance.Board.Cases)
            boardcase.Reserved = false;

        yield return new WaitForSeconds(0.2f);

        foreach (BulletHeadColor head in m_heads)
        {
            head.SetColorVisual();
            // A head only moves and is active if its color differs from the board color at this
            // moment; a later board switch does not change that here.
            if (head.IsBlue != m_isBoardBlue)
            {
                head.StartMoving();
            }
            head.SetActive(head.IsBlue != m_isBoardBlue);
        }

        // Heads last TimeHeadless seconds and are then destroyed, walking backwards so RemoveAt
        // does not shift unvisited entries.
        yield return new WaitForSeconds(TimeHeadless);

        for (var i = m_heads.Count - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(m_heads[i].gameObject);
            m_heads.RemoveAt(i);
        }
        
        for (var i = 0; i < 2; i++)
        {
            m_queens[i].SetState("Idle");
            m_queens[i].PlayAction("ThrowReverse");
        }
    }

    private BulletHeadColor CreateHead(QueenView queen, BoardCase boardCase)
    {
        BulletHeadColor head = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.BulletHeadColor).GetComponent<BulletHeadColor>();
        // Damage, speed and damage interval are set before Initialize, which receives the queen's
        // color.
        head.SetDamage(GetDamage(HeadDamage));
        head.Speed = HeadSpeed;
        head.Damager.DamageInterval = DelayHeadDamage;
        head.SetCase(boardCase);
        head.transform.position = boardCase.transform.position;
        head.Initialize(this, queen.IsBlue);
        return head;
    }
    
    protected override IEnumerator AttackSpecial3()
    {
        m_phaseTwo = true;
        
        // Queen two starts pink, so it is switched to blue without animation only when queen one
        // is pink, which leaves the queens with opposite colors.
        if (!m_queens[0].IsBlue)
            yield return SwitchQueenColor(m_queens[1], false);
        
        m_queens[1].SetIdle();
        m_queens[1].Show();
        var newCell = 0;
        // Queen two lands on the outer slot opposite queen one: 0 gives 2, 2 gives 0, and from
        // slot 1 it picks 0 or 2 at random.
        if (m_queens[0].CurrentCell == 0)
            newCell = 2;
        else if (m_queens[0].CurrentCell == 2)
            newCell = 0;
        else if (UnityEngine.Random.Range(0, 2) > 0)
            newCell = 2;
        yield return JumpTo(m_queens[1], newCell);
    }

    protected override IEnumerator AttackSpecial2()
    {
        // Sets the index to the queen matching the board; JumpToX toggles it first, so the queen
        // unlike the board moves and fires next.
        m_queenDancingIndex = m_queens[0].IsBlue == m_isBoardBlue ? 0 : 1;
        yield break;
    }
    
    protected override IEnumerator JumpToX(int x, float jumpDuration = 0.25f)
    {
        // The x argument is ignored; the newly selected queen moves to whichever slot is free.
        m_queenDancingIndex = m_queenDancingIndex == 0 ? 1 : 0;
        yield return JumpTo(m_queens[m_queenDancingIndex], GetFreeCase());
    }

    protected override IEnumerator JumpToXRandom()
    {
        var caseIndex = GetFreeCase();
        // Queen one's old slot is saved first because JumpTo changes CurrentCell; in phase two
        // queen two moves into it, so the queens rotate through the slots.
        var caseIndexBis = m_queens[0].CurrentCell;
        MainGameplay.Instance.StartCoroutine(JumpTo(m_queens[0], caseIndex));
        if (!m_phaseTwo)
            yield break;
        yield return JumpTo(m_queens[1], caseIndexBis);
    }

    protected override IEnumerator JumpToHero(float jumpDuration = 0.25f, bool target = false)
    {
        var m_heroPos = new List<int>();
        // The queen jumps to the X of a random hero group's case, or to slot 1 if there are none;
        // X must be 0 to 2 to exist in m_enemyPos.
        foreach (var group in MainGameplay.Instance.PlayerGroups)
            m_heroPos.Add(group.GetCase().X);
        if (m_heroPos.Count != 0)
            yield return JumpTo(m_queens[0], m_heroPos[UnityEngine.Random.Range(0, m_heroPos.Count)]);
        else
            yield return JumpTo(m_queens[0], 1);
    }
    
    private int GetFreeCase()
    {
        // Returns the lowest slot that neither queen holds, or -1 if both queens cover every slot.
        for (int i = 0; i < 3; i++)
        {
            if (m_queens[0].CurrentCell != i && m_queens[1].CurrentCell != i)
                return i;
        }
        return -1;
    }

    private IEnumerator JumpTo(QueenView queen, int newCell)
    {
        SoundsManager.PlaySound("event:/SFX/Enemy/bossShadowQueen/SFX_BossShadowQueen_move_01");
        queen.PlayAction("Slide");
        // Bookkeeping changes before any tween runs, so slot checks see the new cell at once.
        m_enemyPlacement[queen.CurrentCell] = false;
        queen.CurrentCell = newCell;
        m_enemyPlacement[queen.CurrentCell] = true;
        var endPos = m_enemyPos[newCell];

        // A 0.05 hop over 0.15 s, a settle over 0.10 s and a horizontal move over 0.25 s; the
        // coroutine returns without waiting for them, so awaiting callers do not wait for the
        // movement.
        LeanTween.moveY(queen.View.gameObject, endPos.y + 0.05f, 0.15f);
        LeanTween.moveY(queen.View.gameObject, endPos.y, 0.10f).setDelay(0.15f);
        LeanTween.moveX(queen.View.gameObject, endPos.x, 0.25f);
        yield break;
    }
}
