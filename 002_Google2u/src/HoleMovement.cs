/*
 * Moves the hole by steering an invisible physics sphere and copying its position onto the hole.
 * Start builds that frictionless sphere, frozen in Y and rotation, on the HoleDriver layer, then
 * teleports everything to the level's opening spot. FixedUpdate chooses the mode from the control
 * scheme: it pulls the sphere toward currentTarget for pointer control or pushes it along
 * camera-relative stick input for a gamepad, scaled by a stun modifier and capped in speed.
 * UpdateCurrentTarget turns pointer drags into targets, and UpdateMoveHole copies the sphere onto
 * the hole and into a short position history. Update runs the stun ramp, snaps the hole to the
 * ground, blends its tint from the ground beneath it and records a trail of waypoints.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles all movement for the hole.
/// </summary>
public class HoleMovement : MonoBehaviour {

    /// <summary>
    /// Time it takes for the hole to reach the current target position in seconds.
    /// </summary>
    public float movementTime;

    /// <summary>
    /// What type of movement is the hole currently doing?
    /// <remarks>
    /// Follow: The hole pursues a physics marker around the ground, using rigidbody wiggling to move.
    /// Direct: The physics marker is pushed around by gamepad input.
    /// </remarks>
    /// </summary>
    public MovementType moveType = MovementType.Direct;
    /// <summary>
    /// Maximum speed the physics marker can travel.
    /// </summary>
    public float maximumSpeed = 20.0f;

    /// <summary>
    /// Current target point of the marker during physics motion.
    /// </summary>
    public Vector3 currentTarget;

    /// <summary>
    /// Pointer position when the drag began; UpdateCurrentTarget subtracts the current pointer from
    /// it to get the drag delta.
    /// </summary>
    Vector3 inputTarget;
    /// <summary>
    /// Hole position when the drag began; the drag delta is applied to it. For example, start
    /// (2,0,3), pointer from (5,0,5) to (6,0,5) gives target (3,0,3).
    /// </summary>
    Vector3 moveStartPos;
    Vector3 lastPosition = new Vector3(0,0,0);
    Vector3 targetOffset;
    /// <summary>
    /// Vertical offset from the ground hit, set to -0.375 in Start, so the hole sits slightly below
    /// the surface.
    /// </summary>
    float heightDif;

    GameObject physicsMover;
    Rigidbody _physRigidbody;

    bool _useRaycastBlocker = false;

    public Renderer holeRenderer;
    Material holeMat;
    public float directMoveSpeed = 5.0f;
    public float directMoveSpeediOS = 10.0f;
    float directSpeedScale = 0.45f;

    /// <summary>
    /// Speed multiplier for both the follow force and the eased position; Update sets it to 1 -
    /// modTimer/modTime while the timer runs, otherwise 1.
    /// </summary>
    float mod = 1;

    public ParticleSystemRenderer holeDragParticleRenderer;
    /// <summary>
    /// Length of the lastPositions ring; GetHoleMovementDirection averages over all five entries.
    /// </summary>
    int numLastPositions = 5;

    Material holeParticleMaterial;
    Color easedColor;

    /// <summary>
    /// Counts down each Update. ResetMod sets it to modTime, ramping mod from 0 to 1 over 2.1 s. A
    /// stun sets it to half, so mod starts at 0.5.
    /// </summary>
    float modTimer = 3;
    float modTime = 2.1f;
    float _physSpeed = 60;
    float _physDrag = 11;
    /// <summary>
    /// Follow-mode distance below which the pull toward the target drops to zero and drag alone
    /// stops the sphere.
    /// </summary>
    float _physStopMovingThreshold = 0.0798f;
    const float _maxVelocity = 17.5f;
    /// <summary>
    /// Extra width on the sphere: its scale is hole scale × 2.15, so it is a little wider than the
    /// hole.
    /// </summary>
    float _physPadding = 0.15f;
    Vector3[] lastPositions;
    /// <summary>
    /// Bit mask for layer 8, the only layer the ground snap and target clamp raycasts hit.
    /// </summary>
    LayerMask layerMaskGround = 1 << 8;
    bool _disableMovement;

    /// <summary>
    /// How many points in the path should we spawn?
    /// </summary>
    List<Vector3> holeWaypoints = new List<Vector3>();
    /// <summary>
    /// Cap on stored waypoints; the oldest is removed once an insert takes the list past it.
    /// </summary>
    int maxWaypoints = 10;

    /// <summary>
    /// How much time passes between waypoint spawns?
    /// </summary>
    float timeBetweenWaypoints = 0.005f;
    /// <summary>
    /// Starts high so the first Update records a waypoint at once.
    /// </summary>
    float waypointTimer = 9999;

    float holeColorSpeed = 3;

    bool _limitVelocity = true;
    const float IPHONE_OFFSET = 1;

    bool updateColor = true;
    ColorUpdate colorUpdateType = ColorUpdate.Averaged;

    void Start () {
        holeMat = holeRenderer.material;
        holeParticleMaterial = holeDragParticleRenderer.material;
        // Runs before the sphere exists and only sets the target to the hole's current position.
        StopMoving();
        heightDif = -0.375f;
        lastPosition = transform.position;

        physicsMover = new GameObject();
        physicsMover.name = "Physics Mover";
        SphereCollider sc = physicsMover.AddComponent<SphereCollider>();
        sc.material = new PhysicMaterial();
        // Zero friction with Minimum combining, so the sphere slides along walls instead of
        // catching on them.
        sc.material.dynamicFriction = 0;
        sc.material.staticFriction = 0;
        sc.material.frictionCombine = PhysicMaterialCombine.Minimum;
        physicsMover.SetLayer((int)CollisionSplineComponent.CollisionLayer.HoleDriver);
        _physRigidbody = physicsMover.AddComponent<Rigidbody>();
        // Height and rotation are frozen, so forces only move the sphere across the ground plane.
        _physRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        _physRigidbody.useGravity = false;

        _physRigidbody.drag = _physDrag;
        _physRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;


        lastPositions = new Vector3[numLastPositions];
        for(int i = 0; i < numLastPositions; i++){
            lastPositions[i] = Vector3.zero;
        }
        if(RM.levelSettings){
            // The level's opening position is 2D; its y is used as world z.
            TeleportTo(new Vector3(RM.levelSettings.holeOpenPosition.x, 0, RM.levelSettings.holeOpenPosition.y));
        }
    }

    public void SetHoleDarkenAmount(float newDarkenAmount){
        Debug.Log("Set hole darken");
        holeMat.SetFloat("_TrimDarkenAmount", newDarkenAmount);
    }

    public Rigidbody GetRigidbody(){
        return _physRigidbody;
    }

    //Fixed the current target so it can't go off of the edge of the screen.
    void FixCurrentTarget(){
        Vector3 sp = RM.mainCamera.WorldToScreenPoint(currentTarget);
        // Keeps the target's screen projection inside the screen's width and height.
        sp.x = Mathf.Clamp(sp.x, 0, Screen.width);
        sp.y = Mathf.Clamp(sp.y, 0, Screen.height);
        RaycastHit hit;

        // Ray through the bottom middle of the screen, used to find the nearest ground point still
        // in view.
        Ray r = RM.mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, 0, 100));

        if(Physics.Raycast(r, out hit, 1000, layerMaskGround)){
            // Screen z is the depth in front of the camera, so the target is never nearer the
            // camera than that bottom-edge ground point.
            sp.z = Mathf.Clamp(sp.z, RM.mainCamera.WorldToScreenPoint(hit.point).z, float.PositiveInfinity);
        }

        currentTarget = RM.mainCamera.ScreenToWorldPoint(sp);
    }

    /// <summary>
    /// Temporarily slow down the hole.
    /// </summary>
    public void UpdateStunMovement(){
        // Half the full time, so mod drops to 0.5 at once and climbs back to 1 over about 1.05 s.
        modTimer = modTime * 0.5f;
    }

    public void ResetMod(){
        modTimer = modTime;
    }

    public void DisableMovement(bool b){
        _disableMovement = b;
        physicsMover.GetComponent<Rigidbody>().isKinematic = b;
    }

    public bool GetDisableMovement(){
        return _disableMovement;
    }

    void Update () {
        if(modTimer > 0){
            modTimer -= 1 * Time.deltaTime;
            // For example, modTimer 1.05 with modTime 2.1 gives mod 0.5.
            mod = 1 - (modTimer / modTime);
        }else{
            mod = 1;
            modTimer = 0;
        }

        // Runs after UpdateMoveHole has copied the sphere's position, and replaces only the
        // height.
        FixToGround();
        
        if(updateColor){
            UpdateHoleColor();
        }

        UpdateHoleWaypoints();
    }

    void UpdateHoleWaypoints(){
        // After an insert the timer is reset to 0, so the next frame only adds deltaTime. At frame
        // times above 0.005 s, a waypoint is therefore added every second frame.
        if(waypointTimer > timeBetweenWaypoints){
            // Newest waypoint goes to index 0, so index order is most recent first.
            holeWaypoints.Insert(0, RM.holePos);
            if(holeWaypoints.Count > maxWaypoints){
                holeWaypoints.RemoveAt(maxWaypoints);
            }
            waypointTimer = 0;
        }else{
            waypointTimer += 1 * Time.deltaTime;
        }
    }

    /// <summary>
    /// Returns the live list, which this class keeps changing.
    /// </summary>
    public List<Vector3> GetHoleWaypoints(){
        return holeWaypoints;
    }

    public Vector3 GetHoleWaypoint(int index){
        // Indices past the end fall back to the hole's current position instead of throwing.
        if(holeWaypoints != null && holeWaypoints.Count > index){
            return holeWaypoints[index];
        }
        return RM.holePos;
    }

    public enum MovementType{
        Follow,
        Direct
    };

    void UpdateHoleColor(){
        if(colorUpdateType == ColorUpdate.SinglePoint){
            RaycastHit hit;
            Ray r = new Ray(transform.position + Vector3.up * 3, Vector3.down);
            if(Physics.Raycast(r, out hit, 5, 1 << 8, QueryTriggerInteraction.Ignore)){
                Color c = Color.white;
                int submesh = GetHitSubmesh(hit);
                // A -1 submesh leaves the sample white.
                if(submesh >= 0){
                    Material m = hit.collider.GetComponent<Renderer>().materials[submesh];
                    c = m.GetColor("_Color");
                }

                Color lerpedColor = Color.Lerp(holeMat.GetColor("_BaseColor"), c, holeColorSpeed * Time.deltaTime);
                holeMat.SetColor("_BaseColor", lerpedColor);
                holeParticleMaterial.SetColor("_Color", lerpedColor);
            }
        }else if(colorUpdateType == ColorUpdate.Averaged){
            // Four samples spaced 90 degrees apart on a circle whose radius is the hole's scale.
            // Each is cast from 3 units up, for 5 units down, onto ground layer 8.
            float sampleCount = 4;
            
            float angle = 2 * Mathf.PI / sampleCount;


            Vector3 origin = transform.position + Vector3.up * 3;
            float len = RM.holeScale.GetTransformScale();
            List<Color> c = new List<Color>();
            for (int i = 0; i < sampleCount; i ++)
            {
                float x = angle * i;
                float newX = origin.x + len * Mathf.Cos(x);
                float newZ = origin.z + len * Mathf.Sin(x);

                Vector3 pos = origin;
                pos.x = newX;
                pos.z = newZ;

                RaycastHit hit;
            Ray r = new Ray(pos, Vector3.down);

                if(Physics.Raycast(r, out hit, 5, 1 << 8, QueryTriggerInteraction.Ignore)){
                    Color col = Color.white;
                    int submesh = GetHitSubmesh(hit);
                    if(submesh >= 0){
                        Material m = hit.collider.GetComponent<Renderer>().materials[submesh];
                        // Materials can offer a colour meant for the hole; otherwise their main
                        // colour is used.
                        if(m.HasProperty("_ColorForHole")){
                            col = m.GetColor("_ColorForHole");
                        }else{
                            col = m.GetColor("_Color");
                        }

                    }

                    c.Add(col);
                }
            }

            Color averaged = Color.black;
            // Only rays that hit count; if none hit, the current base colour is kept, so the tint
            // holds steady.
            if(c.Count > 0){
                for(int i = 0; i < c.Count; i++){
                    averaged += c[i];
                }

                averaged *= (1.0f/c.Count);
            }else{
                averaged = holeMat.GetColor("_BaseColor");
            }

            Color prevColor = holeMat.GetColor("_BaseColor");
            prevColor.ClampColorFix();
            // The blend factor is per frame: 3 × 0.016 s ≈ 0.05, so each frame moves about 5% of
            // the way to the ground colour.
            easedColor = Color.Lerp(prevColor, averaged, holeColorSpeed * Time.deltaTime);
            holeMat.SetColor("_BaseColor", easedColor);
            holeParticleMaterial.SetColor("_Color", easedColor);
        }

        if(RM.holeContents.GetFire()){
            // Burn is set only inside this method, so it stops updating after SetHoleColor turns
            // colour updates off.
            holeMat.SetFloat("_BurnAmount", 1);
        }else{
            holeMat.SetFloat("_BurnAmount", 0);
        }
    }

    public Color GetCurrentColor(){
        return easedColor;
    }

    /// <summary>
    /// Gives the hole a fixed colour; the ground no longer tints it.
    /// </summary>
    public void SetHoleColor(Color c){
        // Turns off UpdateHoleColor as a whole, so the ground tint and the burn amount both stop
        // updating.
        updateColor = false;
        easedColor = c;
        holeMat.SetColor("_BaseColor", c);
        holeParticleMaterial.SetColor("_Color", c);
    }

    //Returns the index of the submesh of the object the hole hit.
    public int GetHitSubmesh(RaycastHit hitInfo) {
        MeshCollider collider = hitInfo.collider as MeshCollider;
        // Hits on colliders that are not mesh colliders always count as submesh 0.
        if (collider == null){ return 0;}
 
        Mesh mesh = collider.sharedMesh;
        if(mesh.subMeshCount > 1){
            int totalIndxs = 0;
             // Unwrap the mesh to get triangle indexes per submesh

            for (int s = 0; s < mesh.subMeshCount; s++) {
                // The hit's triangle index counts across all submeshes, so the loop adds up
                // triangle counts until it passes it. With 10 and 6 triangles, index 12 passes 10
                // and falls under 16, giving submesh 1. An index past the total gives -1.
                int[] cur_s_idxs = mesh.GetTriangles(s);
                totalIndxs += cur_s_idxs.Length/3;
                if(hitInfo.triangleIndex < totalIndxs)
                {
                    return s;
                }
               
            }
            return -1;
        }else{
            return 0;
        }
    }

    void FixedUpdate(){
        // Re-checked every physics step, so switching between pointer and gamepad changes the mode
        // at once.
        if(RM.raycast.scheme == HolePositionRaycast.ControlScheme.Gamepad){
            moveType = MovementType.Direct;
        }else{
            moveType = MovementType.Follow;
        }

        // Keeps the sphere's size in step with the hole's current scale.
        physicsMover.transform.localScale = Vector3.one * RM.holeScale.GetTransformScale()  * (2 + _physPadding);

        if(moveType == MovementType.Follow){
            
            float dist = Vector3.Distance(physicsMover.transform.position, currentTarget);
            float endSpeed = _physSpeed;

            if(dist < _physStopMovingThreshold){
                endSpeed = 0;
            }
            // The pull grows with distance, like a spring: 2 units away at speed 60 and mod 1
            // gives an acceleration of 120 toward the target.
            Vector3 force = (currentTarget - physicsMover.transform.position) * endSpeed * mod;
            _physRigidbody.AddForce(force, ForceMode.Acceleration);
        }else if(moveType == MovementType.Direct){
            Vector3 camToHoleDir = transform.position - RM.mainCameraHolder.transform.position;
            Debug.DrawRay(RM.mainCameraHolder.transform.position, camToHoleDir, Color.blue, 0.1f);
            Debug.DrawRay(transform.position, Vector3.up);
            // The dot product with up is the camera's elevation seen from the hole, so this term
            // is 0 with the camera straight overhead and near 1 when it is low. Forward and back
            // input is then boosted by up to double.
            float dot = 1.0f - Vector3.Dot(-camToHoleDir.normalized, Vector3.up);
            
            float movX = RM.bindings.playerActions.Move.X;
            float movZ = RM.bindings.playerActions.Move.Y * (1.0f + dot);
            //Normalize movement to prevent faster diagonal movement.
            float diminisher = (movX != 0 && movZ != 0)? 0.7071f : 1;

            float moveSpeedMod = 1;

            if(RM.levelSettings != null){
                moveSpeedMod = RM.levelSettings.GetHoleSpeedModifier();
            }

            Vector3 newTarget = Vector3.zero;
            // Larger holes move faster: at transform scale 2 the multiplier is 1 + 0.45 × 2 = 1.9.
            newTarget.x = movX * diminisher * directMoveSpeed * moveSpeedMod * (1 + (directSpeedScale * RM.holeScale.GetTransformScale()));
            newTarget.z = movZ * diminisher * directMoveSpeed * moveSpeedMod * (1 + (directSpeedScale * RM.holeScale.GetTransformScale()));
            
            Vector3 forward =  RM.mainCameraHolder.TransformDirection(Vector3.forward);
            forward.y = 0;
            forward = forward.normalized;
            // Forward turned 90 degrees about Y: forward (0,0,1) gives right (1,0,0).
            Vector3 right = new Vector3(forward.z, forward.y, -forward.x);
            newTarget = (forward * newTarget.z) + (right * newTarget.x); //Maintain forward based off the camera rotation.
            // Each unit of stored gamepad sensitivity adds 25% to the push.
            newTarget *= 1 + (DataManager.GetGamepadSensitivity() * 0.25f);
            _physRigidbody.AddForce(newTarget, ForceMode.Acceleration);   
        }

        if(_limitVelocity){
            // The cap applies in both modes, after the force is added.
            _physRigidbody.velocity = Vector3.ClampMagnitude(_physRigidbody.velocity, _maxVelocity);
        }
    }

    public void UpdateMoveHole(){
        // With movement off, the hole and its position history stay unchanged.
        if(_disableMovement){
            return;
        }
        
        if(_useRaycastBlocker){
            Vector3 hitNormalRay = Vector3.zero;
            float shortestRayDist = float.PositiveInfinity;
            Vector3 rayDir = Vector3.zero;
            // Twenty-four rays, one every 15 degrees, are cast from the target out to hole scale +
            // 0.2, looking for the nearest HoleBlocker hit.
            float radius = RM.holeScale.GetTransformScale() + 0.2f;
            int numRaysForSpawn = 24;
            float angle = 2 * Mathf.PI / numRaysForSpawn;
            for (int i = 0; i < numRaysForSpawn; i ++)
            {
                float x = angle * i;
                float newX = currentTarget.x + radius * Mathf.Cos(x);
                float newZ = currentTarget.z + radius * Mathf.Sin(x);

                Vector3 pos = currentTarget;
                pos.x = newX;
                pos.z = newZ;
                Vector3 normalRay = (pos - currentTarget).normalized;
                
                
                Debug.DrawRay(currentTarget, normalRay * radius, Color.blue);
            

                RaycastHit backHitCheck;
                Ray r = new Ray(currentTarget, normalRay);

                if(Physics.Raycast(r, out backHitCheck, radius, 1 << (int)CollisionSplineComponent.CollisionLayer.HoleBlocker, QueryTriggerInteraction.Ignore)){
                    Debug.DrawRay(backHitCheck.point, Vector3.up, Color.red);
                    float dist = Vector3.Distance(backHitCheck.point, r.origin);
                    if(dist < shortestRayDist){
                        shortestRayDist = dist;
                        hitNormalRay = backHitCheck.point;
                        rayDir = normalRay;
                    }
                }
            }

            if(hitNormalRay != Vector3.zero){
                // Negative when a blocker is inside the radius, so the target moves back along
                // that ray. A hit at 0.5 with radius 1.2 moves it 0.7 away, leaving the blocker
                // exactly at the radius.
                float distanceFromWall = shortestRayDist - radius;
                currentTarget += rayDir * distanceFromWall;
            }
        }
       
        
        // The hole takes the sphere's position directly; FixToGround later corrects the height.
        transform.position = physicsMover.transform.position;
        lastPosition = transform.position;
        
        // Walks from the end so each entry moves back one slot before it is overwritten; index 0
        // gets the newest position.
        for(int i = (numLastPositions - 1); i >= 0; i--){
            if(i > 0){
                lastPositions[i] = lastPositions[i - 1];
            }else{
                lastPositions[i] = lastPosition;
            }
        }
    }

    public Vector3 GetHoleMovementDirection(){
        Vector3 averagedPositions = Vector3.zero;
        for(int i = 0; i < numLastPositions; i++){
            averagedPositions += lastPositions[i];
        }
        averagedPositions = new Vector3(averagedPositions.x/numLastPositions, averagedPositions.y/numLastPositions, averagedPositions.z/numLastPositions);

        // Points from the recent average to the current position. It is the zero vector when the
        // hole has not moved over the last five updates.
        return (transform.position - averagedPositions).normalized;
    }

    public Vector3 GetEasedPosition(){
        Vector3 pos = physicsMover.transform.position;
        // Only x and z are eased from the hole toward the sphere; the step scales with
        // movementTime, mod and frame time. The height stays the sphere's.
        pos.x = TorvaBexEasing.EaseOutQuad(transform.position.x, pos.x, movementTime * mod * Time.deltaTime);
        pos.z = TorvaBexEasing.EaseOutQuad(transform.position.z, pos.z, movementTime * mod * Time.deltaTime);
        return pos;
    }

    //Adjusts the height of the hole so it always sits on the ground.
    void FixToGround(){
        Vector3 start = transform.position;
        start.y += 2;
        Vector3 dir = -Vector3.up;
        RaycastHit hit;
        // Casts from 2 units above down to 100 units on the ground layer, so small rises in the
        // ground are still found.
        if(Physics.Raycast(start, dir, out hit, 100, layerMaskGround)){
            float physicsBasedHeightFix = hit.point.y + heightDif;
            Vector3 newPos = new Vector3(transform.position.x, physicsBasedHeightFix, transform.position.z);
            transform.position = newPos;
        }else{
            // Off the ground, the hole goes back to its last copied position rather than floating.
            transform.position = lastPosition;
        }
    }

    public void UpdateCurrentTarget(Vector3 p, Vector3 normal){
        targetOffset = inputTarget - p;
        // The target moves by the same amount as the pointer, relative to where both started.
        currentTarget = moveStartPos - targetOffset;

        if(_disableMovement){
            // With movement off, the target stays where the hole last was.
            currentTarget = lastPosition;
        }
        FixCurrentTarget();  
    }

    public void StickToMouse(Vector3 p){
        // Both anchors are the same point, so the next UpdateCurrentTarget with pointer q gives a
        // target of exactly q: the hole chases the pointer directly.
        moveStartPos = p;
        inputTarget = p;
    }

    public void SetCurrentTarget(Vector3 p){
        currentTarget = p;
    }

    public void StartMoveTarget(Vector3 p){
        inputTarget = p;
        // The drag is measured from the hole's current spot, so the hole does not jump to the
        // pointer.
        moveStartPos = transform.position;
        currentTarget = moveStartPos;
    }

    /// <summary>
    /// Warps the hole to a new position.
    /// </summary>
    /// <param name="newPos">Position to warp the hole to.</param>
    public void TeleportTo(Vector3 newPos){
        ParticleSystem dust = holeDragParticleRenderer.GetComponent<ParticleSystem>();
        // Restarting the dust clears particles from the old spot.
        dust.Stop();
        dust.Play();
        // Sphere, target and hole all move together, so FixedUpdate does not pull the hole back
        // toward the old target.
        physicsMover.transform.position = newPos;
        currentTarget = newPos;
        transform.position = newPos;
    }

    /// <summary>
    /// Stops the hole from moving.
    /// </summary>
    public void StopMoving(){
        // The follow pull drops to zero once the sphere reaches this point, so drag brings it to
        // rest.
        currentTarget = transform.position;
    }

    enum ColorUpdate{
        SinglePoint,
        Averaged
    };

}
