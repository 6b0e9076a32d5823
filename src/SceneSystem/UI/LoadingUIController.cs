using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SceneSystem.UI
{
    /// <summary>
    /// Loading screen with a progress slider; shows and hides with ScreenBase's fade.
    /// </summary>
    public class LoadingUIController : ScreenBase
    {
        [SerializeField] private Slider _progressSlider;

        public void ShowUI(Action callback)
        {
            Show(true, callback);
        }

        public void HideUI(Action callback)
        {
            Hide(true, callback);
        }

        /// <summary>
        /// Follows the operation until it is done, then fills the slider.
        /// </summary>
        public void AddProgress(AsyncOperation progress)
        {
            StartCoroutine(FollowProgress(progress));
        }

        private IEnumerator FollowProgress(AsyncOperation progress)
        {
            while (!progress.isDone)
            {
                _progressSlider.value = progress.progress;
                yield return null;
            }
            _progressSlider.value = 1f;
        }

        /// <summary>
        /// Sets the slider once a frame from the scene's progress until it reaches 1.
        /// </summary>
        public IEnumerator ChangeProgress(ScenesName scene)
        {
            float progress = 0f;
            while (progress < 1f)
            {
                progress = SceneController.GetProgress(scene);
                _progressSlider.value = progress;
                yield return null;
            }
        }
    }
}
