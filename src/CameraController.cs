/*
 * Moves the main camera after the target each frame, easing toward target position plus
 * playPositionOffset during play, game over and the win state. The target is the first platform
 * from MapController, taken in Start, and LateUpdate reads GameController's state to choose the
 * follow mode. A static shakeDuration, set from outside, adds a random jitter while it counts
 * down, and DynamicCameraScale changes the offset height and pitch the follow uses.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private static CameraController instance;
    [HideInInspector]
    public Transform target;
    
    [SerializeField]
    private Vector3 menuPositionOffset;
    private Vector3 velocity = Vector3.zero;
    [SerializeField]
    [Range(0.1f, 1f)]
    [Space(10)]
    private float smoothTime = 0.3f;
    [SerializeField]
    private float menuRotationX,
                 menuRotationSpeed;
    public Vector3 playPositionOffset;

    [SerializeField]
    private float playRotationX,
                  playRotationSpeed,
                  damping;
    private MapController mapController;
    public static float shakeDuration;
    public float shakeForce = 2f;
    Vector3 increaseCamView;

    public static CameraController Instance
    {
        get
        {
            if (instance == null)
            {
                CameraController obj = FindObjectOfType<CameraController>();
                if (obj == null)
                {
                    instance = new GameObject(typeof(CameraController).ToString(), typeof(CameraController)).GetComponent<CameraController>();
                }
                else
                {
                    instance = obj;
                }
            }
            return instance;
        }

        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<CameraController>() != null)
            {
                instance = value;
            }
            else
            {
                DestroyImmediate(value);
            }
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Init();
    }

    private void LateUpdate()
    {
        if (GameController.Instance.isWin)
        {
            Vector3 currCamPos = Camera.main.transform.position;
            Vector3 sceneCamPos = target.position + playPositionOffset;
            // On a win the position eases at a rate scaled by frame time, and rotation is left as
            // it is.
            Camera.main.transform.position = Vector3.Lerp(currCamPos, sceneCamPos, 0.8f * Time.deltaTime);
        }
        else
        if (GameController.Instance.GameState == GameController.GameStatement.Play || GameController.Instance.GameState == GameController.GameStatement.GameOver)
        {
            Vector3 currCamPos = Camera.main.transform.position;
            Vector3 sceneCamPos = target.position + playPositionOffset;
            // Each frame while time remains, the goal point is pushed by a random vector inside a
            // sphere of radius shakeForce; the countdown is shared by every reader of the static
            // field.
            if (shakeDuration > 0)
            {
                shakeDuration -= Time.deltaTime;
                Vector3 insideSphere = Random.insideUnitSphere;
                sceneCamPos += insideSphere * shakeForce;
            }
            // The fixed 0.058 closes that fraction of the gap per frame, not per second.
            Camera.main.transform.position = Vector3.Lerp(currCamPos, sceneCamPos, 0.058f);

            // Only the pitch is replaced; the current yaw and roll are kept.
            Quaternion rotation = Quaternion.Euler(playRotationX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, rotation, Time.deltaTime * damping * playRotationSpeed);
        }
    }

    private void Init()
    {
        mapController = MapController.Instance;
        // Needs MapController to have at least one platform listed by the time Start runs.
        target = mapController.platformsList[0];
    }

    public void DynamicCameraScale(float y, int rotX, float speed)
    {
        // Vector3 is a struct, so the offset is copied, its y changed and the copy stored back; x
        // and z stay as they were.
        increaseCamView = playPositionOffset;
        increaseCamView.y = y;
        playPositionOffset = increaseCamView;
        playRotationX = rotX;
        playRotationSpeed = speed;
    }

}
