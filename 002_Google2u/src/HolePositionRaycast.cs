using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using InControl;
using UnityEngine.EventSystems;

public class HolePositionRaycast : MonoBehaviour
{
    public enum RaycastCameraType{Buttons, Gameplay}
    public enum ControlScheme{Mouse, Tablet, Phone, Gamepad, TabletSpoofWithMouse, PhoneSpoofWithMouse}
    public ControlScheme scheme;

    private LayerMask layerMaskGround = 0x100; //256;
    private LayerMask layerMaskSky = 0x10000; //65536;
    public LayerMask layerMaskButton = 0x0800;

    public enum TouchType{None, Down, Hold, Up, Tap}
    private const float TAP_TOLERANCE = 150f;
    private bool hitButtonOnDown = false;
    private bool hitHonkerOnDown = false;
    private GameObject currentGround;
    private Rigidbody dragBody;
    public Camera activeCamera;
    [HideInInspector]public bool dragMode = false;

    private Vector3 lastGamepadCursorPosition;
    private Vector2 gamepadInertia;
    
    private bool preSpawn = true;
    private bool _controlHole = true;

    private Vector3 _touchOffset;
    private Vector3 lastTouchPosition;
    private Touch lastDownTouch;
    private Vector2 startVec;
    private Vector2 dragVec;

    private Button buttonHit;
    private List<Camera> _buttonCameras = new List<Camera>();
    private TouchType lastTouch;

    private Vector3 gamepadCursorPosition = Vector3.zero;
    private List<RaycastResult> lastRaycastResults = new List<RaycastResult>();
    private List<ButtonHitData> hudButtonHit = new List<ButtonHitData>();

    public class ButtonHitData
    {
        public Button buttonHit; //The button you tapped on
        public int touchIndex; //The index for the touch

        public ButtonHitData(Button b, int t)
        {
            buttonHit = b;
            touchIndex = t;
        }
    }

    public class InputData
    {
        public TouchType type = TouchType.None;
        public Vector3 touchPos; 
    }

    private void Awake()
    {
        if(RM.raycast != null)
        {
            DestroyImmediate(this);
        }
    }
    
