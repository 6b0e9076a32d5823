/*
 * Drives the player character as a scene singleton. Trigger callbacks collect crystals and keys,
 * handle spikes and tutorial hints, and report the move-back zone to GameController. Jump takes
 * the first platform collider inside a sphere and checks whether the move is allowed; if so, it
 * reparents the character onto that platform and updates the camera, the colliders and the jump
 * rating. Landing state is shared through cachedPlatform, _currPlatformController, the
 * extra-platform fields and connectedPltformInt. DieCharacter saves the local transform and turns
 * the character into a falling rigidbody, and ResetHeroToPlatform puts that saved transform back,
 * so it belongs after a DieCharacter call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    private static CharacterController instance;

    public static CharacterController Instance
    {
        get
        {
            // On first access this looks for an existing component in the scene; only if none
            // exists does it create a new GameObject named after the type, with the component
            // added.
            if (instance == null)
            {
                CharacterController temp = FindObjectOfType<CharacterController>();
                if (temp == null)
                {
                    instance = new GameObject((typeof(CharacterController)).ToString(), typeof(CharacterController)).GetComponent<CharacterController>();
                }
                else
                {
                    instance = temp;
                }
            }
            return instance;
        }
        // Keeps the first registered instance; any other value passed in is destroyed at once.
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<CharacterController>() != null)
            {
                instance = value;
            }
            else
            {
                // value is the component itself, so DestroyImmediate removes only this component
                // and leaves its GameObject in the scene.
                DestroyImmediate(value);
            }
        }
    }

    public GameObject insaneEffects;
    /// <summary>
    /// While the trail is active, touching a spike knocks the spike away instead of ending the
    /// game.
    /// </summary>
    public GameObject trail;
    public GameObject[] skins;
    /// <summary>
    /// The platform the character stands on: the first platform in Start, then replaced on each
    /// accepted jump.
    /// </summary>
    public PlatformController _currPlatformController;

    /// <summary>
    /// Limits which colliders the OverlapSphere in Jump can return as jump targets.
    /// </summary>
    [SerializeField] private LayerMask layerMask;

    /// <summary>
    /// Set when the character lands on an extra platform; on the next forward jump that platform's
    /// rigidbody is released to fall, and a move-back jump clears both fields without dropping it.
    /// </summary>
    public bool currPlatformIsExtra = false;

    public Rigidbody _prevPlatformRB = null;

    private GameController gameController;
    private MapController mapController;
    private Rigidbody _rb;

    /// <summary>
    /// The platform landed on last. Its CapsuleCollider stays disabled while the character stands
    /// on it. It also supplies the height check for vertical jumps and the game-over reset
    /// position.
    /// </summary>
    private Transform cachedPlatform;
    /// <summary>
    /// These four values are captured by DieCharacter and written back by ResetHeroToPlatform;
    /// position, scale and rotation are local to resetParent.
    /// </summary>
    private Vector3 resetPosition;
    private Vector3 resetSkale;
    private Transform resetParent;
    private Quaternion rot;
    /// <summary>
    /// Latched true once the tutorial hints run out, after which the hand animation is never shown
    /// again.
    /// </summary>
    private bool stopHandAnimation = false;
    /// <summary>
    /// True after landing on a StartUpDownPlatform; a later move-back jump then stops and resets
    /// the linked up-down platform.
    /// </summary>
    private bool isVerticalShouldOff = false;

    /// <summary>
    /// Entry i holds the platform index recorded the first time connected platform i was a jump
    /// target.
    /// </summary>
    public List<int> connectedPltformInt = new List<int>();
    public string conectedPlatform = "";

    private void Awake()
    {
        // Goes through the private setter, so a second copy of this component destroys itself
        // here.
        Instance = this;
        _rb = gameObject.GetComponent<Rigidbody>();
    }
    private void Start()
    {
        // Read in Start, after every scene object's Awake, so the other controllers have
        // registered their instances; platformsList needs at least one entry.
        gameController = GameController.Instance;
        mapController = MapController.Instance;
        _currPlatformController = mapController.platformsList[0].GetComponent<PlatformController>();
    }

    /// <summary>
    /// Pickups and hazards count only while GameState is Play.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Crystal" && gameController.GameState == GameController.GameStatement.Play)
        {
            GameController.Instance.crystalAmount++;
            UIController.Instance.SetupCrystalDisplay();
            SoundController.Instance.audioCrystal.Play();

            // Outside the tutorial the crystal is handed to GOtoUIAnimation to move; in the
            // tutorial it is destroyed at once.
            if(!gameController.isTutorial)
                GOtoUIAnimation.Instance.Move(other.transform);
            else
                Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Spike" && gameController.GameState == GameController.GameStatement.Play)
        {
            if (trail.activeSelf)
            {
                DestroySpike(other.gameObject);
            }
            else
            {
                GameController.Instance.InvokeGameOver(other.gameObject);
            }
        }
        else if (other.gameObject.tag == "Key" && gameController.GameState == GameController.GameStatement.Play)
        {
            DataManager.Instance.SetKeyAmount(DataManager.Instance.GetKeyAmount() + 1);
            // The particle system is detached before the key is deactivated, because deactivating
            // a parent also deactivates its children and would stop the effect.
            other.gameObject.GetComponent<KeyBehavior>()._ps.gameObject.transform.SetParent(null);
            other.gameObject.GetComponent<KeyBehavior>()._ps.Play();
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.tag == "TutorialTapHint" && gameController.GameState == GameController.GameStatement.Play)
        {
            // The hand is positioned only while LetShowHandAnimation allows it, but the tap hints
            // are hidden on every touch.
            if (LetShowHandAnimation())
                UIController.Instance.SetTutorialPosition(other.gameObject.transform.position);
            TutorialController.Instance.SetTapHintsActive(false);
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "prevPosition")
        {
            // OnTriggerStay repeats every physics step while the character overlaps the zone, so
            // CheckMoveBack is called many times per visit.
            gameController.CheckMoveBack();
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "prevPosition")
        {
            // Leaving the zone is the point where the move-back count and the combo are evaluated.
            gameController.CountToMoveBack();
            gameController.CheckCombo();
        }
    }
    /// <summary>
    /// Returns true only when a jump is carried out. Nothing is changed when no collider is in
    /// range or when the move is refused.
    /// </summary>
    public bool Jump()
    {
        bool _allowToJump = false;

        float dist = 0f;

        // The sphere is centred on the character with radius jumpsRange, and only the first
        // collider returned is used as the target.
        Collider[] jumpColliders = Physics.OverlapSphere(transform.position, BalanceController.Instance.jumpsRange, layerMask);

        Vector3 point = new Vector3(0, 0, 0);

        if (jumpColliders.Length != 0)
        {
            // The point on the target's collider closest to the character becomes the landing
            // point.
            point = jumpColliders[0].ClosestPoint(transform.position);

            // Records the next platform index the first time the target is connected platform i,
            // as entry i; CheckConnectedPlatform compares against these entries.
            for (int i = 0; i < BalanceController.Instance.branchIndexes.Length; i++)
            {
                if (BalanceController.Instance.branchIndexes[0] >= 1)
                    if (jumpColliders[0].gameObject.name == MapController.Instance.connecntedPlatforms[i].gameObject.name && connectedPltformInt.Count == i)
                    {
                        connectedPltformInt.Add(gameController.currentPlatformIndex + 1);

                    }
            }
            // In move-back mode every target is accepted; otherwise CheckMoveBackByTap decides.
            _allowToJump = gameController.moveBack || CheckMoveBackByTap(jumpColliders[0].gameObject.transform);
            // Vector2.Distance drops z, so only the x/y gap counts. For example, a character at
            // (0,1,0) and a point at (0.3,1,5) give dist 0.3, which rates the jump.
            dist = Vector2.Distance(transform.position, point);
        }
        if (_allowToJump)
        {
            // On a vertical platform the jump is refused, before anything is changed, when the
            // height gap to the previous platform exceeds 0.5. This needs cachedPlatform from an
            // earlier jump.
            if (jumpColliders[0].GetComponent<PlatformController>().isVertical)
            {
                if (Mathf.Abs(jumpColliders[0].transform.position.y - cachedPlatform.transform.position.y) > 0.5f)
                {
                    return false;
                }
            }
            // A move-back jump never drops an extra platform; it only clears the tracking and
            // stops a flagged up-down platform.
            if (gameController.moveBack)
            {
                currPlatformIsExtra = false;
                _prevPlatformRB = null;

                if (isVerticalShouldOff)
                {
                    _currPlatformController.gameObject.GetComponent<PlatformController>().linkToUpDown.canMoveVertical = false;
                    _currPlatformController.gameObject.GetComponent<PlatformController>().linkToUpDown.ResetPlatformPosition();
                    isVerticalShouldOff = false;
                }
            }
            else
            {
                CheckForExtraPlatform(jumpColliders[0].gameObject);
            }
            SetCameraPosDependsPlatformScale(jumpColliders[0].gameObject);

            _currPlatformController = jumpColliders[0].GetComponent<PlatformController>();

            // A start tag switches on the linked up-down platform, and a finish tag stops and
            // resets its linked platform.
            if (_currPlatformController.gameObject.tag == "StartUpDownPlatform")
            {
                _currPlatformController.gameObject.GetComponent<PlatformController>().linkToUpDown.canMoveVertical = true;
                isVerticalShouldOff = true;
            }
            if (_currPlatformController.gameObject.tag == "FinishUpDownPlatform")
            {
                _currPlatformController.gameObject.GetComponent<PlatformController>().linkToFinishUpDown.canMoveVertical = false;
                _currPlatformController.gameObject.GetComponent<PlatformController>().linkToFinishUpDown.preserveMoveVerticalWhenPlatformPassed = true;
                _currPlatformController.gameObject.GetComponent<PlatformController>().linkToFinishUpDown.ResetPlatformPosition();
                isVerticalShouldOff = false;
            }

            // On a vertical platform the character is placed 20 units above the platform's y;
            // otherwise it sits at height 1.
            if (_currPlatformController.isVertical)
            {
                isVerticalShouldOff = false;
                transform.position = new Vector3(point.x, jumpColliders[0].transform.position.y + 20, point.z);
            }
            else
            {
                transform.position = new Vector3(point.x, 1, point.z);
            }

            // Parenting makes the character ride along with a moving platform.
            transform.SetParent(jumpColliders[0].GetComponent<Transform>());

            // OverlapSphere ignores disabled colliders, so the platform the character stands on
            // cannot be picked by the next jump. The platform left behind becomes a target again.
            jumpColliders[0].GetComponent<CapsuleCollider>().enabled = false;

            if (cachedPlatform)
                cachedPlatform.GetComponent<CapsuleCollider>().enabled = true;
            cachedPlatform = jumpColliders[0].GetComponent<Transform>();

            CameraController.Instance.target = jumpColliders[0].GetComponent<Transform>();

            gameController.CheckWinGame(_currPlatformController);
            gameController.updatedGreetingsPosition = jumpColliders[0].gameObject.transform.position;

            // Ratings are given only for forward jumps. "Insane" during a combo turns on the
            // effects and the trail, and any other forward rating turns them off.
            if (!GameController.Instance.moveBack)
            {
                string jumpText = BalanceController.Instance.GetPerfectJumpText(dist);
                UIController.Instance.ShowPerfectJumpText(transform.position, jumpText);

                if (jumpText == "Good")
                    CameraController.shakeDuration = 0.5f;

                if (jumpText == "Insane" && GameController.Instance.IsCombo)
                {
                    insaneEffects.SetActive(true);
                    trail.SetActive(true);
                }
                else
                {
                    insaneEffects.SetActive(false);
                    trail.SetActive(false);
                }
            }

            Vector3 platformPos = new Vector3(_currPlatformController.transform.position.x, 1, _currPlatformController.transform.position.z);
            // The skin is placed at most 0.1 units from the landing point, toward the platform
            // centre at height 1. For example, (2,1,0) toward (2,1,1) gives (2,1,0.1).
            Vector3 movePos = Vector3.MoveTowards(transform.position, platformPos, 0.1f);

            gameController.ResetCharacterSkinPosition(movePos);

            return true;
        }
        return false;
    }
    void OnDrawGizmos()
    {
        // Draws the jump range in the Scene view.
        Gizmos.DrawWireSphere(transform.position, BalanceController.Instance.jumpsRange);
    }
    public void DieCharacter()
    {
        // Nothing happens during a second chance.
        if (!gameController.inSecondChance)
        {
            if (PlayerPrefs.GetInt("DeathCounter", 0) == 0)
            {
                PlayerPrefs.SetInt("DeathCounter", 1);
            }
            if (_currPlatformController.isVertical)
            {
                _currPlatformController.gameObject.GetComponent<PlatformController>().canMoveVertical = false;
                _currPlatformController.gameObject.GetComponent<PlatformController>().preserveMoveVerticalWhenPlatformPassed = true;
                _currPlatformController.gameObject.GetComponent<PlatformController>().ResetPlatformPosition();
            }

            resetPosition = gameObject.transform.localPosition;
            resetSkale = gameObject.transform.localScale;
            rot = gameObject.transform.localRotation;
            resetParent = transform.parent;
            // The transform is saved before unparenting, so the restored local values match
            // resetParent.
            transform.parent = null;

            int indexPlatform = gameController.currentPlatformIndex;

            // This is the unit vector from the character to a point 2 units up over the platform
            // centre. For example, a character at (0,1,0) and a platform at (0,0,3) give (0,1,3),
            // normalized to about (0,0.32,0.95); the force then pushes opposite to it, plus 300
            // upward.
            Vector3 charDirection = _currPlatformController.gameObject.transform.position;
            charDirection = new Vector3(charDirection.x, 2, charDirection.z);
            charDirection = charDirection - transform.position;
            charDirection = charDirection.normalized;

            // The previous platform is made solid only when one exists and the current one isn't
            // the last.
            if (indexPlatform > 0 && gameController.GetLevelLength() - 1 > indexPlatform)
            {
                mapController.platformsList[indexPlatform - 1].GetComponent<CapsuleCollider>().enabled = true;
                mapController.platformsList[indexPlatform - 1].GetComponent<CapsuleCollider>().isTrigger = false;
            }

            _currPlatformController.gameObject.GetComponent<CapsuleCollider>().enabled = true;
            _currPlatformController.gameObject.GetComponent<CapsuleCollider>().isTrigger = false;

            // This check keeps indexPlatform + 2 below GetLevelLength() before the next two
            // platforms are touched.
            if ((gameController.GetLevelLength() - 2) > indexPlatform)
            {
                mapController.platformsList[indexPlatform + 1].GetComponent<CapsuleCollider>().enabled = true;
                mapController.platformsList[indexPlatform + 1].GetComponent<CapsuleCollider>().isTrigger = false;
                mapController.platformsList[indexPlatform + 2].GetComponent<CapsuleCollider>().enabled = true;
                mapController.platformsList[indexPlatform + 2].GetComponent<CapsuleCollider>().isTrigger = false;
            }

            // Turning off the trigger, together with the solid platform colliders, lets the
            // falling body collide physically.
            gameObject.GetComponent<SphereCollider>().isTrigger = false;

            _rb.isKinematic = false;
            _rb.useGravity = true;
            _rb.AddForce(100 * -charDirection);
            _rb.AddForce(300 * Vector3.up);
        }
    }

    public void ResetHeroToPlatform()
    {
        _rb.useGravity = false;
        _rb.isKinematic = true;
        // Re-parenting keeps world position, and the saved local values then overwrite it.
        transform.SetParent(resetParent, true);

        gameObject.transform.localPosition = resetPosition;
        gameObject.transform.localScale = resetSkale;
        Debug.Log(gameObject.transform.localScale);
        gameObject.transform.localRotation = rot;
        gameObject.GetComponent<SphereCollider>().isTrigger = true;

        // As after a jump, the platform the character stands on keeps its collider off so Jump
        // cannot select it.
        _currPlatformController.gameObject.GetComponent<CapsuleCollider>().enabled = false;
        _currPlatformController.gameObject.GetComponent<CapsuleCollider>().isTrigger = false;
        Debug.Log(transform.parent.name);
    }

    public void SetSkin(int index)
    {
        // index must lie within skins.
        skins[index].SetActive(true);
    }
    public void HideSkin(int index)
    {
        skins[index].SetActive(false);
    }
    bool CheckMoveBackByTap(Transform nextPlatform)
    {
        Vector3 nextPlatformPos = nextPlatform.position;
        Vector3 currentPlatformPos = transform.position;

        // Moving to a larger z counts as forward. For example, a character at z 4 and a platform
        // at z 6 give 2 > 0, which is allowed.
        if (nextPlatformPos.z - currentPlatformPos.z > 0 || CheckConnectedPlatform(nextPlatform))
        {
            return true;
        }
        return false;
    }
    bool CheckConnectedPlatform(Transform nextPlatform)
    {
        // Platforms are matched by GameObject name against connecntedPlatforms[i]. A recorded
        // entry allows the jump only while it exceeds the current index: entry 7 at index 5 is
        // allowed, and at index 7 it is refused. A platform with no entry yet is allowed.
        if (BalanceController.Instance.branchIndexes[0] >= 1)
        {
            for (int i = 0; i < BalanceController.Instance.branchIndexes.Length; i++)
            {
                if (nextPlatform.gameObject.name == MapController.Instance.connecntedPlatforms[i].gameObject.name)
                {
                    if (connectedPltformInt.Count > i)
                    {
                        if (connectedPltformInt[i] <= gameController.currentPlatformIndex)
                        {
                            return false;
                        }
                        else
                        {
                            Debug.Log(connectedPltformInt[i] + " connectedPltformInt[i]" + gameController.currentPlatformIndex);
                            return true;
                        }
                    }
                    else
                    {
                        Debug.Log((gameController.currentPlatformIndex + 1) + " gameController.currentPlatformIndex + 1");
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }
    public void ResetPositionOnGameOver()
    {
        // Runs only after a loss in the GameOver state.
        if (GameController.Instance.isWin == false && GameController.Instance.GameState == GameController.GameStatement.GameOver)
        {
            _rb.useGravity = false;
            _rb.constraints = RigidbodyConstraints.FreezeAll;
            transform.eulerAngles = new Vector3(0, 90, 0);

            // The fallback is used when no jump has happened yet.
            Vector3 newPos = new Vector3(1, 1, 0);

            if (cachedPlatform)
                newPos = new Vector3(cachedPlatform.transform.position.x, 1.1f, cachedPlatform.transform.position.z);

            transform.position = newPos;
            // The active skin index comes from PlayerPrefs and defaults to 0.
            skins[PlayerPrefs.GetInt("CurrentSkinIndex", 0)].transform.localPosition = new Vector3(0f, 1f, 0f);
            Debug.Log("skin index = " + PlayerPrefs.GetInt("CurrentSkinIndex", 0));
        }
    }
    void CheckForExtraPlatform(GameObject platform)
    {
        // The previous extra platform is released before the new one is checked, so going from one
        // extra platform to another drops the first and tracks the second.
        if (currPlatformIsExtra)
        {
            _prevPlatformRB.isKinematic = false;
            _prevPlatformRB.mass = 30;
            _prevPlatformRB.useGravity = true;
            CameraController.Instance.gameObject.GetComponent<Animation>().Play();
            _prevPlatformRB.gameObject.GetComponent<PlatformController>().RemovePlatform();
            currPlatformIsExtra = false;
        }
        if (platform.GetComponent<PlatformController>().isExtra)
        {
            currPlatformIsExtra = true;
            _prevPlatformRB = platform.GetComponent<Rigidbody>();
        }
    }

    void SetCameraPosDependsPlatformScale(GameObject platform)
    {
        // Platforms wider than 2.6 on x get the larger camera settings.
        if (platform.transform.localScale.x > 2.6f)
        {
            CameraController.Instance.DynamicCameraScale(27.5f, 57, 2f);
        }
        else
        {
            CameraController.Instance.DynamicCameraScale(26f, 50, 2f);
        }
    }

    private void DestroySpike(GameObject sp)
    {
        // Uses the same push direction as DieCharacter with smaller forces, and the spike is
        // deactivated after a delay rather than destroyed.
        sp.transform.parent = null;

        Vector3 charDirection = _currPlatformController.transform.position;
        charDirection = new Vector3(charDirection.x, 2, charDirection.z);
        charDirection = charDirection - transform.position;
        charDirection = charDirection.normalized;

        sp.GetComponent<SphereCollider>().isTrigger = false;
        sp.GetComponent<Rigidbody>().useGravity = true;
        sp.GetComponent<Rigidbody>().AddForce(80 * -charDirection);
        sp.GetComponent<Rigidbody>().AddForce(230 * Vector3.up);

        StartCoroutine(DestroyDelay(sp));
    }

    private IEnumerator DestroyDelay(GameObject sp)
    {
        // The wait uses scaled game time.
        yield return new WaitForSeconds(4f);
        sp.SetActive(false);
    }

    private bool LetShowHandAnimation()
    {
        if (!stopHandAnimation)
        {

            // The latch is set once the current platform index reaches the number of tutorial
            // hints, so later calls skip the check.
            if (GameController.Instance.currentPlatformIndex >= TutorialController.Instance.tutorialHints.Count)
            {
                stopHandAnimation = true;
                return false;
            }
            else
                return true;
        }
        else
            return false;
    }
}
