/*
 * An empty serializable class that holds no data.
 */
namespace Assets.Scripts.Gameplay.Adventure
{
    [System.Serializable]
    public class EventInformation
    {
    }
}
