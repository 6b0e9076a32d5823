/*
 * Gives static access to scene loading and forwards every call to one IScenesLoader. That loader
 * is a ScenesLoader until Init replaces it for all later calls.
 */
using System;
using UnityEngine;

namespace SceneSystem
{
    public static class SceneController
    {
        private static IScenesLoader _scenesLoader = new ScenesLoader();

        public static void Init(IScenesLoader scenesLoader)
        {
            _scenesLoader = scenesLoader;
        }

        public static void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            // Wrapping the callback gives the loader a non-null action even when onLoadedCallback
            // is null.
            _scenesLoader.LoadScene(scene, loadingScreen, () => onLoadedCallback?.Invoke());
        }

        public static void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            _scenesLoader.ReLoadScene(scene, loadingScreen, () => onLoadedCallback?.Invoke());
        }

        public static void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            _scenesLoader.UnLoadScene(scene, loadingScreen, () => onLoadedCallback?.Invoke());
        }

        public static float GetProgress(ScenesName scene)
        {
            return _scenesLoader.GetProgress(scene);
        }
    }
}
