/// <summary>
/// An item held during a run. Each one is its own object, so two items of the same description
/// can be told apart when one is removed from a group.
/// </summary>
public class HeroItem
{
    ItemDescription m_description;
    BaseCapacity m_effect;

    public HeroItem(ItemDescription description)
    {
        m_description = description;
        switch (description.Effect)
        {
            case CapacityType.MoreDamage:
                m_effect = new MoreDamageCapacity();
                break;
            case CapacityType.MoreDamagePercent:
                m_effect = new MoreDamageCapacityPercent();
                break;
            case CapacityType.MoreLife:
                m_effect = new MoreLifeCapacity();
                break;
            case CapacityType.MoreLifePercent:
                m_effect = new MoreLifeCapacityPercent();
                break;
            default:
                m_effect = new BaseCapacity();
                m_effect.Type = description.Effect;
                break;
        }
        m_effect.Initialize(description.EffectValue);
    }

    public int ID
    {
        get { return m_description.ID; }
    }

    public string Name
    {
        get { return TranslationBase.Instance.GetTranslationFor(string.Format("ITEM_{0}_NAME", ID)); }
    }

    public ItemDescription.ItemPower Power
    {
        get { return m_description.Power; }
    }

    public bool IsRelic
    {
        get { return m_description.IsRelic; }
    }

    public BaseCapacity Effect
    {
        get { return m_effect; }
    }

    public ItemDescription GetDescription()
    {
        return m_description;
    }
}
