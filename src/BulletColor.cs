using UnityEngine;

/// <summary>
/// A ball thrown down the board by a queen of the cemetery boss, blue or pink. It hurts only while
/// its colour differs from the board's, and shows faded while the colours match.
/// </summary>
public class BulletColor : MonoBehaviour
{
    public MagicBarrier Damager;
    public SpriteRenderer SpriteRenderer;
    public float Speed = 1f;
    public float LifeTime = 5f;
    public bool IsBlue;
    public Color BlueColor = new Color32(46, 221, 255, 255);
    public Color PinkColor = new Color32(255, 46, 248, 255);
    public float HarmlessAlpha = 0.4f;

    private AIBossCemetery m_boss;

    public void Initialize(AIBossCemetery boss, bool isBoardBlue)
    {
        m_boss = boss;
        m_boss.OnColorChange += OnColorChange;
        SpriteRenderer.color = IsBlue ? BlueColor : PinkColor;
        OnColorChange(isBoardBlue);
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
    }

    private void OnColorChange(bool isBoardBlue)
    {
        bool harmful = IsBlue != isBoardBlue;
        Damager.CanUpdate = harmful;
        Color color = SpriteRenderer.color;
        color.a = harmful ? 1f : HarmlessAlpha;
        SpriteRenderer.color = color;
    }

    private void Update()
    {
        transform.position += Vector3.down * Speed * Time.deltaTime;
        LifeTime -= Time.deltaTime;
        if (LifeTime <= 0f)
            Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (m_boss != null)
            m_boss.OnColorChange -= OnColorChange;
    }
}
