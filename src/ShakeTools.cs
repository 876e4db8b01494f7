using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes a transform around its resting local position: the offset follows two waves of the given
/// frequency, shifted by the seed so two shakes differ, and fades out over the duration. The
/// coroutine runs on the given behaviour.
/// </summary>
public class ShakeTools
{
    readonly Transform m_target;
    readonly MonoBehaviour m_mono;
    Coroutine m_routine;
    Vector3 m_restPosition;
    bool m_shaking;

    public ShakeTools(Transform target, MonoBehaviour mono)
    {
        m_target = target;
        m_mono = mono;
    }

    public void Shake(float force, float frequency, float duration, Vector2 seed, float delay = 0f)
    {
        if (m_routine != null)
        {
            m_mono.StopCoroutine(m_routine);
        }

        if (m_shaking)
        {
            m_target.localPosition = m_restPosition;
            m_shaking = false;
        }

        m_routine = m_mono.StartCoroutine(ShakeEnumerator(force, frequency, duration, seed, delay));
    }

    IEnumerator ShakeEnumerator(float force, float frequency, float duration, Vector2 seed, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (m_target == null)
        {
            yield break;
        }

        m_restPosition = m_target.localPosition;
        m_shaking = true;
        float elapsed = 0f;

        while (elapsed < duration && m_target != null)
        {
            float fade = 1f - elapsed / duration;
            float phase = elapsed * frequency * Mathf.PI * 2f;
            Vector3 offset = new Vector3(Mathf.Sin(phase + seed.x), Mathf.Cos(phase * 1.3f + seed.y), 0f) * force * fade;
            m_target.localPosition = m_restPosition + offset;
            elapsed += Time.deltaTime;
            yield return null;
        }

        if (m_target != null)
        {
            m_target.localPosition = m_restPosition;
        }

        m_shaking = false;
        m_routine = null;
    }
}
