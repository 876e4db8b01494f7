/// <summary>
/// Element content kinds: text, sprite, or mixes of both, including a double sprite.
/// </summary>
public enum ElementType
{
    Text,
    Mix,
    MixDoubleSprite,
    Sprite
}
