/*
 * Drives a first-person party across a grid of 6-unit cells from keyboard keys, on-screen buttons,
 * touch swipes and the MakeMove command field. Every input path leads into coroutines that step,
 * turn, tilt the camera or play a short bump. These coroutines share the progress value t and the
 * IsMoving and isLookRotationInChange flags, and new input is accepted only while both flags are
 * false. A step first asks CanMove, which raycasts for blocking tags and can start level changes
 * or open panels, then checks the per-side enemy counters before lerping the position and calling
 * MoveCompleted. MoveCompleted applies the landing cell's effects, and Facing (0 to 3) is kept in
 * step with the transform's yaw to pick the world axis each step moves along.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Lean.Touch;
using UnityEngine.Analytics;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake keeps only the first instance and carries it across scene loads. It also looks up a child
/// named "Main Camera" and an object named "GameManager", so both must exist when the component
/// wakes.
/// </summary>
public class GridMovement : MonoBehaviour
{
    public int MakeMove;
    /// <summary>
    /// Set while a step, turn or bump coroutine runs; every input path refuses to start another
    /// movement while it is true.
    /// </summary>
    public bool IsMoving;

    public GameObject lightForProceduralDungeon;

    private Vector3 StartPosition;
    private Vector3 EndPosition;
    /// <summary>
    /// Progress from 0 to 1 of whichever look, step, turn or bump loop is running. All of those
    /// coroutines reset and advance this one field, which is why the input checks keep them from
    /// overlapping.
    /// </summary>
    private float t;

    /// <summary>
    /// Becomes true only when LookDown finishes and false when LookUp finishes; it chooses the
    /// direction of the toggle and guards the swipe entry points.
    /// </summary>
    private bool isLookingDown;
    /// <summary>
    /// Raised as soon as a tilt is requested and lowered when it ends; step and turn input also
    /// waits on it.
    /// </summary>
    private bool isLookRotationInChange;
    private float NormalWalkSpeed = 18f;
    private float cinematicWalkSpeed = 3f;
    /// <summary>
    /// Each frame a step adds deltaTime * 18 / 6 = 3 * deltaTime to t, so a 6-unit step takes about
    /// a third of a second.
    /// </summary>
    private float WalkSpeed = 18f;
    /// <summary>
    /// A turn adds 3.5 * deltaTime to t per frame, so a 90 degree turn takes roughly 0.29 seconds.
    /// </summary>
    private float TurnSpeed = 3.5f;
    /// <summary>
    /// One step's length in world units. CanMove's raycasts reach only 4 units, which is less than
    /// a full cell.
    /// </summary>
    private float GridSize = 6f;
    /// <summary>
    /// Distance the bump animation pushes toward an obstacle before returning.
    /// </summary>
    private float MoveToWallSize = 0.3f;
    /// <summary>
    /// Counts of enemies overlapping each side. A step toward a side with a non-zero count plays
    /// the bump instead of moving. Within this class, only ClearColliders writes these counters.
    /// </summary>
    public int enemiesInFrontCollider;
    public int enemiesInBackCollider;
    public int enemiesInLeftCollider;
    public int enemiesInRightCollider;
    /// <summary>
    /// A tilt adds 3 * deltaTime to t per frame, so it takes about a third of a second.
    /// </summary>
    private float lookSpeed = 3f;
    GameObject mainCamera;


    /// <summary>
    /// Facing runs from 0 to 3. Steps forward go along +z for 2, +x for 3, -z for 0 and -x for 1.
    /// TurnRight adds 1 with wraparound and TurnLeft subtracts 1, matching the 90 degree yaw
    /// change. Local teleports map yaw 0, 90, 180 and 270 to 2, 3, 0 and 1.
    /// </summary>
    [SerializeField]
    private int Facing = 2;

    private static GridMovement instance;
    protected GameManager gameManager;

    public GameObject enemy;

    /// <summary>
    /// World position of the camera at Awake; head bobbing raises the camera's world Y above this Y
    /// and returns it there.
    /// </summary>
    private Vector3 mainCameraDefaultPosition;
    /// <summary>
    /// Last sequence built by HeadBobbing; a step that is cut short by a level change kills it.
    /// </summary>
    private Sequence bobSequence;

    /// <summary>
    /// Setting t to 1 makes the running interpolation loop exit at its next check, and clearing
    /// IsMoving lets new input start at once. A step coroutine still calls MoveCompleted
    /// afterwards, from wherever the lerp left the position. The bump goes on to its return half,
    /// because that loop resets t.
    /// </summary>
    public void FinishMovingImmediately()
    {
        t = 1;
        IsMoving = false;
    }

    protected virtual void OnEnable()
    {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    /// <summary>
    /// Removing the handler here stops the static LeanTouch event from calling this component after
    /// it is disabled or destroyed.
    /// </summary>
    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }


    /// <summary>
    /// The dominant axis decides the action: vertical swipes tilt the view and horizontal swipes
    /// turn. For example, a delta of (-50, 20) has x below -|y| = -20, so it counts as a left
    /// swipe. A delta whose |x| equals |y| matches no branch and does nothing.
    /// </summary>
    public void OnFingerSwipe(LeanFinger finger)
    {
        if (LeanTouch.GuiInUse) return;
        if (finger.StartedOverGui) return;

        Vector2 swipeDirection = finger.SwipeDelta;

        if (swipeDirection.y < -Mathf.Abs(swipeDirection.x))
        {
            StartLookDown();
        }
        if (swipeDirection.y > Mathf.Abs(swipeDirection.x))
        {
            StartLookUp();
        }

        // A left swipe turns left only when the inverted-swipe setting is 1 and turns right
        // otherwise; the next branch mirrors this. Any skill being cast is interrupted before the
        // turn starts.
        if (swipeDirection.x < -Mathf.Abs(swipeDirection.y) && IsMoving == false && isLookRotationInChange == false)
        {
            InterruptSkills();

            if (GameManager.instance.isSwipeInverted == 1)
            {
                StartCoroutine(TurnLeft());
            }
            else
            {
                StartCoroutine(TurnRight());
            }

        }
        if (swipeDirection.x > Mathf.Abs(swipeDirection.y) && IsMoving == false && isLookRotationInChange == false)
        {
            InterruptSkills();

            if (GameManager.instance.isSwipeInverted == 1)
            {
                StartCoroutine(TurnRight());
            }
            else
            {
                StartCoroutine(TurnLeft());
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
    }

    public void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// CanMove calls this before requesting a level change, so counts gathered in the current level
    /// cannot block steps afterwards.
    /// </summary>
    public void ClearColliders()
    {
        enemiesInFrontCollider = 0;
        enemiesInBackCollider = 0;
        enemiesInLeftCollider = 0;
        enemiesInRightCollider = 0;
    }

    /// <summary>
    /// Only colliders tagged as spike or rolling traps, and only when their DeathTrap data is
    /// active, cause damage. The trap's own percentage is passed to GameManager; any other trigger
    /// is ignored here.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("spikeTrap") || other.CompareTag("rollingTrap"))
        {
            if (other.GetComponent<DeathTrap>().deathTrapData.isActive)
            {
                gameManager.DamageAllPlayerForPercentage(other.GetComponent<DeathTrap>().GetDamagePercentage());
            }
        }
    }

    /// <summary>
    /// Changes only the stored direction, not the transform's rotation, so callers must keep the
    /// two matched; MoveCompleted sets both for local teleports.
    /// </summary>
    public void SetFacing(int Facing)
    {
        this.Facing = Facing;
    }

    public int GetFacing()
    {
        return Facing;
    }

    void Start()
    {
        lightForProceduralDungeon.SetActive(false);
    }

    public void TurnOffProceduralLight()
    {
        lightForProceduralDungeon.SetActive(false);
    }

    /// <summary>
    /// A later duplicate destroys its own game object and returns before any lookups run.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(transform.gameObject);
        }

        // transform.Find with a plain name searches direct children only, so the camera must be an
        // immediate child with exactly this name.
        mainCamera = gameObject.transform.Find("Main Camera").gameObject;
        mainCameraDefaultPosition = mainCamera.transform.position;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    /// <summary>
    /// Keys are read with GetKey, so holding a key repeats its move each time the previous one
    /// ends. Each coroutine raises IsMoving before its first yield, either directly or through a
    /// bump it starts. As a result, the first key whose coroutine starts a step, turn or bump
    /// blocks the later checks in the same frame; W, for example, wins over S, A, D, Q and E.
    /// </summary>
    public void Update()
    {

        if (gameManager.isGameOver)
            return;

        if (Input.GetKey(KeyCode.W) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(GoForward());
        }
        if (Input.GetKey(KeyCode.S) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(GoBack());
        }
        if (Input.GetKey(KeyCode.A) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(StepLeft());
        }
        if (Input.GetKey(KeyCode.D) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(StepRight());
        }
        if (Input.GetKey(KeyCode.Q) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(TurnLeft());
        }
        if (Input.GetKey(KeyCode.E) && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            InterruptSkills();
            StartCoroutine(TurnRight());
        }

        // MakeMove is a one-shot command (1 forward, -1 back, 2 left turn, -2 right turn). It is
        // set to 0 when a step, turn or nudge starts, or when CanMove refuses the step.
        if (MakeMove == 1 && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            // Unlike the key paths, MakeMove commands do not interrupt casting skills.
            StartCoroutine(GoForward());
        }
        if (MakeMove == -1 && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            StartCoroutine(GoBack());
        }
        if (MakeMove == 2 && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            StartCoroutine(TurnLeft());
        }
        if (MakeMove == -2 && !IsMoving && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
        {
            StartCoroutine(TurnRight());
        }
    }

    /// <summary>
    /// Casting is interrupted before the game-over and level-change checks, so a press interrupts a
    /// cast even when no turn follows; the other button handlers below share this order.
    /// </summary>
    public void ButtonLeft()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(TurnLeft());
        }
    }

    public void ButtonRight()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(TurnRight());
        }
    }

    /// <summary>
    /// Each side that is casting and has a last used skill gets that skill notified with the side's
    /// name; a side that is not casting is left alone.
    /// </summary>
    void InterruptSkills()
    {
        if (gameManager.leftPlayerManager.isCasting == true && gameManager.leftPlayerManager.lastUsedSkill != null)
        {
            gameManager.leftPlayerManager.lastUsedSkill.InterruptedByMovement("left");
        }

        if (gameManager.rightPlayerManager.isCasting == true && gameManager.rightPlayerManager.lastUsedSkill != null)
        {
            gameManager.rightPlayerManager.lastUsedSkill.InterruptedByMovement("right");
        }
    }

    public void ButtonForward()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(GoForward());
        }
    }

    public void ButtonBack()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(GoBack());
        }
    }

    public void ButtonStepRight()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(StepRight());
        }
    }

    public void ButtonStepLeft()
    {
        InterruptSkills();

        if (gameManager.isGameOver)
            return;

        if (gameManager.isLevelChangingInProgress)
            return;

        if (IsMoving == false && isLookRotationInChange == false)
        {
            StartCoroutine(StepLeft());
        }
    }

    /// <summary>
    /// Returns early if the view already points down, so repeated downward swipes do not restart
    /// the tilt. The flag is raised before the coroutine starts, so any other input in the same
    /// frame is refused.
    /// </summary>
    public void StartLookDown()
    {
        if (gameManager.isGameOver)
            return;

        if (isLookingDown)
            return;

        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            StartCoroutine(LookDown());
        }
    }

    public void StartLookUp()
    {
        if (gameManager.isGameOver)
            return;

        if (isLookingDown == false)
            return;

        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            StartCoroutine(LookUp());
        }
    }

    /// <summary>
    /// Like the swipe entry points, this toggle is refused while a step or turn runs, since the
    /// look coroutines share their progress value with them.
    /// </summary>
    public void LookDownToggle()
    {
        if (gameManager.isGameOver)
            return;

        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            if (isLookingDown == true)
            {
                StartCoroutine(LookUp());
            }
            else
            {
                StartCoroutine(LookDown());
            }
        }
    }

    /// <summary>
    /// Lerps the camera's local pitch from a fixed 4 degrees to 30 degrees rather than from its
    /// current pitch. Quaternion.Lerp clamps t, so the frame where t passes 1 lands exactly on 30.
    /// The flags change only after the loop, so other input stays refused for the whole tilt.
    /// </summary>
    IEnumerator LookDown()
    {
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * lookSpeed;

            mainCamera.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(4, 0, 0), Quaternion.Euler(30, 0, 0), t);

            // A zero-second wait resumes the loop on a later frame, so the tilt advances once per
            // frame.
            yield return new WaitForSeconds(0f);
        }

        isLookRotationInChange = false;
        isLookingDown = true;
    }

    IEnumerator LookUp()
    {
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * lookSpeed;

            mainCamera.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(30, 0, 0), Quaternion.Euler(4, 0, 0), t);

            yield return new WaitForSeconds(0f);
        }

        isLookRotationInChange = false;
        isLookingDown = false;
    }

    /// <summary>
    /// Steps one cell opposite to the facing direction. The enemy check here applies even in god
    /// mode.
    /// </summary>
    IEnumerator GoBack()
    {
        if (CanMove(-this.transform.forward) == false)
        {
            MakeMove = 0;
            yield break;
        }

        if (enemiesInBackCollider != 0)
        {
            StartCoroutine(CantMoveAnim(-this.transform.forward));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        StartPosition = this.transform.position;
        // Example: with Facing 2 at (0,0,0), EndPosition = (0,0,0) - (0,0,6) = (0,0,-6), which is
        // one cell along -z, opposite to forward.
        if (Facing == 0)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 1)
        {
            EndPosition = this.transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 2)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 3)
        {
            EndPosition = this.transform.position - new Vector3(GridSize, 0, 0);
        }
        HeadBobbing();
        t = 0;
        while (t < 1)
        {
            // A level change mid-step abandons the move. The bob is completed so the camera
            // returns to its baseline height, IsMoving is cleared and MoveCompleted is skipped,
            // leaving the player wherever the lerp had reached.
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            // Vector3.Lerp clamps t, so the final frame lands exactly on EndPosition even though t
            // ends above 1.
            t += Time.deltaTime * (WalkSpeed / GridSize);

            this.transform.position = Vector3.Lerp(StartPosition, EndPosition, t);

            yield return new WaitForSeconds(0f);
        }
        IsMoving = false;

        MoveCompleted();
    }

    /// <summary>
    /// Decides whether a step toward direction may start, with side effects: it can show a rooted
    /// message, start a bump with its sound, request a level change, or open a teleport or
    /// completion panel. Hits come from RaycastAll up to 4 units, which returns them in no fixed
    /// order. The first hit in the array with a deciding tag therefore settles the answer.
    /// </summary>
    private bool CanMove(Vector3 direction)
    {
        // During a level change every step is refused silently.
        if (gameManager.isLevelChangingInProgress)
        {
            return false;
        }

        // If either side is rooted, the step is refused with a translated message shown for 1.5
        // seconds and no bump plays. Turns never call this, so rooted players can still turn.
        if (GameManager.instance.leftPlayerManager.IsRooted() || GameManager.instance.rightPlayerManager.IsRooted())
        {
            FloatingTextManager.instance.ShowText(
                I2.Loc.LocalizationManager.GetTranslation("Dynamic/One of your characters is rooted to the floor, unable to move.")
            , 1.5f);
            return false;
        }

        RaycastHit[] hits;

        hits = Physics.RaycastAll(this.transform.position, direction, 4f);

        foreach (RaycastHit hit in hits)
        {
            // Walls, doors and enemies block with a sound and bump unless god mode is on. In god
            // mode the step is allowed at once, without looking at the remaining hits.
            if (hit.collider.tag == "wall")
            {

                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }

            // A level-change trigger ahead clears the counters and requests the trigger's level
            // and starting point, and the step itself is refused.
            if (hit.collider.tag == "changeLevel")
            {

                ClearColliders();
                gameManager.LevelChangeFromPlayerMovement(hit.collider.GetComponent<ChangeLevelTrigger>().levelName, hit.collider.GetComponent<ChangeLevelTrigger>().startingPointName);
                return false;
            }

            if (hit.collider.tag == "door")
            {
                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }

            // Non-walkable tiles block with a bump even in god mode. Blacksmith and spike-trap
            // hits further down refuse the step with no sound or bump.
            if (hit.collider.tag == "notWalkableTile")
            {
                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }

            if (hit.collider.tag == "blacksmith")
            {
                return false;
            }

            // These tags open their panels but do not decide the answer. The scan continues, and
            // if no blocking hit follows, the step goes ahead.
            if (hit.collider.tag == "teleport")
            {
                gameManager.OpenTeleportPanel();
            }

            if (hit.collider.tag == "DailyDungeonCompletedTeleport")
            {
                DailyDungeonManagerUi.instance.OpenLevelCompletedPanel();
            }

            if (hit.collider.tag == "ProceduralDungeonCompletedTeleport")
            {
                ProceduralChallengeManager.instance.OpenLevelCompletedPanel();
            }

            if (hit.collider.tag == "spikeTrap")
            {
                return false;
            }

            if (hit.collider.tag == "enemy")
            {
                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves MoveToWallSize toward the obstacle and back. Each half advances t by 18 / 10 / 0.3 = 6
    /// per second, so the whole bump lasts about a third of a second. The offset comes from
    /// comparing direction with the world axes; for example, (0,0,1) gives EndPosition = position +
    /// (0,0,0.3).
    /// </summary>
    IEnumerator CantMoveAnim(Vector3 direction)
    {
        MakeMove = 0;
        // Raised before the first yield, so input in the same frame and until the bump ends is
        // refused.
        IsMoving = true;

        StartPosition = this.transform.position;

        if (direction == Vector3.forward)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, -MoveToWallSize);
        }
        if (direction == Vector3.right)
        {
            EndPosition = this.transform.position - new Vector3(-MoveToWallSize, 0, 0);
        }
        if (direction == Vector3.left)
        {
            EndPosition = this.transform.position - new Vector3(MoveToWallSize, 0, 0);
        }
        if (direction == Vector3.back)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, MoveToWallSize);
        }

        t = 0;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * (WalkSpeed / 10 / MoveToWallSize);
            this.transform.position = Vector3.Lerp(StartPosition, EndPosition, t);

            yield return new WaitForSeconds(0f);
        }

        // The return half lerps from the pushed point back to StartPosition, so the player ends on
        // the cell where it started. A level change during either half leaves the player wherever
        // that half had reached.
        t = 0;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * (WalkSpeed / 10 / MoveToWallSize);
            this.transform.position = Vector3.Lerp(EndPosition, StartPosition, t);

            yield return new WaitForSeconds(0f);
        }
        IsMoving = false;
    }

    IEnumerator GoForward()
    {
        // Resetting MakeMove when CanMove refuses keeps a blocked forward command from being
        // retried every frame.
        if (CanMove(this.transform.forward) == false)
        {
            MakeMove = 0;
            yield break;
        }

        // With god mode on, enemies in the front collider do not stop the step.
        if (enemiesInFrontCollider != 0 && gameManager.IsGodModeActive() == false)
        {
            StartCoroutine(CantMoveAnim(this.transform.forward));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        StartPosition = this.transform.position;
        // Example: with Facing 2 at (0,0,0), EndPosition = (0,0,0) - (0,0,-6) = (0,0,6), one cell
        // along +z; Facing 1 gives (-6,0,0).
        if (Facing == 0)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 1)
        {
            EndPosition = this.transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 2)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 3)
        {
            EndPosition = this.transform.position - new Vector3(-GridSize, 0, 0);
        }

        t = 0;
        HeadBobbing();
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * (WalkSpeed / GridSize);

            this.transform.position = Vector3.Lerp(StartPosition, EndPosition, t);

            yield return new WaitForSeconds(0f);
        }
        IsMoving = false;

        MoveCompleted();
    }

    /// <summary>
    /// Skipped when the head-movement setting is 1. Otherwise it plays a one-shot sequence that
    /// raises the camera's world Y by a random 0.08 to 0.18 over 0.17 s and lowers it back over
    /// 0.17 s, about the length of one step.
    /// </summary>
    private void HeadBobbing()
    {
        if (gameManager.headMovement == 1) {
            return;
        }

        bobSequence = DOTween.Sequence();
        Tween seqTween1 = mainCamera.transform.DOMoveY(mainCameraDefaultPosition.y + Random.Range(0.08f, 0.18f), 0.17f).SetEase(Ease.InOutQuad);
        Tween seqTween2 = mainCamera.transform.DOMoveY(mainCameraDefaultPosition.y, 0.17f).SetEase(Ease.InOutQuad);
        bobSequence.Append(seqTween1).Append(seqTween2).SetLoops(1);

        bobSequence.Play();
    }

    private void ClearHeadBobbing()
    {
        // Passing true completes the sequence before killing it, which leaves the camera at the
        // sequence's end point, the baseline height.
        bobSequence.Kill(true);
    }

    /// <summary>
    /// The 0.1 unit sphere around the player's position covers only the current cell. The method
    /// returns the name of the first collider tagged Level2Funnel, or null when there is none.
    /// </summary>
    string GetLevel2Funnel()
    {
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 0.1f);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].CompareTag("Level2Funnel"))
            {
                return hitColliders[i].gameObject.name;
            }

            i++;
        }

        return null;
    }

    /// <summary>
    /// Runs at the end of each step not cut short by a level change, but never after turns or
    /// bumps. The order matters: analytics and the hidden-door hint use the landing cell, then a
    /// local teleport may move the player. The rotate-trap check then looks at wherever the player
    /// ends up, which is the teleport destination if one fired.
    /// </summary>
    void MoveCompleted()
    {
        if (SceneManager.GetActiveScene().name == "level2")
        {
            string currentFunneName = GetLevel2Funnel();

            if (currentFunneName != null)
            {
                string eventName = "Level2Funnel";

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "step", currentFunneName }
                };

                Analytics.CustomEvent(eventName, parameters);
            }
        }

        // The hint needs both the buff and an unopened secret door within 3 units; it goes to the
        // chat and to floating text.
        if (gameManager.IsDetectHiddenDoorsBuffActive() && IsSecretNear() == true)
        {
            gameManager.AddChatLine("You feel something...");
            FloatingTextManager.instance.ShowText("You feel something...", 1.5f);
        }

        LocalTeleport lt = GetLocalTeleport();
        // A collider tagged localTeleport without the component, or a teleport with no
        // destination, is ignored.
        if (lt != null && lt.destination != null)
        {
            AudioManager.instance.PlayLocalTeleport();

            // Only x and z are copied, so the player keeps its height. Facing is then derived from
            // the destination's yaw rounded to whole degrees; for example, 89.7 rounds to 90 and
            // sets Facing 3.
            Vector3 newPos = new Vector3(lt.destination.transform.position.x, this.transform.position.y, lt.destination.transform.position.z);
            this.transform.position = newPos;
            this.transform.rotation = lt.destination.transform.rotation;


            if (System.Math.Round(lt.destination.transform.eulerAngles.y) == 0)
            {
                SetFacing(2);
            }

            if (System.Math.Round(lt.destination.transform.eulerAngles.y) == 90)
            {
                SetFacing(3);
            }

            if (System.Math.Round(lt.destination.transform.eulerAngles.y) == 180)
            {
                SetFacing(0);
            }

            if (System.Math.Round(lt.destination.transform.eulerAngles.y) == 270)
            {
                SetFacing(1);
            }
            UpdateCompass();
        }

        // A rotate trap turns the player around: Facing moves by 2 modulo 4 (0 with 2, 1 with 3)
        // together with a 180 degree yaw, so the two stay matched.
        if (CheckRotateTrap() != null)
        {
            if (Facing == 0)
            {
                Facing = 2;
            }
            else if (Facing == 1)
            {
                Facing = 3;
            }
            else if (Facing == 2)
            {
                Facing = 0;
            }
            else if (Facing == 3)
            {
                Facing = 1;
            }

            this.transform.rotation *= Quaternion.Euler(0, 180, 0);
            FloatingTextManager.instance.ShowText("Something strange happened...", 2f);
            UpdateCompass();
        }

        GameManager.instance.SetCrashlyticsValues();
    }

    /// <summary>
    /// Uses the same 0.1 unit test as GetLevel2Funnel; MoveCompleted only checks the returned
    /// component for null.
    /// </summary>
    RotateTrap CheckRotateTrap()
    {
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 0.1f);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].CompareTag("rotateTrap"))
                return hitColliders[i].GetComponent<RotateTrap>();
            i++;
        }

        return null;
    }

    LocalTeleport GetLocalTeleport()
    {
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 0.1f);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].CompareTag("localTeleport"))
                return hitColliders[i].GetComponent<LocalTeleport>();
            i++;
        }

        return null;
    }

    /// <summary>
    /// Radius 3 is half of GridSize. Any collider in range carrying a SecretDoor whose data is not
    /// opened makes this true.
    /// </summary>
    bool IsSecretNear()
    {
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 3f);
        int i = 0;
        while (i < hitColliders.Length)
        {
            SecretDoor sd = hitColliders[i].gameObject.GetComponent<SecretDoor>();
            if (sd != null)
            {
                if (sd.secretDoorData.isOpened == false)
                {
                    return true;
                }
            }
                

            i++;
        }

        return false;
    }

    IEnumerator StepRight()
    {
        // Unlike forward and back, a refusal here returns without resetting MakeMove.
        if (CanMove(this.transform.right) == false)
        {
            yield break;
        }

        if (enemiesInRightCollider != 0)
        {
            StartCoroutine(CantMoveAnim(this.transform.right));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        StartPosition = this.transform.position;
        // Example: with Facing 2 at (0,0,0), EndPosition = (0,0,0) - (-6,0,0) = (6,0,0), one cell
        // along +x, which is to the right of a +z heading.
        if (Facing == 0)
        {
            EndPosition = this.transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 1)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 2)
        {
            EndPosition = this.transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 3)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, GridSize);
        }
        HeadBobbing();
        t = 0;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * (WalkSpeed / GridSize);

            this.transform.position = Vector3.Lerp(StartPosition, EndPosition, t);

            yield return new WaitForSeconds(0f);
        }
        IsMoving = false;

        MoveCompleted();
    }

    IEnumerator StepLeft()
    {
        if (CanMove(-this.transform.right) == false)
        {
            yield break;
        }

        if (enemiesInLeftCollider != 0)
        {
            StartCoroutine(CantMoveAnim(-this.transform.right));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        StartPosition = this.transform.position;
        // Each case is the negation of the matching StepRight offset; for example, Facing 2 gives
        // (-6,0,0).
        if (Facing == 0)
        {
            EndPosition = this.transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 1)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 2)
        {
            EndPosition = this.transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 3)
        {
            EndPosition = this.transform.position - new Vector3(0, 0, -GridSize);
        }

        HeadBobbing();
        t = 0;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * (WalkSpeed / GridSize);

            this.transform.position = Vector3.Lerp(StartPosition, EndPosition, t);

            yield return new WaitForSeconds(0f);
        }
        IsMoving = false;

        MoveCompleted();
    }

    /// <summary>
    /// No CanMove check is made, so turns work even when rooted or facing a wall. Facing changes
    /// before the animation and wraps from 0 to 3.
    /// </summary>
    IEnumerator TurnLeft()
    {
        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        Facing--;
        if (Facing < 0) Facing = 3;

        Quaternion OldRotation = this.transform.rotation;
        // Rotating here only reads the target rotation; the first Slerp with t = 0 restores the
        // old rotation before the first yield, so nothing jumps on screen.
        this.transform.Rotate(0f, -90f, 0f);
        Quaternion NewRotation = this.transform.rotation;

        t = 0;
        while (t <= 1)
        {
            this.transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            UpdateCompass();

            yield return new WaitForSeconds(0f);

            // t advances after the yield and the loop runs while t <= 1, so the last Slerp may
            // stop short of 1; the assignment after the loop sets the exact target.
            t += TurnSpeed * Time.deltaTime;
        }
        this.transform.rotation = NewRotation;

        IsMoving = false;
        UpdateCompass();
    }

    /// <summary>
    /// Mirrors TurnLeft with +90 degrees of yaw; Facing wraps from 3 to 0.
    /// </summary>
    IEnumerator TurnRight()
    {
        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;

        Facing++;
        if (Facing > 3) Facing = 0;

        Quaternion OldRotation = this.transform.rotation;
        this.transform.Rotate(0f, 90f, 0f);
        Quaternion NewRotation = this.transform.rotation;

        t = 0;
        while (t <= 1)
        {
            this.transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            UpdateCompass();

            yield return new WaitForSeconds(0f);

            t += TurnSpeed * Time.deltaTime;
        }
        this.transform.rotation = NewRotation;

        IsMoving = false;
        UpdateCompass();
    }

    /// <summary>
    /// Called on every frame of a turn and after teleports and rotate traps, so the compass follows
    /// the rotation as it changes.
    /// </summary>
    private void UpdateCompass()
    {
        gameManager.SetCompass();
    }

}
