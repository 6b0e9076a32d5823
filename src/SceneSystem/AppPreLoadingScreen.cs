/*
 * Loading screen for the AppPreLoading scene. It forwards show, hide and progress to a
 * LoadingUIController, which it finds in the loaded scenes on first use.
 */
using System;
using SceneSystem.UI;
using UnityEngine;

namespace SceneSystem
{
    public class AppPreLoadingScreen : ILoadingScreen
    {
        private LoadingUIController _uiController;
        private bool _inited = false;

        public AppPreLoadingScreen()
        {
            _inited = false;
        }

        public ScenesName Scene => ScenesName.AppPreLoading;

        /// <summary>
        /// The lookup runs only once; _inited is set even when no controller is found, so a null
        /// result stays cached.
        /// </summary>
        private void Init()
        {
            if(!_inited)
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

        public void AddProgress(AsyncOperation progress)
        {
            // Does not call Init, so it relies on Show or Hide having run first to set
            // _uiController.
            _uiController.AddProgress(progress);
        }
    }
}
