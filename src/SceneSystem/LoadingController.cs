/*
 * Adapts the LoadingUIController in the Loading scene to ILoadingScreen. The UI is looked up on
 * the first Show or Hide. ScenesLoader loads the Loading scene before it calls Show, so the lookup
 * can find the UI.
 */
using System;
using SceneSystem.UI;
using UnityEngine;

namespace SceneSystem
{
    public class LoadingController : ILoadingScreen
    {
        private LoadingUIController _uiController;
        private bool _inited;

        public ScenesName Scene => ScenesName.Loading;

        public LoadingController()
        {
            _inited = false;
        }

        private void Init()
        {
            if (!_inited)
            {
                _uiController = UnityEngine.Object.FindObjectOfType<LoadingUIController>();
                _inited = true;
            }
        }

        public void Show(Action callback = null)
        {
            Init();
            _uiController.ShowUI(callback);
        }

        public void Hide(Action callback = null)
        {
            Init();
            _uiController.HideUI(callback);
        }

        /// <summary>
        /// This method does not look up the UI itself, so it relies on an earlier Show or Hide.
        /// </summary>
        public void AddProgress(AsyncOperation progress)
        {
            _uiController.AddProgress(progress);
        }
    }
}
