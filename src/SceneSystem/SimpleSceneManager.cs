using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SceneSystem
{
    /// <summary>
    /// Additive loads and unloads by scene name. The last load of each scene is kept, so its
    /// progress can still be read after it finished.
    /// </summary>
    public static class SimpleSceneManager
    {
        private static Dictionary<string, AsyncOperation> _loadings = new Dictionary<string, AsyncOperation>();

        public static void LoadAdditively(string name, Action onLoaded)
        {
            AsyncOperation operation = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
            _loadings[name] = operation;
            // The scene loaded last is made active, so objects its scripts create belong to it and
            // are not lost when the scene that loaded it is unloaded.
            operation.completed += op =>
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(name));
                onLoaded?.Invoke();
            };
        }

        public static void Unload(string name, Action onUnloaded = null)
        {
            SceneManager.UnloadSceneAsync(name).completed += op => onUnloaded?.Invoke();
        }

        /// <summary>
        /// Null when the scene was never loaded through LoadAdditively.
        /// </summary>
        public static AsyncOperation GetLoadingAsyncOperation(ScenesName scene)
        {
            AsyncOperation operation;
            _loadings.TryGetValue(scene.ToString(), out operation);
            return operation;
        }

        /// <summary>
        /// 0 for a scene never loaded here.
        /// </summary>
        public static float GetLoadingProgress(ScenesName scene)
        {
            AsyncOperation operation = GetLoadingAsyncOperation(scene);
            return operation == null ? 0f : operation.progress;
        }
    }
}
