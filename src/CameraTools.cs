using UnityEngine;

/// <summary>
/// Camera effects: the screen shakes of hits and explosions.
/// </summary>
public class CameraTools : MonoBehaviour
{
    ShakeTools m_shake;

    public void Shake(float force, float frequency, float duration, Vector2 seed = default(Vector2), float delay = 0f)
    {
        if (m_shake == null)
        {
            m_shake = new ShakeTools(transform, this);
        }

        m_shake.Shake(force, frequency, duration, seed, delay);
    }
}
