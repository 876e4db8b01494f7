/*
 * Adds no overrides, so every sheep behavior comes from BaseClassBehavior.
 */
using UnityEngine;

internal class SheepBehavior : BaseClassBehavior {
}
