using System;

namespace SceneSystem
{
    public interface IScenesLoader
    {
        void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);

        void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);

        void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);

        float GetProgress(ScenesName scene);
    }
}
