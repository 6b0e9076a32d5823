/*
 * Eases Time.timeScale toward a target over several frames. Each call cancels the ease before it,
 * and Reset cancels it and restores 1.
 */
using System.Collections;
using UnityEngine;

public class TimeScaler : CrossSceneSingelton<TimeScaler>
{
    public void Reset()
    {
        StopAllCoroutines();
        Time.timeScale = 1f;
    }

    public void Scale(float timeScale, float time)
    {
        StopAllCoroutines();
        StartCoroutine(ScaleCoroutine(timeScale, time));
    }

    IEnumerator ScaleCoroutine(float timeScale, float time)
    {
        float startScale = Time.timeScale;
        float nextTimeScale = startScale;

        while (Mathf.Abs(nextTimeScale - timeScale) > 0.001f)
        {
            // Unscaled time keeps the pace of the ease as timeScale nears zero. With time 5 at 60
            // fps, each frame closes about 8% of the gap.
            nextTimeScale =  Mathf.Lerp(Time.timeScale, timeScale, time * Time.unscaledDeltaTime);
            Time.timeScale = nextTimeScale;
            yield return null;
        }
        // The ease only nears the target, so the last step sets it exactly.
        Time.timeScale = timeScale;
    }
}
