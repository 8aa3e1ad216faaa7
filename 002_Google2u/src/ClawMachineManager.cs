/*
 * Runs a grid-based claw machine that is driven by five button events. It also watches the button
 * sequence for a secret combination. Start freezes each cell's prize, snaps the claw to its start
 * cell and, two frames later, opens the doors of the round-0 prizes. Direction presses move the
 * claw one cell, first vertically and then horizontally; at an edge the claw shakes instead. A
 * grab lowers the magnet and, if the cell's prize is available, carries and throws it. Each throw
 * advances the prize round, and after every grab UpdateHeldObjectRound opens or closes doors to
 * match the new round. The flags _clawIsMoving and _clawIsGrabbing keep moves and grabs from
 * overlapping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

/// <summary>
/// Cells are addressed as rows[row].positions[column]. Row 0 is the bottom and column 0 is the left
/// edge, as the Down and Left checks show.
/// </summary>
public class ClawMachineManager : MonoBehaviour {
    public enum ButtonType {
        Up,
        Down,
        Left,
        Right,
        Grab
    }
    public Transform claw;
    public Transform clawMagnetHolder;
    public Transform crossbar;
    public ClawMachineRow[] rows;
    public int startRow;
    public int startColumn;
    /// <summary>
    /// These are the claw's logical cell indices. Callers update them before an animated move
    /// starts, so they already name the destination while the claw is still travelling.
    /// </summary>
    private int _currentRow, _currentColumn;
    /// <summary>
    /// The current round rises by one per throw. The last round is captured at the start of each
    /// grab, and its -1 start makes round 0 count as a new round on the first update.
    /// </summary>
    private int _currentHeldObjectRound, _lastHeldObjectRound = -1;
    /// <summary>
    /// Counts how many entries of _secretKey have been matched in a row.
    /// </summary>
    private int _secretProgress = 0;
    /// <summary>
    /// When true, moving past an edge wraps to the opposite edge instead of shaking the claw.
    /// Nothing in this class assigns it, so it keeps its default of false.
    /// </summary>
    private bool _wrapDirections;
    private bool _clawIsMoving;
    private readonly float TIME_CLAW_MOVE_ROW = 0.55f;
    private readonly float TIME_CLAW_MOVE_COLUMN = 0.65f;
    private readonly float CLAW_FAIL_SHAKE_TIME = 0.3f;
    private readonly float CLAW_FAIL_SHAKE_DIST = 0.18f;
    private readonly float CLAW_FAIL_SHAKE_SPEED = 25.0f;
    private readonly float CLAW_GRAB_MOVE_DISTANCE = 0.55f;
    private readonly float CLAW_GRAB_MOVE_DISTANCE_FAIL = 0.19f;
    private readonly float CLAW_GRAB_THROW_ROTATE = 120f;
    private readonly float CLAW_GRAB_MOVE_TIME = 0.3f;
    private readonly float CLAW_GRAB_WAIT_TIME = 0.4f;
    private readonly float CLAW_GRAB_MOVE_BACK_TIME = 0.2f;
    private readonly float CLAW_GRAB_THROW_TIME = 0.4f;
    private readonly float CLAW_THROW_FORCE = 3f;
    private Coroutine _clawGrabRoutine;
    /// <summary>
    /// Grab requests are gated by both this flag and _clawGrabRoutine. The routine handle is set
    /// immediately, while this flag is only raised once any move has finished.
    /// </summary>
    private bool _clawIsGrabbing;
    private readonly ButtonType[] _secretKey = { ButtonType.Up, ButtonType.Left, ButtonType.Down, ButtonType.Left, ButtonType.Grab };
    /// <summary>
    /// Offset of 2 units along world z, used as the point a newly revealed prize slides in from.
    /// </summary>
    private Vector3 _heldObjectBackOrigin = Vector3.forward * 2f;

    /// <summary>
    /// Prizes must be frozen and their start positions recorded before any door logic runs. The
    /// non-animated claw placement also sets the current indices directly.
    /// </summary>
    private void Start() {
        // Set up row positions
        for (int a = 0; a < rows.Length; a++) {
            for (int b = 0; b < rows[a].positions.Length; b++) {
                rows[a].positions[b].Setup();
            }
        }
        SetClawPosition(startRow, startColumn, false);
        StartCoroutine(Setup());
    }
    /// <summary>
    /// Delays the first round update until two frames after Start.
    /// </summary>
    private IEnumerator Setup() {
        // Wait two frames to ensure getting all object corps
        yield return 0;
        yield return 0;
        UpdateHeldObjectRound();
    }
    /// <summary>
    /// Each frame the crossbar receives the claw's world y, so it follows the claw vertically even
    /// during eased moves and shakes.
    /// </summary>
    private void Update() {
        crossbar.SetPositionY(claw.position.y);
    }
    public void OnPressButtonLeft() {
        OnPressButton(ButtonType.Left);
    }
    public void OnPressButtonRight() {
        OnPressButton(ButtonType.Right);
    }
    public void OnPressButtonUp() {
        OnPressButton(ButtonType.Up);
    }
    public void OnPressButtonDown() {
        OnPressButton(ButtonType.Down);
    }
    public void OnPressButtonGrab() {
        OnPressButton(ButtonType.Grab);
    }
    /// <summary>
    /// The secret check runs before the switch, so every press also performs its normal action,
    /// including the final Grab.
    /// </summary>
    public void OnPressButton(ButtonType bType) {
        // Check for secret key
        if (_secretProgress < _secretKey.Length && bType == _secretKey[_secretProgress]) {
            // For example, Up, Left, Down, Left, Grab brings the progress to 5 and calls
            // HQVaultManager.Unlock. After that, the progress check fails until the counter is
            // reset.
            _secretProgress++;
            if (_secretProgress > _secretKey.Length - 1) {
                Debug.Log("Secret unlocked!");
                HQVaultManager.Unlock();
            }
        } else if (bType == _secretKey[0]) {
            // A wrong press that is itself the first key (Up) restarts the sequence at 1 instead
            // of 0. For example, Up, Left, Up leaves the progress at 1.
            _secretProgress = 1;
        } else {
            _secretProgress = 0;
        }

        // Direction presses are ignored while the claw is moving or grabbing. Grab is passed
        // through to TryGrab, which does its own gating.
        switch (bType) {
            case ButtonType.Up:
                if (!_clawIsMoving && !_clawIsGrabbing) {
                    if (!_wrapDirections) {
                        // Move up, but fail and shake claw if at top
                        if (_currentRow < rows.Length - 1) {
                            // Moving up increments the row, so the top row is rows.Length - 1.
                            _currentRow++;
                            SetClawPosition(_currentRow, _currentColumn, true);
                        } else {
                            ClawMoveFail();
                        }
                    } else {
                        // Wrap to beginning if at top
                        _currentRow++;
                        // With 4 rows, pressing Up at row 3 gives 4, which wraps to 0.
                        if (_currentRow >= rows.Length) {
                            _currentRow = 0;
                        }
                        SetClawPosition(_currentRow, _currentColumn, true);
                    }
                }
                break;
            case ButtonType.Down:
                if (!_clawIsMoving && !_clawIsGrabbing) {
                    if (!_wrapDirections) {
                        // Move down, but fail and shake claw if at bottom
                        if (_currentRow > 0) {
                            _currentRow--;
                            SetClawPosition(_currentRow, _currentColumn, true);
                        } else {
                            ClawMoveFail();
                        }
                    } else {
                        // Wrap to end if at bottom
                        _currentRow--;
                        if (_currentRow < 0) {
                            _currentRow = rows.Length - 1;
                        }
                        SetClawPosition(_currentRow, _currentColumn, true);
                    }
                }
                break;
            case ButtonType.Left:
                if (!_clawIsMoving && !_clawIsGrabbing) {
                    if (!_wrapDirections) {
                        // Move left, but fail and shake claw if at left 
                        if (_currentColumn > 0) {
                            _currentColumn--;
                            SetClawPosition(_currentRow, _currentColumn, true);
                        } else {
                            ClawMoveFail();
                        }
                    } else {
                        // Wrap to end if at left
                        _currentColumn--;
                        if (_currentColumn < 0) {
                            // Column limits come from the first row, so every row is expected to
                            // have the same number of positions as rows[0].
                            _currentColumn = rows[0].positions.Length - 1;
                        }
                        SetClawPosition(_currentRow, _currentColumn, true);
                    }
                }
                break;
            case ButtonType.Right:
                if (!_clawIsMoving && !_clawIsGrabbing) {
                    if (!_wrapDirections) {
                        // Move right, but fail and shake claw if at right 
                        if (_currentColumn < rows[0].positions.Length - 1) {
                            _currentColumn++;
                            SetClawPosition(_currentRow, _currentColumn, true);
                        } else {
                            ClawMoveFail();
                        }
                    } else {
                        // Wrap to beginning if at right
                        _currentColumn++;
                        if (_currentColumn >= rows[0].positions.Length) {
                            _currentColumn = 0;
                        }
                        SetClawPosition(_currentRow, _currentColumn, true);
                    }
                }
                break;
            case ButtonType.Grab:
                TryGrab();
                break;
        }
    }

    /// <summary>
    /// When animated, the indices are left to the caller and only the motion is started. When not
    /// animated, the indices and the claw position are set at once.
    /// </summary>
    private void SetClawPosition(int row, int column, bool animate) {
        if (animate) {
            if (!_clawIsMoving && !_clawIsGrabbing) {
                StartCoroutine(ClawPositionRoutine(row, column));
            } else {
                Debug.Log("Cancelling a claw move queue");
            }
        } else {
            _currentRow = row;
            _currentColumn = column;
            claw.position = rows[row].positions[column].position.position;
        }
    }
    /// <summary>
    /// A shake that starts while another move or shake is running is dropped.
    /// </summary>
    private void ClawMoveFail() {
        if (!_clawIsMoving) {
            StartCoroutine(ClawPositionFailRoutine());
        }
    }
    /// <summary>
    /// The claw travels in an L: it first eases to the target's y and z while keeping its x, then
    /// eases to the target's x. A leg whose gap is 0.1 units or less is skipped, along with its
    /// sound.
    /// </summary>
    private IEnumerator ClawPositionRoutine(int row, int column) {
        _clawIsMoving = true;
        Transform newPosition = rows[row].positions[column].position;
        // Move to correct row
        if (Mathf.Abs(newPosition.position.y - claw.position.y) > 0.1f) {
            AudioController.Play("sfx_machine_move");
            Vector3 posRow = newPosition.position;
            posRow.x = claw.position.x;
            yield return TorvaBexEasing.EasePositionTo(claw, posRow, TIME_CLAW_MOVE_ROW, TorvaBexEasing.EaseType.Linear, null, false);
        }
        // Move to correct column
        if (Mathf.Abs(newPosition.position.x - claw.position.x) > 0.1f) {
            AudioController.Play("sfx_machine_move");
            Vector3 posColumn = newPosition.position;
            yield return TorvaBexEasing.EasePositionTo(claw, posColumn, TIME_CLAW_MOVE_COLUMN, TorvaBexEasing.EaseType.Linear, null, false);
        }
        // Clearing the flag only after both legs lets direction input through again.
        _clawIsMoving = false;
    }
    /// <summary>
    /// Shakes the claw around its current position for CLAW_FAIL_SHAKE_TIME seconds while holding
    /// _clawIsMoving, so input is blocked for the duration.
    /// </summary>
    private IEnumerator ClawPositionFailRoutine() {
        AudioController.Play("sfx_machine_move", 0.5f, 0f, 0f);
        _clawIsMoving = true;
        Vector3 startPos = claw.position;
        float timer = 0f;
        while (timer <= CLAW_FAIL_SHAKE_TIME) {
            float t = timer / CLAW_FAIL_SHAKE_TIME;
            // The strength passed in is EaseOutExpo of 1 - t. It starts near full at t = 0 and
            // falls toward zero as t reaches 1, so the shake dies out.
            claw.position = Utils.GetShakeOffsetPosition(startPos, CLAW_FAIL_SHAKE_DIST, CLAW_FAIL_SHAKE_SPEED, TorvaBexEasing.EaseOutExpo(0f, 1f, 1f - t), 0f);
            timer += 1f * Time.deltaTime;
            yield return 0;
        }
        // Puts the claw back exactly where it started, removing any leftover shake offset.
        claw.position = startPos;
        _clawIsMoving = false;
    }
    public void TryGrab() {
        if (!_clawIsGrabbing) {
            // A second grab press is ignored while a grab routine exists, including while it is
            // still waiting for a move to finish.
            if (_clawGrabRoutine == null) {
                _clawGrabRoutine = StartCoroutine(ClawGrabRoutine());
            }
        }
    }
    private IEnumerator ClawGrabRoutine() {
        // The round is captured before any throw. A successful throw therefore leaves
        // _currentHeldObjectRound one above this value, which is what lets UpdateHeldObjectRound
        // reveal the next round's prizes.
        _lastHeldObjectRound = _currentHeldObjectRound;
        // Ensure claw is not moving
        while (_clawIsMoving) {
            yield return 0;
            Debug.Log("Waiting for claw to finish moving");
        }
        _clawIsGrabbing = true;
        // Check if we grabbed anything
        FallState heldObj = rows[_currentRow].positions[_currentColumn].heldObject;
        // Availability is decided once, before the descent. For example, a prize with
        // heldObjectAppearsOnRound = 1 cannot be grabbed in round 0.
        bool _heldObjectAvailable = rows[_currentRow].positions[_currentColumn].GetHeldObjectAvailable(_currentHeldObjectRound);
        // Move claw down
        Vector3 startPos = clawMagnetHolder.localPosition;
        // The magnet holder descends along its local negative z. A full drop is 0.55 units, while
        // a miss drops only 0.19 units, in 0.35 of the grab move time (0.105 s).
        Vector3 goalPos = startPos + (Vector3.back * CLAW_GRAB_MOVE_DISTANCE);
        if (_heldObjectAvailable) {
            AudioController.Play("sfx_machine_drill");
            yield return TorvaBexEasing.EaseLocalPositionTo(clawMagnetHolder, goalPos, CLAW_GRAB_MOVE_TIME, TorvaBexEasing.EaseType.Linear, null, false);
            if (_heldObjectAvailable) {
                Debug.Log("Actually grabbed an object");
                // Parent to magnet
                heldObj.transform.SetParent(clawMagnetHolder);
            }
            // Regardless of actually grabbing anything, remove heldObject
            rows[_currentRow].positions[_currentColumn].heldObject = null;
        } else {
            // Fail claw sound
            AudioController.Play("sfx_machine_drill", 0.5f);
            // On a miss the cell and the prize round are left unchanged.
            goalPos = startPos + (Vector3.back * CLAW_GRAB_MOVE_DISTANCE_FAIL);
            // Move claw down just a little
            yield return TorvaBexEasing.EaseLocalPositionTo(clawMagnetHolder, goalPos, CLAW_GRAB_MOVE_TIME * 0.35f, TorvaBexEasing.EaseType.EaseInBack, null, false);
        }
        // Wait a beat
        yield return new WaitForSeconds(CLAW_GRAB_WAIT_TIME);
        // Move claw up
        yield return TorvaBexEasing.EaseLocalPositionTo(clawMagnetHolder, startPos, CLAW_GRAB_MOVE_BACK_TIME, TorvaBexEasing.EaseType.Linear, null, false);
        // Wait another beat
        yield return new WaitForSeconds(CLAW_GRAB_WAIT_TIME);
        // Only a grab that found a prize throws it. A miss ends after the magnet returns.
        if (_heldObjectAvailable) {
            // Wind-up and throw!
            AudioController.Play("sfx_machine_throw");
            Quaternion startRot = claw.rotation;
            // The wind-up rotation is started without waiting, so it runs while the loop below
            // times the release.
            TorvaBexEasing.EaseLocalRotationTo(claw, Quaternion.Euler(new Vector3(CLAW_GRAB_THROW_ROTATE, 0f, 0f)), CLAW_GRAB_THROW_TIME, TorvaBexEasing.EaseType.EaseOutExpo, null, false);
            float timer = 0f;
            bool _thrown = false;
            while (timer <= CLAW_GRAB_THROW_TIME) {
                if (heldObj != null) {
                    // The prize is released once, after 60% of the throw time (0.24 s of 0.4 s).
                    // It is unparented, unfrozen and given a velocity change of 3 along the
                    // magnet's negative forward axis.
                    if (timer > CLAW_GRAB_THROW_TIME * 0.6f && !_thrown) {
                        _thrown = true;
                        Debug.Log("Actually launching an object");
                        heldObj.transform.SetParent(null);
                        heldObj.Unfreeze();
                        heldObj.GetRigidbody().AddForce(-clawMagnetHolder.forward * CLAW_THROW_FORCE, ForceMode.VelocityChange);
                        // The round advances only when a prize is actually launched.
                        _currentHeldObjectRound++;
                    }
                }
                yield return 0;
                timer += 1f * Time.deltaTime;
            }
            // After the throw, a one-second pause is followed by easing the claw's rotation back
            // over one second.
            yield return new WaitForSeconds(1f);
            AudioController.Play("sfx_machine_move", 0.5f);
            yield return TorvaBexEasing.EaseLocalRotationTo(claw, Quaternion.Euler(new Vector3(0.01f, 0f, 0f)), 1f, TorvaBexEasing.EaseType.EaseOutQuad, null, false);
        }
        Debug.Log("Done grabbing");
        // Both guards are cleared before the round update, so new input is accepted as soon as the
        // doors start changing.
        _clawIsGrabbing = false;
        _clawGrabRoutine = null;

        UpdateHeldObjectRound();
    }
    /// <summary>
    /// For each cell, the door opens and the prize slides in when the prize's round equals the
    /// current round and the round has advanced since the last grab. The door closes when the
    /// prize's round is still ahead, or when the cell is empty. Otherwise the cell is left as it
    /// is. For example, after the first throw (current 1, last 0), round-1 prizes appear and
    /// round-2 doors stay shut.
    /// </summary>
    private void UpdateHeldObjectRound() {
        for (int a = 0; a < rows.Length; a++) {
            for (int b = 0; b < rows[a].positions.Length; b++) {
                if (rows[a].positions[b].heldObject != null) {
                    // Should be on
                    if (rows[a].positions[b].heldObjectAppearsOnRound == _currentHeldObjectRound && _currentHeldObjectRound > _lastHeldObjectRound) {
                        StartCoroutine(SetHeldObject(rows[a].positions[b], true));
                    } else if (rows[a].positions[b].heldObjectAppearsOnRound > _currentHeldObjectRound) {
                        // Should be off
                        StartCoroutine(SetHeldObject(rows[a].positions[b], false));
                    }
                } else {
                    // Emptied cells, including ones just grabbed, get their doors closed.
                    StartCoroutine(SetHeldObject(rows[a].positions[b], false));
                }
            }
        }
    }
    /// <summary>
    /// Runs as a coroutine, so every cell's door animates at the same time.
    /// </summary>
    private IEnumerator SetHeldObject(ClawMachinePosition clawPos, bool on) {
        if (on) {
            clawPos.heldObject.gameObject.SetActive(true);
            // The prize is reset to the position recorded in Setup before it slides in.
            clawPos.heldObject.transform.position = clawPos.GetHeldObjectStartPosition();
            // The door opens without waiting, alongside the two-second slide.
            TorvaBexEasing.EaseLocalRotationTo(clawPos.door, Utils.V3Q(90f, 0f, 0f), 0.5f, TorvaBexEasing.EaseType.EaseOutExpo, null, false);
            // The call receives the start position offset by _heldObjectBackOrigin, and the prize
            // eases between that point and the start position over 2 s.
            yield return TorvaBexEasing.EasePositionFrom(
                clawPos.heldObject.transform,
                clawPos.heldObject.transform.position + _heldObjectBackOrigin, 
                2f, 
                TorvaBexEasing.EaseType.Linear,
                null,
                false
            );
        } else {
            // Waits one frame before closing the door.
            yield return 0;
            TorvaBexEasing.EaseLocalRotationTo(clawPos.door, Utils.V3Q(0.01f, 0f, 0f), 0.5f, TorvaBexEasing.EaseType.EaseOutExpo, null, false);
        }
    }
}
/// <summary>
/// One horizontal line of cells in the grid, serialized so it can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class ClawMachineRow {
    public ClawMachinePosition[] positions;
}
[System.Serializable]
public class ClawMachinePosition {
    public Transform door;
    public Transform position;
    public FallState heldObject;
    /// <summary>
    /// The prize round from which this cell's prize can be shown and grabbed.
    /// </summary>
    public int heldObjectAppearsOnRound;
    private Vector3 heldObjectStartPosition;

    /// <summary>
    /// Must run before the prize moves, because the recorded position is where SetHeldObject places
    /// the prize each time it is revealed. Cells without a prize skip this step.
    /// </summary>
    public void Setup() {
        if (heldObject != null) {
            heldObject.Freeze();
            heldObjectStartPosition = heldObject.transform.position;
        }
    }
    public Vector3 GetHeldObjectStartPosition() { return heldObjectStartPosition; }
    /// <summary>
    /// True only while the cell still holds a prize and its round has been reached. Once a prize is
    /// grabbed, heldObject is null and this returns false.
    /// </summary>
    public bool GetHeldObjectAvailable(int currentRound) { return heldObject != null && currentRound >= heldObjectAppearsOnRound; }
}
