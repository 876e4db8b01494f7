/// <summary>
/// Contract for pool-managed objects, exposing a single ResetPooledObject method.
/// </summary>
public interface IPooledObject
{
    void ResetPooledObject();
}
