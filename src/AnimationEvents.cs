/*
 * Relays an animation event named AnimationComplete to whichever delegate another component
 * assigns.
 */
using System;
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public Action CallbackComplete;

    void Start()
    {
    }

    void AnimationComplete()
    {
        if (CallbackComplete != null)
            CallbackComplete();
    }

    void Update()
    {
    }
}
