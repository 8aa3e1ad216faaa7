/*
 * Builds walls along the left, right and near planes of the main camera's view frustum from a
 * scaled boundary mesh with bouncy, frictionless colliders. Start creates
 * numberOfRedundantColliders stacked copies of each wall under a holder that follows
 * RM.mainCameraHolder every frame. While the camera's FOV or position is changing, Update puts the
 * walls on the non-colliding layer. Once both match the previous frame's values, it refits the
 * walls to the new frustum and turns collision back on. Disable, SetisActive and SetFreezeUpdate
 * override this cycle.
 */
using UnityEngine;

public class CameraLevelBoundaries : MonoBehaviour {

	public int numberOfRedundantColliders = 3;
	public float redundantColliderDistance = 0.01f;

	GameObject boundsHolder;
	GameObject[] leftBound, rightBound, nearBound;
	Plane[] planes;

	float lastFOV;
	Vector3 lastPos;

	bool dirty = false;

	PhysicMaterial _physicMat;
	Material _collisionMat;


	void Awake () {
		isActive = true;

		// Only the first instance to wake registers itself; later instances leave RM.cameraBounds
		// unchanged.
		if (RM.cameraBounds == null)
		{
			RM.cameraBounds = this;
		}
	}

	// Use this for initialization
	void Start () {
		lastFOV = 0f;
		lastPos = Vector3.zero;
		// GenerateBounds fills these arrays, and UpdateBounds and SetCollision index them, so none
		// of those methods work before Start.
		leftBound = new GameObject[numberOfRedundantColliders];
		rightBound = new GameObject[numberOfRedundantColliders];
		nearBound = new GameObject[numberOfRedundantColliders];

		_physicMat = new PhysicMaterial();
		_physicMat.dynamicFriction = 0f;
		_physicMat.staticFriction = 0f;
		_physicMat.frictionCombine = PhysicMaterialCombine.Minimum;
		// With the Maximum bounce combine, a contact bounces with at least 0.75, whatever the
		// other collider's material says.
		_physicMat.bounciness = 0.75f;
		_physicMat.bounceCombine = PhysicMaterialCombine.Maximum;

		_collisionMat = Resources.Load("Materials/Collision", typeof(Material)) as Material;

		GenerateBounds();
		UpdateBounds();

		HideTagAtRuntime.HideTag("collision");
	}

	public Mesh boundaryMesh;

	private float scale = 110f;

	private void GenerateBounds () {
		boundsHolder = new GameObject("CameraBoundsHolder");
		boundsHolder.transform.parent = RM.mainCameraHolder;
		boundsHolder.transform.localRotation = Quaternion.identity;
		boundsHolder.transform.localPosition = Vector3.zero;

		// The first parenting zeroes the holder's pose relative to the camera holder. Re-parenting
		// to that holder's parent keeps the world pose, so the holder starts aligned but does not
		// follow later motion; Update copies that motion by hand.
		boundsHolder.transform.parent = RM.mainCameraHolder.parent;

		for (int i = 0; i < numberOfRedundantColliders; i++) {
			GameObject newObject = new GameObject("hi");
			newObject.AddComponent<MeshFilter>();
			newObject.GetComponent<MeshFilter>().mesh = boundaryMesh;
			MeshRenderer rend = newObject.AddComponent<MeshRenderer>();
			newObject.AddComponent<MeshCollider>();
			newObject.GetComponent<MeshCollider>().material = _physicMat;
			newObject.name = "CameraBoundLeft";
			newObject.transform.localScale *= scale;
			rend.material = _collisionMat;
			newObject.tag = "collision";

			leftBound[i] = newObject.gameObject;
			// SetCollision replaces this layer at the end of GenerateBounds.
			Extensions.SetLayer(leftBound[i], (int)CollisionSplineComponent.CollisionLayer.HoleBlocker);
			leftBound[i].transform.parent = boundsHolder.transform;
		}

		for (int i = 0; i < numberOfRedundantColliders; i++) {
			GameObject newObject = new GameObject("hi");
			newObject.AddComponent<MeshFilter>();
			newObject.GetComponent<MeshFilter>().mesh = boundaryMesh;
			MeshRenderer rend = newObject.AddComponent<MeshRenderer>();
			newObject.AddComponent<MeshCollider>();
			newObject.GetComponent<MeshCollider>().material = _physicMat;
			newObject.name = "CameraBoundRight";
			newObject.transform.localScale *= scale;
			rend.material = _collisionMat;
			newObject.tag = "collision";

			rightBound[i] = newObject.gameObject;
			Extensions.SetLayer(rightBound[i], (int)CollisionSplineComponent.CollisionLayer.HoleBlocker);
			rightBound[i].transform.parent = boundsHolder.transform;
		}

		for (int i = 0; i < numberOfRedundantColliders; i++) {
			GameObject newObject = new GameObject("hi");
			newObject.AddComponent<MeshFilter>();
			newObject.GetComponent<MeshFilter>().mesh = boundaryMesh;
			MeshRenderer rend = newObject.AddComponent<MeshRenderer>();
			newObject.AddComponent<MeshCollider>();
			newObject.GetComponent<MeshCollider>().material = _physicMat;
			newObject.name = "CameraBoundNear";
			newObject.transform.localScale *= scale;
			rend.material = _collisionMat;
			newObject.tag = "collision";

			nearBound[i] = newObject.gameObject;
			Extensions.SetLayer(nearBound[i], (int)CollisionSplineComponent.CollisionLayer.HoleBlocker);
			nearBound[i].transform.parent = boundsHolder.transform;
		}

		/* Have Collision Off By Default */
		SetCollision(false);
	}

