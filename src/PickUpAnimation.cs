/*
 * Flies a picked-up object to a point in front of the camera, holds it there, then flies it to a
 * target transform and destroys it. Each Move call stores the target and object and starts its own
 * coroutine, so several flights can run at once. The object is parented to the camera, so the
 * centre point, kept in camera-local space, moves with the camera. OnDisable destroys the last
 * moved object and stops every flight.
 */
using System.Collections;
using UnityEngine;

public class PickUpAnimation : MonoBehaviour
{
    [SerializeField] private float _delayInCentre = .5f;

    [SerializeField] private float _moveToCentreSpeed = 10f;
    [SerializeField] private float _moveToUISpeed = 5f;
    [SerializeField] private float _scaleToCentreSpeed = 4f;
    [SerializeField] private float _scaleToUISpeed = 5f;
        
    private Transform   _ui;
    private Transform   _lastMoved;
    private Camera      _camera;
    [SerializeField] private Vector3 _endScale;
    [SerializeField] private Vector3 _centreScale;

    void Awake()
    {
        _camera = Camera.main;
        // Until Move sets a target, _ui points at this component's own transform.
        _ui = transform;
    }

    public void Move(Transform trans, Transform target)
    {
        _ui = target;
        _lastMoved = trans;

        StartCoroutine(MoveCorutine(trans));
    }

    IEnumerator MoveCorutine(Transform trans)
    {
        // Each item keeps the target it was sent to, though a later Move changes _ui.
        Transform ui = _ui;
        // The screen point is at half the width and 1/1.6 of the height, one unit deep, so on a
        // 1080x1920 screen it is (540, 1200, 1).
        Vector3 centrePosition = _camera.transform.InverseTransformPoint(_camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 1.6f, 1)));

        trans.SetParent(_camera.transform);

        if (trans != null)
        {
            // Lerp by speed times delta time only approaches its goal, so the loop ends once the
            // object is within 0.01 units.
            while (Vector3.Distance(trans.localPosition, centrePosition) > 0.01f)
            {
                trans.localPosition = Vector3.Lerp(trans.localPosition, centrePosition, _moveToCentreSpeed * Time.deltaTime);
                trans.localScale = Vector3.Lerp(trans.localScale, _centreScale, _scaleToCentreSpeed * 2f * Time.deltaTime);
                trans.rotation = Quaternion.Lerp(trans.rotation, ui.rotation, 8 * Time.deltaTime);
                yield return null;
            }

            yield return new WaitForSeconds(_delayInCentre);

            // This phase uses world space because ui can be anywhere; it stops within 0.3 units.
            while (Vector3.Distance(trans.position, ui.position) > .3f)
            {
                trans.position =  Vector3.Lerp(trans.position, ui.position, _moveToUISpeed * Time.deltaTime);
                trans.localScale =  Vector3.Lerp(trans.localScale, _endScale, _scaleToUISpeed * Time.deltaTime);
                yield return null;
            }

            Destroy(trans.gameObject);
        }
    }

    private void OnDisable()
    {
        if (_lastMoved != null)
        {
            Destroy(_lastMoved.gameObject);
            StopAllCoroutines();
        }
    }
}
