using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The backdrop of a world: a few interchangeable backgrounds, one shown per location, and the
/// backgrounds kept for the enemies that want an arena of their own.
/// </summary>
public class WorldEnvironement : MonoBehaviour
{
    public List<GameObject> Environments = new List<GameObject>();
    public List<GameObject> ExclusiveEnvironments = new List<GameObject>();

    /// <summary>
    /// Shown around the map and the screen edges while this world is current.
    /// </summary>
    public Sprite OverflowBackground;

    GameObject m_currentEnvironment;

    public GameObject CurrentEnvironment
    {
        get { return m_currentEnvironment; }
    }

    void Awake()
    {
        foreach (GameObject environment in Environments)
        {
            environment.SetActive(false);
        }

        foreach (GameObject environment in ExclusiveEnvironments)
        {
            environment.SetActive(false);
        }
    }

    /// <summary>
    /// Shows one background picked at random, among the exclusive ones when asked and when the
    /// world has some.
    /// </summary>
    public void SetEnvironment(bool exclusive = false)
    {
        List<GameObject> choices = exclusive && ExclusiveEnvironments.Count > 0 ? ExclusiveEnvironments : Environments;

        if (choices.Count == 0)
        {
            return;
        }

        Show(choices[Random.Range(0, choices.Count)]);
    }

    public void SetEnvironmentByIndex(int index)
    {
        Show(Environments[index]);
    }

    void Show(GameObject environment)
    {
        if (m_currentEnvironment != null)
        {
            m_currentEnvironment.SetActive(false);
        }

        m_currentEnvironment = environment;
        m_currentEnvironment.SetActive(true);
        gameObject.SetActive(true);
    }

    public void ClearEnvironment()
    {
        if (m_currentEnvironment != null)
        {
            m_currentEnvironment.SetActive(false);
        }

        m_currentEnvironment = null;
    }

    /// <summary>
    /// Hides the backdrop but keeps the background shown, so ShowEnvironment brings it back.
    /// </summary>
    public void HideEnvironment()
    {
        gameObject.SetActive(false);
    }

    public void ShowEnvironment()
    {
        gameObject.SetActive(true);
    }
}
