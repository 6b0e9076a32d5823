/*
 * Boots the app: Awake gives SceneController a ScenesLoader, then after half a second Start loads
 * the configured loading scene and unloads AppPreLoading once that load completes.
 */
using System.Collections;
using SceneSystem;
using SceneSystem.UI;
using UnityEngine;

public class AppStart : MonoBehaviour
{
    public ScenesName LoadingScene;
    public LoadingUIController _loadingUi;

    void Awake()
    {
        SceneController.Init(new ScenesLoader());
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        SceneController.LoadScene(LoadingScene, null, () =>
        {
            SceneController.UnLoadScene(ScenesName.AppPreLoading);
        });
    }
}