	public void UpdateBounds () {
		if (freezeUpdate) return;

		Camera cam = RM.mainCamera;

		// GeometryUtility returns the planes in the order left, right, bottom, top, near, far, so
		// indices 0, 1 and 4 pick the walls kept here; bottom, top and far get none.
		planes = GeometryUtility.CalculateFrustumPlanes(cam);
		for (int i = 0; i < planes.Length; i++) {
			Transform plane = null;
			for (int nums = 0; nums < numberOfRedundantColliders; nums++) {
				if (i == 0) {
					plane = leftBound[nums].transform;
				}
				else if (i == 1) {
					plane = rightBound[nums].transform;
				}
				else if (i == 4) {
					plane = nearBound[nums].transform;
				}

				if (plane != null) {
					// For a plane with unit normal n and distance d, -n*d is the point on the
					// plane nearest the world origin; the wall is then turned so that its -forward
					// points along the normal.
					plane.position = -planes[i].normal * planes[i].distance;
					plane.rotation = this.transform.localRotation;
					plane.rotation = Quaternion.FromToRotation(-Vector3.forward, planes[i].normal);
					// Stacks the copies one behind another: with the default 3 copies at 0.01,
					// they sit at offsets 0, -0.01 and -0.02 along local z.
					plane.Translate(0,0, -redundantColliderDistance * nums, Space.Self);
				}
			}
		}

		UpdateNearBound();
	}

	void UpdateNearBound () {
		for (int i = 0; i < numberOfRedundantColliders; i++) {
			Vector3 newPoint = nearBound[i].transform.position;

			RaycastHit hit = new RaycastHit();
			// The ray passes through a point at the horizontal centre, at half the gap between
			// Screen.height and AspectUtility.screenHeight. It tests only layer 8, up to 200
			// units; on a miss the near wall keeps its frustum position.
			Ray ray = RM.mainCamera.ScreenPointToRay(new Vector3(Screen.width/2, (Screen.height-AspectUtility.screenHeight)/2,0f));
			Debug.DrawRay(ray.origin, ray.direction * 200f, Color.red, 5f);
			int layerMask = (1<<8);
			if (Physics.Raycast(ray, out hit, 200f, layerMask)) {
				newPoint = hit.point;
			}

			Vector3 rot = nearBound[i].transform.rotation.eulerAngles;
			// Adds the camera holder's pitch to the wall's current x angle.
			rot.x = RM.mainCameraHolder.rotation.eulerAngles.x + rot.x;
			nearBound[i].transform.rotation = Quaternion.Euler(rot);

			nearBound[i].transform.position = newPoint;
			nearBound[i].transform.Translate(0,0, -redundantColliderDistance * i, Space.Self);
		}
	}

	void Update () {

		if (freezeUpdate) return;

		// The holder is not parented to the camera holder, so its pose is copied every frame
		// unless updates are frozen, even when isActive is false.
		boundsHolder.transform.position = RM.mainCameraHolder.transform.position;
		boundsHolder.transform.rotation = RM.mainCameraHolder.transform.rotation;

		if (isActive) {
			// Worked case: the camera moves in frame N, so the lower block marks the walls dirty
			// and drops collision. In the first later frame where the FOV and position equal the
			// previous frame's values, the walls are refitted and collision returns.
			if (dirty) {
				if (RM.mainCamera.fieldOfView == lastFOV && RM.mainCameraHolder.transform.position == lastPos) {
					UpdateBounds();
					dirty = false;
					SetCollision(true);
				}
			}

			if (!dirty) {
				if (RM.mainCamera.fieldOfView != lastFOV || RM.mainCameraHolder.transform.position != lastPos) {
					dirty = true;
					SetCollision(false);
				}
			}

			// Recorded after both checks so that each frame compares against the frame before it.
			lastFOV = RM.mainCamera.fieldOfView;
			lastPos = RM.mainCameraHolder.transform.position;
		}

		// Applied last so that Disable overrides the re-enable above on every frame.
		if (disabled) {
			SetCollision(false);
		}
	}

	private bool disabled = false;
	public void Disable () {
		disabled = true;
	}

	private bool freezeUpdate = false;
	private bool isActive = true;

	/// <summary>
	/// Also gates the dirty tracking in Update; while false, Update neither refits the walls nor
	/// changes their layer.
	/// </summary>
	public void SetisActive (bool state) {
		Debug.Log("Setting isActive on camera bounds: " + state);
		isActive = state;

		for (int i = 0; i < numberOfRedundantColliders; i++) {
			leftBound[i].SetActive(isActive);
			rightBound[i].SetActive(isActive);
			nearBound[i].SetActive(isActive);
		}
	}

	private bool _collision = true;
	public void SetCollision (bool state) {
		_collision = state;

		// Layer 16 is used with collision on and layer 17 with it off.
		int layer = 16;

		if (!state) {
			layer = 17;
		}

		if (leftBound == null) {
			Debug.Log("HAHA");
		}

		for (int i = 0; i < numberOfRedundantColliders; i++) {
			leftBound[i].layer = layer;
			rightBound[i].layer = layer;
			nearBound[i].layer = layer;
		}
	}

	public bool GetCollision () {
		return _collision;
	}

	public void SetFreezeUpdate (bool freeze) {
		Debug.Log("freezeupdate: " + freeze);
		freezeUpdate = freeze;
	}
}
