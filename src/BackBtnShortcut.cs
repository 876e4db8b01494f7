/*
 * Throws an exception on every frame while this component is enabled.
 */
using UnityEngine;
using System;

public class BackBtnShortcut : MonoBehaviour {

    void Update()
    {
        throw new Exception("don't use shortcutBtn, use shortcutManagerInstead");
    }
}
