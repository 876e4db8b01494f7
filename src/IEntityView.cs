/*
 * View bound to an Entity that receives events, late updates, initialization and destruction.
 */
using UnityEngine;

public interface IEntityView
{
    Entity Entity { get; set; }

    void Destroy();
    void OnEvent(int eventType, float value = 0);
    void OnLateUpdate(float elapsedTime);
    void Initialize();
}
