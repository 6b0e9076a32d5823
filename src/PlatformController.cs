using System.Collections;
using UnityEngine;

/// <summary>
/// A platform spinning about Y. An up-down platform also moves down and back while
/// canMoveVertical is set, until it is passed.
/// </summary>
public class PlatformController : MonoBehaviour
{
    /// <summary>
    /// Degrees a second; the sign sets the spin direction.
    /// </summary>
    public float speed;
    public bool isExtra;
    public bool isLastPlatform;
    public bool isVertical;
    public float verticalSpeed;
    public bool canMoveVertical;
    public bool preserveMoveVerticalWhenPlatformPassed;
    public PlatformController linkToUpDown;
    public PlatformController linkToFinishUpDown;
    public Mesh[] meshes;

    [SerializeField] private Mesh lastPlatformMesh;
    /// <summary>
    /// One material per level colour, indexed by BalanceController.levelColor.
    /// </summary>
    [SerializeField] private Material[] materialSets;
    [SerializeField] private float verticalDistance = 2f;

    private Vector3 startPosition;
    private bool movingDown = true;

    private void Start()
    {
        startPosition = transform.position;
    }

    private void Update()
    {
        transform.localRotation *= Quaternion.Euler(0f, speed * Time.deltaTime, 0f);

        if (isVertical && canMoveVertical && !preserveMoveVerticalWhenPlatformPassed)
        {
            // Down by verticalDistance, back up to the start, and again.
            Vector3 target = movingDown ? startPosition + Vector3.down * verticalDistance : startPosition;
            transform.position = Vector3.MoveTowards(transform.position, target, verticalSpeed * Time.deltaTime);
            if (transform.position == target)
                movingDown = !movingDown;
        }
    }

    public void ResetPlatformPosition()
    {
        transform.position = startPosition;
        movingDown = true;
    }

    public void SetMaterialSet()
    {
        GetComponent<Renderer>().material = materialSets[BalanceController.Instance.levelColor];
    }

    public void SetMesh(int index)
    {
        GetComponent<MeshFilter>().mesh = meshes[index];
    }

    public void SetLastplatformMesh()
    {
        GetComponent<MeshFilter>().mesh = lastPlatformMesh;
    }

    /// <summary>
    /// Lets a dropped platform fall for a moment before hiding it.
    /// </summary>
    public void RemovePlatform()
    {
        StartCoroutine(HideDelay());
    }

    private IEnumerator HideDelay()
    {
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }
}
