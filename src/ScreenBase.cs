/*
 * Shows and hides its GameObject, either at once or by fading a FadeCanvas, which is added if the
 * object has none. _isShow holds the current state and is read from activeSelf on first use.
 * _hiding and _showing mark a fade in progress. A call that finds the screen already in, or moving
 * to, the wanted state only runs its callback at once.
 */
using System;
using UnityEngine;

public class ScreenBase : MonoBehaviour
{
    [SerializeField] private float _showSpeed = 6f;
    [SerializeField] private float _hideSpeed = 12f;

    private bool _hiding;
    private bool _showing;
    private bool _isShow;
    private FadeCanvas _fadeCanvas;

    private void GetReferences()
    {
        // This runs only on first use, so later calls keep the tracked state and do not read
        // activeSelf again.
        if (_fadeCanvas == null)
        {
            _fadeCanvas = GetComponent<FadeCanvas>();
            _isShow = gameObject.activeSelf;
        }

        if (_fadeCanvas == null)
        {
            _fadeCanvas = gameObject.AddComponent<FadeCanvas>();
        }
    }

    public void Hide(bool faded = true, Action onHide = null)
    {
        GetReferences();

        if (_hiding || _isShow == false)
        {
            onHide?.Invoke();
            return;
        }

        if (faded)
        {
            _hiding = true;
            _fadeCanvas.Out(_hideSpeed, true, () =>
            {
                _hiding = false;
                gameObject.SetActive(false);
                onHide?.Invoke();
            });
        }
        else
        {
            onHide?.Invoke();
            gameObject.SetActive(false);
        }

        // The state changes at once, before any fade ends.
        _isShow = false;
    }

    public void Show(bool faded = true, Action onShown = null)
    {
        GetReferences();

        if (_showing || _isShow)
        {
            onShown?.Invoke();
            return;
        }

        gameObject.SetActive(true);

        if (faded)
        {
            _showing = true;
            _fadeCanvas.In(_showSpeed, () =>
            {
                _showing = false;
                onShown?.Invoke();
            });
        }
        else
        {
            onShown?.Invoke();
            _fadeCanvas.Set(1f);
        }

        _isShow = true;
    }
}
