/*
 * Flies an object to a point in front of the camera, holds it there briefly, then flies it to this
 * object's position and destroys it. Move starts one coroutine per object while this object is
 * active, and otherwise just hides the object. _lastMoved tracks objects still in flight, so
 * OnDisable can destroy them and stop every running flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GOtoUIAnimation : MonoBehaviour {
    public static GOtoUIAnimation Instance;
    Transform _uiPosition;
    public Camera _camera;

    float _delayInCentre = 0.5f, _toCentreSpeed = 10, _toCoinSpeed = 5, _scaleSpeed = 4;
    List<Transform> _lastMoved = new List<Transform>();
    [SerializeField] Vector3 _endScale, _centreScale;
    private void Awake() {
        Instance = this;
        _uiPosition = transform;
    }

    public void Move(Transform trans) {
        if (gameObject.activeSelf) {
            _lastMoved.Add(trans);
            StartCoroutine(MoveCorutine(trans));
        }
        else
            if (trans != null)
            trans.gameObject.SetActive(false);
    }

    IEnumerator MoveCorutine(Transform trans) {

        if (trans != null) {
            // The target is the horizontal middle of the screen at height/1.6 (62.5% up), one unit
            // in front of the camera. It is converted to camera-local space because the object is
            // reparented to the camera and moved by localPosition.
            Vector3 centrePosition = _camera.transform.InverseTransformPoint(_camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 1.6f, 1)));
            trans.SetParent(_camera.transform);

            Vector3 startScale = trans.localScale;
            if (trans != null) {
                // Each Lerp covers a fraction of the remaining distance, so it only nears the
                // target, and the 0.01 threshold ends the phase; deactivation also ends it.
                while (Vector3.Distance(trans.localPosition, centrePosition) > 0.01f && gameObject.activeSelf) {
                    trans.localPosition = Vector3.Lerp(trans.localPosition, centrePosition, _toCentreSpeed * Time.deltaTime);
                    trans.localScale = Vector3.Lerp(trans.localScale, _centreScale, _scaleSpeed * 2 * Time.deltaTime);
                    trans.rotation = Quaternion.Lerp(trans.rotation, _uiPosition.rotation, 8 * Time.deltaTime);

                    yield return null;
                }
                yield return new WaitForSeconds(_delayInCentre);

                // The second phase works in world space and stops within 0.3 units.
                while (Vector3.Distance(trans.position, _uiPosition.position) > 0.3f && gameObject.activeSelf) {
                    trans.position = Vector3.Lerp(trans.position, _uiPosition.position, _toCoinSpeed * Time.deltaTime);
                    trans.localScale = Vector3.Lerp(trans.localScale, _endScale, _scaleSpeed * Time.deltaTime);
                    yield return null;
                }


                _lastMoved.Remove(trans);
                Destroy(trans.gameObject);
            }
        }
    }

    private void OnDisable() {
        if(_lastMoved != null) { 
            foreach (var trans in _lastMoved) {
                if (trans != null)
                    Destroy(trans.gameObject);
            }

            StopAllCoroutines();
        }
    }
}
