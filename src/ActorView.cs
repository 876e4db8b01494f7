using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animated actor: a looping state (Idle, Dead...) and one-shot actions (Attack, Death...)
/// played over it. An action ends after its duration and the state shows again. Disabling the
/// component freezes it, as a stun does; linked views are other actors of the same visual (a
/// cannon, a trail) that its owner drives on its own.
/// </summary>
public class ActorView : MonoBehaviour, IActorView
{
    [Serializable]
    public class AnimationDefinition
    {
        public string Name;
        public Sprite[] Sprites = new Sprite[0];
        public float Duration = 0.5f;
    }

    public class ActionInstance
    {
        public AnimationDefinition Definition;
        public float Time;
        public bool Reverse;
    }

    public SpriteRenderer SpriteRenderer;
    public List<AnimationDefinition> States = new List<AnimationDefinition>();
    public List<AnimationDefinition> Actions = new List<AnimationDefinition>();
    public List<ActorView> LinkedActorViews = new List<ActorView>();

    AnimationDefinition m_currentState;
    float m_stateTime;
    ActionInstance m_currentAction;
    bool m_actionPaused;

    public AnimationDefinition CurrentState
    {
        get
        {
            if (m_currentState == null && States.Count > 0)
                m_currentState = States[0];
            return m_currentState;
        }
    }

    public ActionInstance CurrentAction
    {
        get { return m_currentAction; }
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (m_currentAction != null)
        {
            if (m_actionPaused)
                return;
            m_currentAction.Time += deltaTime;
            if (m_currentAction.Time >= m_currentAction.Definition.Duration)
            {
                EndAction();
                return;
            }
            ShowFrame(m_currentAction.Definition, m_currentAction.Time, m_currentAction.Reverse);
            return;
        }

        if (CurrentState != null)
        {
            m_stateTime += deltaTime;
            if (m_currentState.Duration > 0f)
                m_stateTime %= m_currentState.Duration;
            ShowFrame(m_currentState, m_stateTime, false);
        }
    }

    void ShowFrame(AnimationDefinition definition, float time, bool reverse)
    {
        if (SpriteRenderer == null || definition.Sprites == null || definition.Sprites.Length == 0)
            return;
        float progress = definition.Duration > 0f ? Mathf.Clamp01(time / definition.Duration) : 1f;
        if (reverse)
            progress = 1f - progress;
        int frame = Mathf.Min(definition.Sprites.Length - 1, Mathf.FloorToInt(progress * definition.Sprites.Length));
        SpriteRenderer.sprite = definition.Sprites[frame];
    }

    AnimationDefinition FindAction(string name)
    {
        return Actions.Find(a => a.Name == name);
    }

    /// <summary>
    /// An unknown action plays nothing, so the current state keeps showing.
    /// </summary>
    public void PlayAction(string name, bool reverse = false)
    {
        AnimationDefinition definition = FindAction(name);
        if (definition == null)
            return;
        m_currentAction = new ActionInstance { Definition = definition, Reverse = reverse };
        m_actionPaused = false;
        ShowFrame(definition, 0f, reverse);
    }

    public void EndAction()
    {
        m_currentAction = null;
        m_actionPaused = false;
        if (CurrentState != null)
            ShowFrame(m_currentState, m_stateTime, false);
    }

    public void SetState(string name)
    {
        AnimationDefinition definition = States.Find(s => s.Name == name);
        if (definition == null)
            return;
        m_currentState = definition;
        m_stateTime = 0f;
        if (m_currentAction == null)
            ShowFrame(definition, 0f, false);
    }

    public void SetState(int index)
    {
        if (index < 0 || index >= States.Count)
            return;
        SetState(States[index].Name);
    }

    public bool HasAction(string name)
    {
        return FindAction(name) != null;
    }

    public float GetActionDuration(string name)
    {
        AnimationDefinition definition = FindAction(name);
        return definition != null ? definition.Duration : 0f;
    }

    public bool IsActionPlaying()
    {
        return m_currentAction != null;
    }

    public void PauseAction()
    {
        m_actionPaused = true;
    }

    public void ResumeAction()
    {
        m_actionPaused = false;
    }

    /// <summary>
    /// The sprite the visual is drawn with at rest: the renderer's own, else the first frame of its
    /// first state.
    /// </summary>
    public Sprite GetBaseSprite()
    {
        if (SpriteRenderer != null && SpriteRenderer.sprite != null)
            return SpriteRenderer.sprite;
        return GetFirstSprite();
    }

    /// <summary>
    /// The first frame of the first state, else of the first action, else the renderer's sprite.
    /// </summary>
    public Sprite GetFirstSprite()
    {
        foreach (AnimationDefinition definition in States)
        {
            if (definition.Sprites != null && definition.Sprites.Length > 0)
                return definition.Sprites[0];
        }
        foreach (AnimationDefinition definition in Actions)
        {
            if (definition.Sprites != null && definition.Sprites.Length > 0)
                return definition.Sprites[0];
        }
        return SpriteRenderer != null ? SpriteRenderer.sprite : null;
    }

    /// <summary>
    /// The frames of the action, or of the state, of that name; none when the visual has neither.
    /// </summary>
    public Sprite[] GetAnimSprites(string animName)
    {
        AnimationDefinition definition = FindAction(animName) ?? States.Find(s => s.Name == animName);
        if (definition == null || definition.Sprites == null)
            return new Sprite[0];
        return definition.Sprites;
    }
}
