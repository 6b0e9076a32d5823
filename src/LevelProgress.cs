/*
 * Measures level progress as how much closer the character is to the last platform than at the
 * start. setLastPlatform must run first, because it stores the character and the starting
 * distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour {
    [SerializeField] GameController _gc;
    Transform _cc;
    Vector3 lastPlatform;
    float distanse, maxDistance;

    public float UpdateLevepProgress() {

        distanse = Vector3.Distance(_cc.position, lastPlatform);
        distanse /= maxDistance;
        // With a starting distance of 20 and a current distance of 5: 5/20 = 0.25, then (0.25 - 1)
        // * -1 = 0.75. Being farther away than at the start gives a negative value.
        distanse = (distanse - 1) * -1;
        return distanse;
    }

    public void setLastPlatform(Vector3 _lastPlatform) {
        // The target height is fixed at 1, and x and z come from the platform.
        lastPlatform = new Vector3(_lastPlatform.x, 1, _lastPlatform.z);
        _cc = _gc.characterController.gameObject.transform;
        maxDistance = Vector3.Distance(_cc.position, lastPlatform);
    }

    public float GetProgress()
    {
        return distanse;
    }

    public float SetWinProgress() {
        return 1;
    }
}