    //GAMEPAD UPDATED
    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        ResetGamepadCursorPosition();
        SaveGamepadCursorPosition();
        SetControlScheme();
        RM.raycast = this;
    }
    
    //GAMEPAD UPDATED
    private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
    {
        _buttonCameras.RemoveAll(item => item == null);
    }

    public void RegisterCamera(Camera c, RaycastCameraType newType)
    {
        if(newType == RaycastCameraType.Gameplay)
        {
            if(activeCamera != null)
            {
                Debug.LogWarning("You overwrote the gameplay camera");
            }
            activeCamera = c;
        }
        else if(!_buttonCameras.Contains(c))
        {
            _buttonCameras.Add(c);
        }
        else
        {
            Debug.LogWarning("Tried to add a button cam that was already in the list");
        }
    }
    
    public void SetHoleControl(bool control){_controlHole = control;}
    
    //GAMEPAD UPDATED
    public void Reset()
    {
        preSpawn = true;
    }

    void Update()
    {
        UpdateGameplay();
    }
    
    //GAMEPAD UPDATED
    public void ForcePrespawn(bool state)
    {
        preSpawn = state;
    }

    public ControlScheme GetScheme()
    { return scheme; }

    private void SetControlScheme()
    {
    }
    
    //GAMEPAD UPDATED
    public void ResetGamepadCursorPosition()
    {
        gamepadCursorPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
    }
    
    //GAMEPAD UPDATED
    public void SaveGamepadCursorPosition()
    {
        lastGamepadCursorPosition = gamepadCursorPosition;
    }
    
    //GAMEPAD UPDATED
    public void RecallGamepadCursorPosition()
    {
        gamepadCursorPosition = lastGamepadCursorPosition;
    }

    //GAMEPAD UPDATED
    public void SetGamepadSensitivity(int sensitivity)
    {
        gamepadCursorMoveSensitivity = Mathf.InverseLerp(0f,4f, (float)sensitivity) + 0.5f;
    }

    private float gamepadCursorMoveSensitivity = 1f;
    public float gamepadCursorMoveSpeed = 3f;
    public float gamepadInertiaCollectionSpeed = 10f;
    private void UpdateGamepadCursor()
    {
        if(RM.holeScale != null && RM.holeScale.GetScale() > 0f || RM.os1QuadcopterController == null || RM.os1QuadcopterController.GetUIActive())
        {

        }
        else
        {
            SaveGamepadCursorPosition();
        }

        float x = RM.bindings.playerActions.Move.X;
        float y = RM.bindings.playerActions.Move.Y;
        y *= 0.925f;
        
        float m = ((x != 0f && y != 0f) ? 0.7071f : 1f);
        
        gamepadInertia.x = Mathf.Lerp(gamepadInertia.x, x, gamepadInertiaCollectionSpeed * Time.unscaledDeltaTime);
        gamepadInertia.y = Mathf.Lerp(gamepadInertia.y, y, gamepadInertiaCollectionSpeed * Time.unscaledDeltaTime);

        float speed = gamepadCursorMoveSpeed * gamepadCursorMoveSensitivity * (Screen.height / 600f);
        gamepadCursorPosition.x += gamepadInertia.x * m * Time.unscaledDeltaTime * speed;
        gamepadCursorPosition.y += gamepadInertia.y * m * Time.unscaledDeltaTime * speed;

        gamepadCursorPosition.x = Mathf.Clamp(gamepadCursorPosition.x, 0f, (float)Screen.width);
        gamepadCursorPosition.y = Mathf.Clamp(gamepadCursorPosition.y, 0f, (float)Screen.height);

        if(RM.os1QuadcopterController != null && RM.os1QuadcopterController.GetUIActive() && RM.pauseMenu != null && !RM.pauseMenu.GetIsPaused() && RM.os1popup != null && !RM.os1popup.GetIsShowing())
        {
            ResetGamepadCursorPosition();
        }
    }

    public Vector3 GetCursorPosition()
    {
        Vector3 pos = Vector3.zero;

        if(scheme == ControlScheme.Mouse || scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse)
        {
            pos = Input.mousePosition;
        }
        else if(scheme == ControlScheme.Gamepad)
        {
            pos = gamepadCursorPosition;
        }
        else if(scheme == ControlScheme.Tablet || scheme == ControlScheme.Phone)
        {
            pos = lastTouchPosition;
        }
        return pos;
    }

    public Vector3 GetNormalizedCursorPosition()
    {
        Vector3 pos = Vector3.one*0.5f;

        if(scheme == ControlScheme.Mouse || scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse)
        {
            pos = Input.mousePosition;
            pos.x /= Screen.width;
            pos.y /= Screen.height;
        }
        else if(scheme == ControlScheme.Gamepad)
        {
            pos = gamepadCursorPosition;
            pos.x /= Screen.width;
            pos.y /= Screen.height;
        }
        return pos;
    }

    private void UpdateGameplay()
    {
        if(Input.GetAxis("mouse x") != 0 || Input.GetAxis("mouse y") != 0)
        {
            scheme = ControlScheme.Mouse;
        }
        else if(RM.bindings.playerActions.Move.HasChanged || InputManager.ActiveDevice.AnyButton)
        {
            scheme = ControlScheme.Gamepad;
        }

        RaycastHit hit = new RaycastHit();
        Ray cam, gameRay;
        InputData[] inputs = {new InputData()};
        inputs[0].type = TouchType.None;
        inputs[0].touchPos = Input.mousePosition;

        for(int index = 0; index < inputs.Length; index++)
        {
            if(scheme == ControlScheme.Mouse || scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse || scheme == ControlScheme.Gamepad)
            {
                if(RM.bindings.playerActions.Interact.WasPressed)
                {
                    inputs[index].type = TouchType.Down;
                }
                else if(RM.bindings.playerActions.Interact.IsPressed)
                {
                    inputs[index].type = TouchType.Hold;
                }
                else if(RM.bindings.playerActions.Interact.WasReleased)
                {
                    inputs[index].type = TouchType.Up;
                }

                if(RM.bindings.playerActions.Back.WasPressed)
                {
                }
                else if(RM.bindings.playerActions.Back.IsPressed)
                {
                }
                else if(RM.bindings.playerActions.Back.WasReleased)
                {
                    if(scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse)
                    {
                        inputs[index].type = TouchType.Tap;
                    }
                }

                if(scheme == ControlScheme.Gamepad)
                {
                    UpdateGamepadCursor();
                    inputs[index].touchPos = gamepadCursorPosition;

                    PointerEventData pointerData = new PointerEventData(EventSystem.current);
                    pointerData.position = gamepadCursorPosition;

                    List<RaycastResult> results = new List<RaycastResult>();

                    EventSystem.current.RaycastAll(pointerData, results);

                    if(results.Count > 0)
                    {
                        for(int r = 0; r < results.Count; r++)
                        {
                            if(inputs[index].type == TouchType.Down)
                            {
                                ExecuteEvents.Execute(results[r].gameObject, pointerData, ExecuteEvents.submitHandler);
                            }
                            else if(inputs[index].type == TouchType.Hold)
                            {
                                ExecuteEvents.Execute(results[r].gameObject, pointerData, ExecuteEvents.pointerDownHandler);
                            }
                            else if(inputs[index].type == TouchType.Up)
                            {
                                ExecuteEvents.Execute(results[r].gameObject, pointerData, ExecuteEvents.pointerUpHandler);
                            }              
                            else
                            {
                                bool exists = false;
                                for(int e = 0; e < lastRaycastResults.Count; e++)
                                {
                                    if(lastRaycastResults[e].gameObject == results[r].gameObject)
                                    {
                                        exists = true;
                                    }
                                }

                                if(!exists)
                                {
                                    if(results[r].gameObject != null)
                                    {
                                        ExecuteEvents.Execute(results[r].gameObject, pointerData, ExecuteEvents.pointerEnterHandler);
                                    }
                                }
                            }
                        }
                    }

                    if(lastRaycastResults.Count > 0)
                    {
                        for(int l = 0; l < lastRaycastResults.Count; l++)
                        {
                            bool exists = false;
                            for(int c = 0; c < results.Count; c++)
                            {
                                if(lastRaycastResults[l].gameObject == results[c].gameObject)
                                {
                                    exists = true;
                                }
                            }

                            if(!exists)
                            {
                                if(lastRaycastResults[l].gameObject != null)
                                {
                                    ExecuteEvents.Execute(lastRaycastResults[l].gameObject, pointerData, ExecuteEvents.pointerExitHandler);
                                }
                            }
                        }
                    }

                    lastRaycastResults = results;
                }
            }

            else if(scheme == ControlScheme.Tablet || scheme == ControlScheme.Phone)
            {
                if(Input.touchCount > 0)
                {
                    var touch = Input.GetTouch(index);

                    inputs[index].touchPos = new Vector3(touch.position.x, touch.position.y, 0);

                    if(touch.phase == TouchPhase.Began)
                    {
                        if(index == 0)
                        {
                            lastDownTouch = Input.GetTouch(index);
                        }
                        inputs[index].type = TouchType.Down;
                        startVec = touch.position;
                    }
                    else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    {
                        inputs[index].type = TouchType.Hold;
                    }
                    else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        dragVec = touch.position - startVec;

                        if(dragVec.sqrMagnitude < TAP_TOLERANCE)
                        {
                            inputs[index].type = TouchType.Tap;
                        }
                        else
                        {
                            inputs[index].type = TouchType.Up;
                        }
                    }                                                            
                }
            }          

            for(int cameraIndex = 0; cameraIndex < _buttonCameras.Count + 1; cameraIndex++)
            {
                if(cameraIndex == _buttonCameras.Count)
                {
                    if(activeCamera == null)
                    {
                        return;                    
                    }
                    else
                    {
                        cam = activeCamera.ScreenPointToRay(inputs[index].touchPos);                        
                    }
                }
                else
                {
                    if(_buttonCameras[cameraIndex] == null)
                    {
                        return;
                    }
                    else
                    {
                        cam = _buttonCameras[cameraIndex].ScreenPointToRay(inputs[index].touchPos);                        
                    }
                }

                if(Globals.debugMode)
                {
                    break;
                }

                if(inputs[index].type == TouchType.Up || inputs[index].type == TouchType.Tap)
                {
                    if(hudButtonHit.Count > 0)
                    {
                        if (Physics.Raycast(cam, out hit, 1000, layerMaskButton))
                        {
                            Button[] allScripts = hit.collider.gameObject.GetComponents<Button>();
                            for (int s = 0; s < allScripts.Length; s++)
                            {
                                if (allScripts[s] != null)
                                {
                                    Button buttonChecked = null;
                                    for (int b = 0; b < hudButtonHit.Count; b++)
                                    {
                                        if (allScripts[s] == hudButtonHit[b].buttonHit && buttonChecked != allScripts[s])
                                        {
                                            allScripts[s].Up();
                                            buttonChecked = allScripts[s];
                                        }
                                        else
                                        {
                                            if(scheme == ControlScheme.Gamepad || scheme == ControlScheme.Mouse || scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse)
                                            {
                                                allScripts[s].OnHoverStart();
                                            }
                                            else
                                            {
                                                allScripts[s].OnHoverEnd();
                                            }
                                        }
                                    }
                                }
                            }                        
                        }
                    }
                    hitButtonOnDown = false;
                    hitHonkerOnDown = false;
                }

                if (inputs[index].type == TouchType.Down)
                {
                    for(int c = 0; c < hudButtonHit.Count; c++)
                    {
                        if(hudButtonHit[c].touchIndex == index)
                        {
                            hudButtonHit.Remove(hudButtonHit[c]);
                        }
                    }

                    if(Physics.Raycast(cam, out hit, 1000, layerMaskButton))
                    {
                        if(!hitHonkerOnDown && scheme == ControlScheme.Gamepad)
                        {
                            Honker honk = hit.collider.gameObject.GetComponent<Honker>();
                            if(honk != null)
                            {
                                honk.Honk();
                            }
                            hitHonkerOnDown = true;
                        }

                        Button[] allScripts = hit.collider.gameObject.GetComponents<Button>();
                        for(int s = 0; s < allScripts.Length; s++)
                        {
                            if(allScripts[s] != null)
                            {
                                allScripts[s].Do();
                                hitButtonOnDown = true;
                                hudButtonHit.Add(new ButtonHitData(allScripts[s],index));
                            }
                        }

                        if(hitButtonOnDown)
                        {
                            return;
                        }
                    }
                }

                if (inputs[index].type == TouchType.Hold)
                {
                    if(Physics.Raycast(cam, out hit, 1000, layerMaskButton))
                    {
                        if(hit.collider.gameObject.layer == 11)
                        {
                            Button[] allScripts = hit.collider.gameObject.GetComponents<Button>();
                            for(int s = 0; s < allScripts.Length; s++)
                            {
                                if(allScripts[s] != null)
                                {
                                    if(allScripts[s].GetAnyTouchCanHold())
                                    {
                                        allScripts[s].Hold();
                                    }
                                    else
                                    {
                                        for(int h = 0; h < hudButtonHit.Count; h++)
                                        {
                                            if(allScripts[s] == hudButtonHit[h].buttonHit)
                                            {
                                                allScripts[s].Hold();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning("Hit a button without a button script: " + hit.collider.name);
                                }
                            }
                            hitButtonOnDown = true;
                        }
                    }
                }

                if(Physics.Raycast(cam, out hit, 1000, layerMaskButton))
                {
                    if (hit.collider.gameObject.layer == 11)
                    {
                        Button[] allScripts = hit.collider.gameObject.GetComponents<Button>();
                        for (int s = 0; s < allScripts.Length; s++)
                        {
                            if (allScripts[s] != null)
                            {
                                allScripts[s].Hover();                                
                            }
                        }
                    }
                }
            }
        }

        lastTouch = inputs[0].type;
        lastTouchPosition = inputs[0].touchPos;

        if(RM.hole == null)
        {
            return;
        }

        //if the intro is still in effect, don't allow the hole to be controlled
        if(RM.levelSettings != null && RM.levelSettings.delayIntro)
        {
            return;
        }

        //the hole is controlled, then we will continue as normal
        cam = activeCamera.ScreenPointToRay(inputs[0].touchPos);
        
        if(_controlHole)
        {
            if(scheme == ControlScheme.Mouse || scheme == ControlScheme.Gamepad)
            {
                if (inputs[0].type == TouchType.Down)
                {
                    if(preSpawn)
                    {
                        //don't do anything because we're just starting the hole movement
                    }
                }
                else if (inputs[0].type == TouchType.Hold)
                {
                }
                else if (inputs[0].type == TouchType.Up)
                {
                    TryLaunch();
                }

                OnHoleDrag(cam, hit);
            }
            else if (scheme == ControlScheme.Tablet || scheme == ControlScheme.Phone || scheme == ControlScheme.PhoneSpoofWithMouse || scheme == ControlScheme.TabletSpoofWithMouse)
            {
                if (inputs[0].type == TouchType.Down)
                {
                    _touchOffset = inputs[0].touchPos - activeCamera.WorldToScreenPoint(RM.holePos);
                    Vector3 adjustedPos = inputs[0].touchPos - _touchOffset;
                    cam = activeCamera.ScreenPointToRay(adjustedPos);
                    
                    if(!preSpawn)
                    {
                        OnHoleStartControl(cam, hit);
                    }
                }
                else if (inputs[0].type == TouchType.Hold && (Input.touchCount <= 0 || !Input.GetTouch(0).Equals(lastDownTouch)))
                {
                    Vector3 adjustedPos = inputs[0].touchPos - _touchOffset;
                    cam = activeCamera.ScreenPointToRay(adjustedPos);

                    if(!preSpawn)
                    {
                        OnHoleDrag(cam, hit);
                    }
                }
                else if(inputs[0].type == TouchType.Tap)
                {
                    TryLaunch();
                }
                else
                {
                    _touchOffset = Vector3.zero;
                    RM.holeMovement.UpdateMoveHole();
                }
            }            
        }
        hitButtonOnDown = false;
        hitHonkerOnDown = false;
    }

    public Vector3 GetLastTouchPosition()
    {
        return lastTouchPosition;
    }

    public TouchType GetLastTouchType()
    {
        return lastTouch;
    }

    private void OnHoleDrag(Ray gameRay, RaycastHit hit)
    {
        bool hitFloatingGround = false;

        RaycastHit groundCheckHit;
        if (Physics.Raycast(gameRay, out hit, 1000, layerMaskSky))
        {
            //Sends a second raycast from the hit point downward to see if there is something underneath us.
            if(Physics.Raycast(hit.point, -Vector3.up, out groundCheckHit, 100, layerMaskGround))
            {
                Vector3 finalPos = hit.point; //Gets the hit point from the first raycast.
                finalPos += hit.normal*RM.holeScale.GetTransformScale();
                RM.holeMovement.UpdateCurrentTarget(finalPos, groundCheckHit.normal); //Pass in that point as the target position.
                hitFloatingGround = true;
            }
        }

        if(!hitFloatingGround)
        {
            if (Physics.Raycast(gameRay, out hit, 1000, layerMaskGround))
            {
                RM.holeMovement.UpdateCurrentTarget(hit.point, hit.normal);
            }
        }
        
        RM.holeMovement.UpdateMoveHole();
    }

    private void OnHoleStartControl(Ray gameRay, RaycastHit hit)
    {
        //This is the function for teleporting the hole with inputs, it's a leftover, so unless we find a reason to teleport the hole, this shouldn't be used.
        Debug.DrawRay(gameRay.origin, gameRay.direction, Color.black, 1f, true);

        if (Physics.Raycast(gameRay, out hit, 1000, layerMaskGround))
        {
            bool isFloating = false;

            if(currentGround == null)
            {
                currentGround = hit.collider.gameObject;
            }

            //if we are in pre-spawn, we want to teleport after we click, not wait for the drag to move the hole closer
            //for the moment we are making the assumption that the teleportation isn't an intended part of gameplay, and landing on this point does not trigger
            //a set
            if(preSpawn)
            {
                RM.holeMovement.TeleportTo(hit.point);

                if(isFloating)
                {
                    RM.holeScale.Reopen();
                }
                else
                {
                    RM.holeScale.StartScaleUp();
                }

                preSpawn = false;
            }
            else
            {
                RM.holeMovement.StartMoveTarget(hit.point);
            }
        }
    }

    private void OnHoleSnap(Ray gameRay, RaycastHit hit)
    {
        if (Physics.Raycast(gameRay, out hit, 1000, layerMaskGround))
        {
            RM.holeMovement.StickToMouse(hit.point);
            RM.holeMovement.UpdateCurrentTarget(hit.point, hit.normal);
        }
    }

    private void TryLaunch()
    {
        //Takes the place of Launch() in HoleMovement
        if (RM.hole != null && RM.abilitiesManager.launchUnlocked && RM.holeContents != null && !RM.pauseMenu.GetIsPaused() && !RM.os1DialogSystem.GetIsDialogSystemRunning() && !RM.holeScale.GetIsHidden() && RM.holeContents.Remove(true, false))
        {
            RM.launchGear.SpinCrank();
        }
    }

    public void SetActiveCamera(Camera c)
    {
        Debug.Log("Active Camera Changed");
        activeCamera = c;
    }

    public void ChangeTargetHole(HoleMovement newPlayerHoleMovement, HoleContents newPlayerHoleContents, HoleScale newPlayerHoleScale, bool isPreSpawn)
    {
        print("setting prespawn to " + isPreSpawn);
        preSpawn = isPreSpawn;
        RM.holeMovement = newPlayerHoleMovement;
        RM.holeContents = newPlayerHoleContents;
        RM.holeScale = newPlayerHoleScale;
    }
}
