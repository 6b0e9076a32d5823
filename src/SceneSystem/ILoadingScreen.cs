using System;
using UnityEngine;

namespace SceneSystem
{
    public interface ILoadingScreen
    {
        ScenesName Scene { get; }

        void Show(Action callback = null);

        void Hide(Action callback = null);

        void AddProgress(AsyncOperation progress);
    }
}
