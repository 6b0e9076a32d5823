using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades this object's CanvasGroup in unscaled time. A new fade or Set stops the running one, whose
/// callback then never fires.
/// </summary>
public class FadeCanvas : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    private CanvasGroup Group
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }

    /// <summary>
    /// Speed is alpha per second, so 6 fades fully in about 0.17 s.
    /// </summary>
    public void In(float speed, Action onDone = null)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1f, speed, onDone));
    }

    /// <summary>
    /// fromCurrent false starts the fade from full alpha.
    /// </summary>
    public void Out(float speed, bool fromCurrent, Action onDone = null)
    {
        StopAllCoroutines();
        if (!fromCurrent)
            Group.alpha = 1f;
        StartCoroutine(Fade(0f, speed, onDone));
    }

    public void Set(float alpha)
    {
        StopAllCoroutines();
        Group.alpha = alpha;
    }

    private IEnumerator Fade(float target, float speed, Action onDone)
    {
        while (Group.alpha != target)
        {
            Group.alpha = Mathf.MoveTowards(Group.alpha, target, speed * Time.unscaledDeltaTime);
            yield return null;
        }
        onDone?.Invoke();
    }
}
