/*
 * Runs dialog blocks one at a time as a coroutine, stepping through each block's processed items
 * and holding on each item until input or a timer releases it. Items call back into this object
 * through RM.os1DialogSystem to read the current dialog box, start chained blocks and mark the
 * start of text reading. Player input arrives through OnNextInput. Starting a block stops any
 * running one. Finishing, skipping or a scene load ends a block through OnBlockComplete, which
 * hides the box and, if the level is playing, turns hole movement back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;

public class OS1DialogSystem : MonoBehaviour
{
    public OS1DialogBlock testBlock;

    public GameObject nextButton;

    public OS1DialogBox debugDialogBox;
    private OS1DialogBox _currentDialogBox;

    private bool _isWaitingForInput;
    private Coroutine _currentBlock;
    private OS1DialogBlock _activeBlock;

    private OS1DialogCharacter _currentCharacter;
    private bool _isTextReading;

    // Used for cutscenes. If this is true, we disable character camera control until the cutscene is complete.
    private bool _manualCameraControl;

    private System.Action _currentOnCompleteAction;

    private float _waitTimer;

    void Start()
    {
        // Any block still playing is stopped when a new scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;

        RM.os1DialogSystem = this;
        // When assigned, the debug box is the current box until SetDialogBox replaces it.
        if (debugDialogBox != null)
        {
            _currentDialogBox = debugDialogBox;
        }

        nextButton.SetActive(false);
    }

    void OnSceneLoaded(Scene scn, LoadSceneMode mode)
    {
        StopBlock();
    }

    public OS1DialogBox GetCurrentDialogBox()
    {
        return _currentDialogBox;
    }

    public void OnTextReadingStart()
    {
        _isTextReading = true;
    }

    public void OnTextReadingComplete()
    {
        _isTextReading = false;
        // The next graphic appears only for items that are not on a timer.
        if (_waitTimer <= 0f && _currentDialogBox != null)
        {
            _currentDialogBox.SetNextGraphic(true);
        }
    }

    void TestBlock()
    {
        StartCoroutine(PlayDialogBlock(testBlock));
    }

    public void OnNextInput()
    {
        // A press during reading speeds up the text; only a press after reading ends releases an
        // item that waits for input.
        if(_isTextReading)
        {
            _currentDialogBox.dialogText.SpeedRead();
        }
        else
        {
            _isWaitingForInput = false;
        }
    }

    public bool GetIsDialogSystemRunning()
    {
        // True from the start of PlayDialogBlock until OnBlockComplete clears _activeBlock.
        return _activeBlock != null;
    }

    public bool GetIsTextReading()
    {
        return _isTextReading;
    }

	public bool GetIsUsingManualCameraControl()
	{
		return _manualCameraControl;
	}

    public void StartBlock(OS1DialogBlock block, System.Action onComplete = null)
    {
        // Stop cutscene mode for cameras
        GameCutscene.StopAllCutscenes();
        // StopAllCoroutines in StopBlock ends any block already running on this component before
        // the new one starts.
        StopBlock();

        _currentBlock = StartCoroutine(PlayDialogBlock(block, onComplete));
    }

    public void SetDialogBox(OS1DialogBox dialogBox)
    {
        _currentDialogBox = dialogBox;
    }

    public void StopBlock()
    {
        StopAllCoroutines();
        OnBlockComplete();
    }

    private void OnBlockStart()
    {
        nextButton.SetActive(true);
    }

    private void OnBlockComplete()
    {
        nextButton.SetActive(false);
        _currentDialogBox.HideDialogBox();

        // Movement is turned back on only while the level is playing, matching the pause at block
        // start.
        if(RM.levelSettings && RM.levelSettings.GetIsPlaying())
        {
            Debug.Log("Reset Hole movement");
            RM.levelSettings.SetHoleMovement(true);
        }

        _activeBlock = null;
    }

    public void SetCurrentCharacter(OS1DialogCharacter character)
    {
        _currentCharacter = character;
    }

    public OS1DialogCharacter GetCurrentCharacter()
    {
        return _currentCharacter;
    }

    public void TrySkipDialogBlock()
    {
        if (GetIsDialogSystemRunning())
        {
            // A skipped block may still change scene, and its completion callback still runs.
            _activeBlock.ForceSceneChangeIfAvailable();
            StopBlock();
            OnBlockComplete();
            if(_currentOnCompleteAction != null)
            {
                _currentOnCompleteAction.Invoke();
            }
            _activeBlock = null;
        }
    }

    void Update()
    {
        //Debug controls
        if (DebugControls.Key(KeyCode.T) && _currentBlock != null)
        {
            TrySkipDialogBlock();
        }
    }

    IEnumerator PlayDialogBlock(OS1DialogBlock block, System.Action onComplete = null)
    {
        _currentOnCompleteAction = onComplete;
        if (RM.levelSettings && RM.levelSettings.GetIsPlaying())
        {
            RM.levelSettings.SetHoleMovement(false);
        }

        _activeBlock = block;
        
        OnBlockStart();

        bool _isBlockSetup = false;
        _waitTimer = 0f;
		_isWaitingForInput = false;
        _manualCameraControl = false;

        block.ApplySpecialCases(false);

        bool _isBlockChain = false;

        List<OS1DialogItem> items = block.GetProcessedItems();

        // The index advances only inside the loop, once the current item's wait has cleared.
        for (int i = 0; i < items.Count;)
        {
            // Setup runs once per item: it decides how the item waits and then calls Enter.
            if(!_isBlockSetup)
            {
                if(items[i].type == OS1DialogItem.Type.Dialog)
                {
                    // Example: a Dialog item with waitForInput false and waitTime 2 holds for
                    // about two seconds of scaled time and then advances.
                    if(items[i].waitForInput)
                    {
						_isWaitingForInput = true;
                    }
                    else
                    {
                        _waitTimer = items[i].waitTime;
                    }
                }
                else if(items[i].type == OS1DialogItem.Type.LookAction)
                {
                    _waitTimer = block.items[i].waitTime;
                }
                else if(items[i].type == OS1DialogItem.Type.CameraControl)
                {
                    // Keeps the characters from taking back control of the camera.
                    _manualCameraControl = true;
                    _waitTimer = items[i].waitTime;
                }
                else if(items[i].type == OS1DialogItem.Type.CameraControlEnd)
                {
                    _manualCameraControl = false;
                }
                else if(items[i].type == OS1DialogItem.Type.BlockChain)
                {
                    items[i].onCompleteAction = onComplete;
                    // The chained block now carries the callback, so this block must not finish it
                    // itself.
                    _isBlockChain = true;
                }
                else if(items[i].type == OS1DialogItem.Type.RefreshActors)
                {
                    yield return null; //Skip one frame for refresh actors to work properly.
                }
                else if(items[i].type == OS1DialogItem.Type.Fade)
                {
                    if(!items[i].fadeIn)
                    {
                        // A fade out holds for its whole fadeTime; a fade in does not hold.
                        _waitTimer = items[i].fadeTime;
                    }
                }

                _isBlockSetup = true;

                items[i].Enter();
            }

            // The timer drops every held frame, even while waiting for input, and is reset to zero
            // when the item advances.
            if (_isWaitingForInput || _waitTimer > 0f)
            {
                _waitTimer -= 1f * Time.deltaTime;
                yield return null;
            }
            else
            {
                // Release camera control when this shot is set to end automatically.
                if(items[i].type == OS1DialogItem.Type.CameraControl && items[i].endCamControlAutomatically)
                {
                    _manualCameraControl = false;
                }
                items[i].Exit();
                i = i + 1;

                _isBlockSetup = false;
                _waitTimer = 0f;
                // The current character is cleared on each advance.
                _currentCharacter = null;
            }
        }

        // End-of-block handling is skipped for a chained block, since the chained block owns the
        // callback.
        if(!_isBlockChain)
        {
            Debug.Log("Reached end of block");

			// The callback runs once and is cleared before OnBlockComplete hides the box.
			if (_currentOnCompleteAction != null)
            {
                _currentOnCompleteAction.Invoke();
                _currentOnCompleteAction = null;
            }
            
			OnBlockComplete();
        }
    }
}
