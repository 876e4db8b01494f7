/*
 * Plays the credits: a coroutine spawns category headers and their lines at LimitBottom on a timed
 * schedule, each line then scrolling up on its own, and the object destroys itself once the last
 * line has reached LimitTop. Lines that have passed LimitTop are recycled by GetLine instead of
 * being instantiated again. A first tap shows a skip arrow and opens a short window in which a
 * second tap ends the credits at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsManager : MonoBehaviour
{
    public CreditLine LinePrefab;
    public Transform ParentLines;
    public Transform LimitTop;
    public Transform LimitBottom;
    public CanvasGroup SkipArrow;
    public CreditData[] CreditsDescription;

    private Coroutine m_skipRoutine;
    private bool m_canSkip;

    public float LineSpeed = 100f;
    public float DelayCategory = 3f;
    public float DelayLines = 2f;

    private List<CreditLine> m_lines = new List<CreditLine>();

    public void Start()
    {
        Initialize();
    }

    void Update()
    {
        // A first tap opens the skip window through ShowArrow; a tap while m_canSkip is true stops
        // that routine and destroys the credits.
        if (InputsManager.Instance.InputScreen0.OnDown)
        {
            if (m_canSkip)
            {
                if (m_skipRoutine != null)
                {
                    StopCoroutine(m_skipRoutine);
                }

                Destroy(gameObject);
            }
            else if (m_skipRoutine == null)
            {
                m_skipRoutine = StartCoroutine(ShowArrow());
            }
        }
    }

    /// <summary>
    /// The skip window lasts about 2.2 seconds: 0.2 fading in, 1.8 held, 0.2 fading out; after it a
    /// new tap only reopens it.
    /// </summary>
    public IEnumerator ShowArrow()
    {
        m_canSkip = true;
        LeanTween.alphaCanvas(SkipArrow, 1f, 0.2f);
        yield return new WaitForSeconds(1.8f);
        LeanTween.alphaCanvas(SkipArrow, 0f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        m_canSkip = false;
        m_skipRoutine = null;
    }

    public void Initialize()
    {
        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        CreditLine line = null;
        foreach (var credit in CreditsDescription)
        {
            line = GetLine();
            if (credit.CategorySprites.Length > 0)
            {
                line.Initialize(credit.CategoryLabel, credit.CategorySprites);
            }
            else
            {
                line.Initialize(credit.CategoryLabel);
            }

            // With DelayCategory 3 and DelayLines 2, a category of two lines takes 3 + 2 + 2 + 3 =
            // 10 seconds before the next header.
            yield return new WaitForSeconds(DelayCategory);

            foreach (var lineInfo in credit.LinesInformation)
            {
                line = GetLine();
                if (lineInfo.UseLeader)
                {
                    line.Initialize(lineInfo.LineLabel, lineInfo.LeaderID);
                }
                else if (lineInfo.Sprites.Length > 0)
                {
                    line.Initialize(lineInfo.LineLabel, lineInfo.Sprites);
                }
                else
                {
                    line.Initialize(lineInfo.LineLabel);
                }

                yield return new WaitForSeconds(DelayLines);
            }

            // The trailing pause is skipped for a category with no lines, which already waited
            // after its header.
            if (credit.LinesInformation.Length > 0)
            {
                yield return new WaitForSeconds(DelayCategory);
            }
        }

        // line holds the last spawned line, so the credits end when that one scrolls past the top
        // limit.
        while (line.transform.position.y < LimitTop.position.y)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    private CreditLine GetLine()
    {
        CreditLine line = null;

        // Keeps the last line in the list that is at or above LimitTop.
        foreach (var l in m_lines)
        {
            if (l.transform.position.y >= LimitTop.position.y)
            {
                line = l;
            }
        }

        if (line == null)
        {
            line = Instantiate(LinePrefab, ParentLines, false);
        }

        // A recycled line is already in the list, so it is not added twice.
        if (!m_lines.Contains(line))
        {
            m_lines.Add(line);
        }

        // Each line, new or recycled, restarts at the bottom with the current speed.
        line.transform.position = LimitBottom.position;
        line.LineSpeed = LineSpeed;
        return line;
    }
}
