/*
 * Loads, reloads and unloads scenes additively through SimpleSceneManager, starting each step in
 * the callback of the step before it. With a loading screen, the screen's own scene is loaded
 * first and then shown, and the target scene starts loading only after Show completes. The screen
 * scene is unloaded after the screen hides. Without a loading screen, only the scene operation
 * runs.
 */
using System;
using UnityEngine;

namespace SceneSystem
{
    public class ScenesLoader : IScenesLoader
    {
        public void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            if (loadingScreen != null)
            {
                SimpleSceneManager.LoadAdditively(loadingScreen.Scene.ToString(), () =>
                {
                    loadingScreen.Show(() =>
                    {
                        SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                        {                           
                            // The caller's callback runs before Hide starts, while the loading
                            // screen is still shown.
                            onLoadedCallback?.Invoke();
                            loadingScreen.Hide(()=> SimpleSceneManager.Unload(loadingScreen.Scene.ToString()));
                        });
                        // The target's load operation is passed to the screen after the load has
                        // been requested, so the screen can report its progress.
                        loadingScreen.AddProgress(SimpleSceneManager.GetLoadingAsyncOperation(scene));
                    });
                });
            }
            else
                SimpleSceneManager.LoadAdditively(scene.ToString(), () => onLoadedCallback?.Invoke());
        }

        public void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            if (loadingScreen != null)
            {
                SimpleSceneManager.LoadAdditively(loadingScreen.Scene.ToString(), () =>
                {
                    loadingScreen.Show(() =>
                    {
                        // A reload unloads the current copy first and loads a new one only after
                        // the unload has finished.
                        SimpleSceneManager.Unload(scene.ToString(), () =>
                        {
                            SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                            {
                                onLoadedCallback?.Invoke();
                                loadingScreen.Hide(()=> SimpleSceneManager.Unload(loadingScreen.Scene.ToString())); 
                            });
                            loadingScreen.AddProgress(SimpleSceneManager.GetLoadingAsyncOperation(scene));
                        });
                    });
                });
            }
            else
                SimpleSceneManager.Unload(scene.ToString(), () =>
                {
                    SimpleSceneManager.LoadAdditively(scene.ToString(), () => onLoadedCallback?.Invoke());
                });
        }

        public void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null,
            Action onLoadedCallback = null)
        {
            SimpleSceneManager.Unload(scene.ToString(), () => onLoadedCallback?.Invoke());
        }

        public float GetProgress(ScenesName scene)
        {
            return SimpleSceneManager.GetLoadingProgress(scene);
        }
    }
}
