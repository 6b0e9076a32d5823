/*
 * Runs a callback after a delay in scaled seconds, and each call waits on its own.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimersHelper: CrossSceneSingelton<TimersHelper>
{
    public void DelayedCall(float time, Action callback)
    {
        StartCoroutine(Delay(time, callback));
    }

    IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }
}
