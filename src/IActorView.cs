/*
 * Actor view contract: play or end named actions, and set indexed states.
 */
using UnityEngine;

internal interface IActorView
{
    void PlayAction(string name, bool reverse = false);

    void EndAction();

    void SetState(int index);
}
