/*
 * Lets any MonoBehaviour start a timer in one call, passing itself as the final argument to
 * Timer.Register.
 */
using System;
using UnityEngine;

public static class TimerExtensions
{

    public static void AttachTimer(this MonoBehaviour behaviour, float duration, Action onComplete, Action<float> updateHandler = null, bool loop = false, bool useRealTime = false)
    {
        Timer.Register(duration, onComplete, updateHandler, loop, useRealTime, behaviour);
    }
}
