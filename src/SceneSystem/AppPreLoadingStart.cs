/*
 * Boots the app. Awake installs the scene loader and the ad service and finds the loading UI.
 * Start waits _startDelay seconds, then loads LoadingScene without a loading screen and runs the
 * UI's progress coroutine. When the load finishes, the UI hides and the AppPreLoading scene is
 * unloaded.
 */
using System.Collections;
using SceneSystem.UI;
using UnityEngine;
using GlobalAdsService;

namespace SceneSystem
{
    public class AppPreLoadingStart : MonoBehaviour
    {
        [SerializeField] private ScenesName LoadingScene;
        [SerializeField] private float _startDelay = 1;

        private LoadingUIController _loadingUi;

        private void Awake()
        {
            SceneController.Init(new ScenesLoader());

            _loadingUi = FindObjectOfType<LoadingUIController>();        

            GlobalAds.Init(new CrossVideoInCutAndAds());
        }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(_startDelay);

            SceneController.LoadScene(LoadingScene, null, () =>
            {
                _loadingUi.Hide(true, () => SceneController.UnLoadScene(ScenesName.AppPreLoading));
            });

            StartCoroutine(_loadingUi.ChangeProgress(LoadingScene));
        }
    }
}
