/*
 * Static helpers on a MonoBehaviour, with no shared state between them. They cover gizmo drawing
 * (circles, arrows and a camera frustum built on Plane3Intersect), vector math, and spawning and
 * naming objects. They also compute time-driven sine and Perlin offsets that read Time.time and so
 * change with each call, apply explosion impulses to rigidbodies, and do localization lookups.
 * GetGroundColor raycasts down onto layer 8 and uses GetHitSubmesh to pick which material's color
 * to return. The drawing helpers use Gizmos, so they only take effect when called from gizmo
 * callbacks such as OnDrawGizmos.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

using Sirenix.OdinInspector;

public class Utils : MonoBehaviour {
    /// <summary>
    /// C# remainder keeps the sign of the dividend, so odd negatives give -1 (for example -3 % 2 ==
    /// -1); testing != 0 rather than == 1 keeps negatives correct.
    /// </summary>
    public static bool IsOdd(int value) {
        return value % 2 != 0;
    }

    /// <summary>
    /// Returns the nearest tagged object other than source, or null for an empty tag or no
    /// candidate; with ignoreChildren, descendants of source are skipped too.
    /// </summary>
    public static Transform FindClosestTransformWithTag(Transform source, string tag, bool ignoreChildren = false) {
        if (tag == string.Empty) {
            return null;
        }

        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
        GameObject closest = null;
        float distance = float.PositiveInfinity;
        Vector3 position = source.position;
        // Squared distances keep the same ordering as real distances without a square root; the
        // strict < keeps the first-found object on ties.
        foreach (GameObject go in gameObjects) {
            if (ignoreChildren && go.transform.IsChildOf(source)) {
                continue;
            }

            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance && !Equals(source.gameObject, go)) {
                closest = go;
                distance = curDistance;
            }
        }
        if (closest != null) {
            return closest.transform;
        }

        return null;
    }

    /// <summary>
    /// Loads the asset at path under a Resources folder, instantiates it, optionally parents it,
    /// and renames it so it doesn't carry Unity's "(Clone)" suffix.
    /// </summary>
    public static GameObject CreateObjectFromResources(string path, string name, Transform parent = null) {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;

        // set parent
        if (parent != null) {
            // Assigning transform.parent keeps the object's world position, rotation and scale,
            // unlike InstantiateUI below.
            go.transform.parent = parent;
        }

        // set name
        go.name = name;

        return go;
    }

    public static GameObject InstantiateUI(GameObject obj, string name, Transform parent = null) {
        GameObject go = Instantiate(obj) as GameObject;
        
        // set parent
        if (parent != null) {
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent instead of preserving its world placement.
            go.transform.SetParent(parent, false);
        }

        // set name
        go.name = name;

        // return just in case
        return go;
    }

    public static int GetRandomSignInt() {
        // Random.value lies in [0,1], so the cast gives 0, 1 or 2 and the subtraction -1, 0 or 1;
        // OR with 1 turns 0 into 1 and leaves -1 and 1 as they are. So 0.3 gives -1, 0.7 gives 1,
        // and 1.0 gives 1, and the result is only ever -1 or 1.
        return ((int)(Random.value * 2) - 1) | 1;
    }

    public static float ScaleFloatToRange(float value, float min, float max) {
        // Maps value linearly so that min becomes 0 and max becomes 1, without clamping: value 15
        // with min 10 and max 20 gives 0.5, and value 25 gives 1.5.
        return (value - min) / (max - min);
    }

    /// <summary>
    /// Draws a circle in the XZ plane around center from line segments 0.1 radians apart, about 63
    /// points.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius) {
        Vector3 orig = new Vector3();
        Vector3 prev = new Vector3(-1, -1, -1);
        int idxStep = 0;

        for (float step = 0; step < Mathf.PI * 2; step += 0.1f) {
            float x = radius * Mathf.Cos(step);
            float y = radius * Mathf.Sin(step);
            Vector3 next = center + new Vector3(x, 0, y);

            // prev starts at the (-1,-1,-1) sentinel, so no segment is drawn for the first point;
            // that first point is stored in orig so the last line can close the loop back to it.
            if (prev != new Vector3(-1, -1, -1)) {
                Gizmos.DrawLine(prev, next);
            }
            if (idxStep == 0) {
                orig = next;
            }
            prev = next;
            ++idxStep;
        }

        Gizmos.DrawLine(prev, orig);
    }

    public static void DrawArrowRay(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20f) {
        Gizmos.DrawRay(pos, direction);
        // LookRotation turns local forward onto direction; the extra 180 ± angle yaw turns that
        // forward back toward the shaft, tilted by arrowHeadAngle either side, giving the two
        // barbs of the head.
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180f + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180f - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
    }

    /// <summary>
    /// Same arrowhead construction as DrawArrowRay, but given start and end points; the head is
    /// drawn at endPos.
    /// </summary>
    public static void DrawArrowLine(Vector3 pos, Vector3 endPos, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20f) {
        Vector3 direction = endPos - pos;
        Gizmos.DrawLine(pos, endPos);
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180f + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180f - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(endPos, right * arrowHeadLength);
        Gizmos.DrawRay(endPos, left * arrowHeadLength);
    }

    /// <summary>
    /// Concatenates the numbers with no separator, so {1, 23} gives "123" and the original split
    /// can't be recovered unless every entry is a single digit.
    /// </summary>
    public static string IntArrayToString(int[] array){
        string result = string.Empty;
        for (int i = 0; i < array.Length; ++i)
        {
            result += array[i].ToString();
        }

        Debug.Log("Made string: " + result);
        return result;
    }

    /// <summary>
    /// Parses each character as its own digit, so "123" gives {1, 2, 3}; any character int.Parse
    /// can't read on its own, such as '-' or a letter, throws a FormatException.
    /// </summary>
    public static int[] StringToIntArray(string s){
        int strLen = s.Length;
        int[] intArray = new int[strLen];
        char[] charArray = s.ToCharArray();

        for(int i = 0; i < strLen; ++i ) {
            intArray[i] = int.Parse(charArray[i].ToString());
        }

        return intArray;
    }

    
    /*
     * Calculate the force for a projectile object to reach the target based on a velocity guess.
     * 
     * The calculation results in a correct trajectory if the velocity we pass in is the magnitude
     * of the last returned vector from this function. When we call the function again the
     * origin and target vectors might have changed but the velocity guess stays the same. In the case
     * where the velocity is still the same as the last time we called the function the resulting
     * trajectory will remain unchanged, thus updates. Otherwise a recalculation will be performed.
     * 
     * 
     * Derivation:
     * 
     * x = horizontal distance (magnitude without height)
     * y = height (- == down, + == up)
     * t = time
     * 
     * We can split up the vertical (y) and horizontal movement (x)
     * 
     * y = v_y * t + 0.5 * a * t²
     * y = v_y * t + 0.5 * a * t²       ; v_y is the vertical velocity at start, in this case 0
     * y = 0.5 * a * t²
     * y / (0.5 * a) = t²               ; sqrt
     * sqrt(y / (0.5 * a)) = t
     * 
     * 
     * x = v_x * t                      ; v_x is the horizontal velocity at start
     * x = v_x * sqrt(y / (0.5 * a))
     * x / sqrt(y / (0.5 * a)) = v_x
     */
    public static Vector3 CalculateForceToPosition(Vector3 origin, Vector3 target, float timeToTarget) {
        // Treats timeToTarget as the flight time. Horizontal speed is distance / t. Vertical speed
        // solves dy = v_y t - 0.5 g t² for v_y, with gravity taken as pointing straight down at
        // Physics.gravity's magnitude. For example, origin (0,0,0), target (10,0,0), t = 2 and g =
        // 9.81 give (5, 9.81, 0). The result is a velocity, independent of mass.
        Vector3 diff = target - origin;
        Vector3 horizDiff = diff;
        horizDiff.y = 0;

        float diffY = diff.y;
        float diffX = horizDiff.magnitude;

        float time = timeToTarget;
        float vertVelocity = diffY / time + 0.5f * Physics.gravity.magnitude * time;
        float horizVelocity = diffX / time;

        Vector3 newVelocity = horizDiff.normalized;
        newVelocity *= horizVelocity;
        newVelocity.y = vertVelocity;
        
        return newVelocity;
    }

    /// <summary>
    /// Each call moves origCam a fraction Time.deltaTime * easeSpeed of the remaining gap toward
    /// targetCam, so it must run every frame. With deltaTime 0.02 and speed 5 it closes 10% per
    /// frame; Lerp and Slerp clamp the fraction, so a product of 1 or more snaps straight to the
    /// target.
    /// </summary>
    public static void EaseCam(ref Camera origCam, Camera targetCam, float easeSpeed) {
        origCam.transform.position = Vector3.Lerp(origCam.transform.position, targetCam.transform.position, Time.deltaTime * easeSpeed);
        origCam.transform.rotation = Quaternion.Slerp(origCam.transform.rotation, targetCam.transform.rotation, Time.deltaTime * easeSpeed);
        origCam.fieldOfView = Mathf.Lerp(origCam.fieldOfView, targetCam.fieldOfView, Time.deltaTime * easeSpeed);
    }

    public static void DrawFrustum(Camera cam) {
        Vector3[] nearCorners = new Vector3[4];
        Vector3[] farCorners = new Vector3[4];
        // CalculateFrustumPlanes returns left, right, bottom, top, near, far. Swapping indices 1
        // and 2 gives the order left, bottom, right, top, so planes i and (i+1)%4 are neighbours
        // whose intersection with the near or far plane is a corner. Without the swap, left and
        // right would be paired and give no corner.
        Plane[] camPlanes = GeometryUtility.CalculateFrustumPlanes(cam);
        Plane temp = camPlanes[1];
        camPlanes[1] = camPlanes[2];
        camPlanes[2] = temp;

        for (int i = 0; i < 4; ++i) {
            nearCorners[i] = Plane3Intersect(camPlanes[4], camPlanes[i], camPlanes[(i + 1) % 4]);
            farCorners[i] = Plane3Intersect(camPlanes[5], camPlanes[i], camPlanes[(i + 1) % 4]);
        }

        // Draws the near rectangle, the far rectangle and the four edges joining matching corners.
        for (int i = 0; i < 4; ++i) {
            Gizmos.DrawLine(nearCorners[i], nearCorners[(i + 1) % 4]);
            Gizmos.DrawLine(farCorners[i], farCorners[(i + 1) % 4]);
            Gizmos.DrawLine(nearCorners[i], farCorners[i]);
        }
    }

    /// <summary>
    /// Solves for the point lying on all three planes, each taken as normal·x + distance = 0; the
    /// denominator is zero when the planes don't meet in a single point.
    /// </summary>
    public static Vector3 Plane3Intersect(Plane p1, Plane p2, Plane p3) {
        return (-p1.distance * Vector3.Cross(p2.normal, p3.normal) +
               -p2.distance * Vector3.Cross(p3.normal, p1.normal) +
               -p3.distance * Vector3.Cross(p1.normal, p2.normal)) /
        (Vector3.Dot(p1.normal, Vector3.Cross(p2.normal, p3.normal)));
    }
     
    /// <summary>
    /// Treats both inputs as infinite lines and returns the point on each that is closest to the
    /// other. Returns false, with both outs left at zero, when the lines are parallel or a
    /// direction is zero, because then d = a*e - b*b is 0.
    /// </summary>
    public static bool ClosestPointsOnTwoLines(out Vector3 closestPointLine1, out Vector3 closestPointLine2, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2){

        closestPointLine1 = Vector3.zero;
        closestPointLine2 = Vector3.zero;

        float a = Vector3.Dot(lineVec1, lineVec1);
        float b = Vector3.Dot(lineVec1, lineVec2);
        float e = Vector3.Dot(lineVec2, lineVec2);

        float d = a*e - b*b;

        //lines are not parallel
        if(d != 0.0f){

            Vector3 r = linePoint1 - linePoint2;
            float c = Vector3.Dot(lineVec1, r);
            float f = Vector3.Dot(lineVec2, r);

            // s and t solve the two conditions that the connecting segment is perpendicular to
            // both lines, by Cramer's rule over the dot products.
            float s = (b*f - c*e)/d;
            float t = (a*f - c*b)/d;

            closestPointLine1 = linePoint1 + lineVec1 * s;
            closestPointLine2 = linePoint2 + lineVec2 * t;

            return true;
        }
        else{
            return false;
        }
    }

    /// <summary>
    /// Moves from origin along direction by dist scaled by |sin| times amount, so the point bounces
    /// between origin and one side and never goes behind it. The offset is then scaled again by
    /// TorvaBexEasing.EaseInQuad(0, 1, amount), and seed shifts the phase.
    /// </summary>
    public static Vector3 GetSineOffsetPosition(Vector3 origin, Vector3 direction, float dist, float omega, float amount = 1f, float seed = 0f) {
        Vector3 target = origin;
        float dynDist = dist * Mathf.Abs(Mathf.Sin(omega * (seed + Time.time)) * amount);
        target += direction * dynDist * TorvaBexEasing.EaseInQuad(0f, 1f, amount);
        return target;
    }

    public static float GetSineValue(float omega, bool clamped, float amount = 1f, float seed = 0f) {
        float result = Mathf.Sin(omega * (seed + Time.time)) * amount;
        if (clamped) {
            // Only maps to exactly [0,1] when amount is 1; amount 0.5 gives [0.25, 0.75].
            result = 0.5f * (1 + result);   //transform from [-1,1] to [0,1]
        }
        return result;
    }

    public static Vector3 GetShakeOffsetPosition(Vector3 origin, float dist, float omega, float amount = 1f, float seed = 0f) {
        Vector3 target = Vector3.zero;
        float time = Time.time * omega;
         // The Perlin vector is centered on zero, so the shake goes both ways around origin;
         // amount is clamped to [0,1] and scales the offset linearly.
         Vector3 pVector = GetPerlinNoiseVector3(time, seed) * dist;
       target = origin + Vector3.Lerp(Vector3.zero, pVector, Mathf.Clamp01(amount));
        return target;
    }

    public static Vector3 GetPerlinNoiseVector3(float time, float seed) {
        // Offsetting the seed by 100 and 200 samples three separate rows of noise, so the axes
        // don't move in lockstep; subtracting from 0.5 centers each component on zero.
        return new Vector3(0.5f - Mathf.PerlinNoise(time, seed), 0.5f - Mathf.PerlinNoise(time, seed + 100), 0.5f - Mathf.PerlinNoise(time, seed + 200));
    }

    public static Vector3 GetPerlinNoiseVector3Abs(float time, float seed) {
        // Unlike GetPerlinNoiseVector3, the raw noise values are kept, so each component stays
        // around [0,1] instead of being centered.
        return new Vector3( Mathf.PerlinNoise(time, seed), Mathf.PerlinNoise(time, seed + 100), Mathf.PerlinNoise(time, seed + 200));
    }

    public static float GetRendererSizeByTransform(Transform t) {
        // Returns the diagonal length of the world-space bounds of the first Renderer found on t
        // or its children.
        return t.GetComponentInChildren<Renderer>().bounds.size.magnitude;
    }

    public static void DrawText(GUISkin guiSkin, string text, Vector3 position, Color? color = null, int fontSize = 0, float yOffset = 0f) {
    }

    public static void ExplodeRigidbodies(Vector3 origin, Rigidbody[] objects, float explosionForce, bool destroyJoints) {
        // Null entries are skipped, which lets the Transform overload pass through objects that
        // lack a Rigidbody.
        for (int i = 0; i < objects.Length; ++i) {
            if (objects[i] == null) {
                continue;
            }
            if (destroyJoints) {
                Joint joint = objects[i].GetComponent<Joint>();
                // GetComponent returns a single Joint, so only one joint per body is removed.
                Destroy(joint);
            }

            // enable rigidbody movement
            objects[i].isKinematic = false;

            // unparent
            objects[i].transform.SetParent(null);

            // calculate direction from origin to center of object
            Vector3 direction = (objects[i].transform.position - origin).normalized;

            // boom!
            objects[i].AddForce(direction * explosionForce, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Gathers each transform's Rigidbody, warns for any that lack one, and passes the array with
    /// those null slots to the overload above, which skips them.
    /// </summary>
    public static void ExplodeRigidbodies(Vector3 origin, Transform[] objects, float explosionForce, bool destroyJoints) {
        Rigidbody[] rbodies = new Rigidbody[objects.Length];
        for (int i = 0; i < objects.Length; ++i) {
            rbodies[i] = objects[i].GetComponent<Rigidbody>();
            if (rbodies[i] == null) {
                Debug.LogWarning(objects[i].name + " does not have a rigidbody");
            }
        }

        ExplodeRigidbodies(origin, rbodies, explosionForce, destroyJoints);
    }

    // combines the local mesh bounds of all child mesh filters
    public static Bounds RecursiveMeshBB(GameObject go) {
        MeshFilter[] filters = go.GetComponentsInChildren<MeshFilter>();

        if (filters.Length > 0) {
            Bounds localBounds = filters[0].sharedMesh.bounds;

            for (int i = 1; i < filters.Length; ++i) {
                localBounds.Encapsulate(filters[i].sharedMesh.bounds);
            }
            return localBounds;
        } else {
            return new Bounds();
        }
    }

    public static void ReloadScene(){
        // Single mode unloads every other loaded scene and loads the active one again by build
        // index.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

    // Makes Color transparent
    public static Color MakeColorClear(Color c) {
        // Color is a struct, so only this copy changes and the caller's color keeps its alpha.
        c.a = 0f;
        return c;
    }

    /// <summary>
    /// Each overload converts its value to a string and hands it to the string overload, which logs
    /// name and value with a space, for example "speed 3.5".
    /// </summary>
    public static void LogValue(string name, float v){
        LogValue(name, v.ToString());
    }
    public static void LogValue(string name, int v){
        LogValue(name, v.ToString());
    }
    public static void LogValue(string name, Vector3 v){
        LogValue(name, v.ToString());
    }
    public static void LogValue(string name, string value){
        Debug.Log(name + " " + value);
    }
    
    /// <summary>
    /// The components are Euler angles in degrees.
    /// </summary>
    public static Quaternion V3Q(Vector3 v3) {
        return Quaternion.Euler(v3);
    }
    public static Quaternion V3Q(float x, float y, float z) {
        return Quaternion.Euler(new Vector3(x, y, z));
    }
    
    // retrieves the string with the given id
    // only works with I2 string localization.
    public static string GetLoc(string id){
      return  I2.Loc.ScriptLocalization.Get(id);
    }

    /// <summary>
    /// The fallback only covers a null or empty id; for any other id, whatever the lookup returns
    /// is passed back, even if the lookup finds nothing.
    /// </summary>
    public static string GetLoc(string id, string fallback) {
        if (id != null && id != string.Empty) {
            return GetLoc(id);
        }
        return fallback;
    }


    // calculates the color for the given position based on the material color of the ground:

    public static Color GetGroundColor(Vector3 position)
    {
        // Pinning y to 1 puts the ray start at y = 4; the 5-unit cast then reaches y = -1. It only
        // hits layer 8 and ignores triggers.
        position.y = 1;
        RaycastHit hitInfo;
        Ray ray = new Ray(position + (Vector3.up * 3), Vector3.down);
        if (Physics.Raycast(ray, out hitInfo, 5, 1 << 8, QueryTriggerInteraction.Ignore))
        {
            Color tempColor = Color.white;
            // A hit defaults to white, which is kept when no submesh matches (-1); the color is
            // read from the material's _Color property. A miss returns magenta.
            int submesh = GetHitSubmesh(hitInfo);
            if (submesh >= 0)
            {
                Material material = hitInfo.collider.GetComponent<Renderer>().materials[submesh];
                tempColor = material.GetColor("_Color");
            }
            return tempColor;
        }

        return Color.magenta;
    }
    /// <summary>
    /// Returns 0 for non-mesh colliders and single-submesh meshes; otherwise finds the submesh that
    /// holds the hit triangle, or -1 if none does.
    /// </summary>
    public static int GetHitSubmesh(RaycastHit hitInfo)
    {
        MeshCollider meshCollider = hitInfo.collider as MeshCollider;
        if (meshCollider == null)
        {
            return 0;
        }
        if (meshCollider.sharedMesh.subMeshCount > 1)
        {
            // get the submesh index that was hit by the raycast (see: http://answers.unity3d.com/questions/246676/which-material-of-a-multimaterial-mesh-has-been-h.html)
            int previousTriangleCount = 0;
            for (int k = 0; k < meshCollider.sharedMesh.subMeshCount; k++)
            {
                // Triangle indices run through the submeshes in order, so the running count finds
                // the owner: with submeshes of 10 and 20 triangles, index 15 fails < 10, then
                // passes < 30 and returns 1.
                int triangleCount = meshCollider.sharedMesh.GetTriangles(k).Length / 3;
                if (hitInfo.triangleIndex < previousTriangleCount + triangleCount)
                {
                    return k;
                }
                previousTriangleCount += triangleCount;
            }
            return -1;
        }
        
        return 0;
    }

    public static bool GetRandomBool() {
        // Strict > means exactly 0.5 gives false.
        return (Random.value > 0.5f);
    }
}
