/*
 * Drives the inventory and inspection screen. Start creates one UI object per itemDatabase entry
 * under a generated list holder, and setup one frame later fills the owned list from the delivery
 * list. Everything is driven by selectedItemIndex: arrow presses, held arrows and the
 * location-scroll coroutine change it and call LayoutItems, which inspects the selected item and
 * updates the location banner. Every frame, the selected item sits at the inspection point,
 * earlier items sit along the left spline and later ones along the right. Springs smooth the list
 * scroll and banner, and Perlin noise wobbles the spline nodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using I2.Loc;

public class OS1InventoryManager : MonoBehaviour
{
	[HideInInspector]
	public List<OS1InventoryItem> itemDatabase;
	/// <summary>
	/// Parallel to itemDatabase, so an index here is the global index saved as the trashopedia
	/// index.
	/// </summary>
	private List<OS1ItemUI> _items;
	/// <summary>
	/// Items shown this session, in delivery order; selectedItemIndex points into this list, not
	/// into _items.
	/// </summary>
	private List<OS1InventoryItem> _currentlyOwnedItems;
	public bool debugUseDebugOwnedItemsList;
	public List<OS1InventoryItem> debugOwnedItemsList;


	private GameObject listHolder;
	private Vector3 _listHolderStartPosition;
	public GameObject uiItemTemplate;

	public float itemRotSpeed = 2f;
	public float itemSpacing = 3f;
	public float itemSpacingWindowBuffer = 5f;

	public Spline itemSplineLeft;
	public Spline itemSplineRight;

	[Header("Splines")]
	public int itemsPerSpline = 4;

	private List<SplineNode> splineNodes = new List<SplineNode>();
	/// <summary>
	/// Parallel to splineNodes: entry i is node i's resting local position, recorded in Start and
	/// used as the base for the noise offset.
	/// </summary>
	private List<Vector3> splineNodeStartPositions = new List<Vector3>();
	public float nodeNoiseSpeed = 1f;
	public float nodeNoiseAmount = 1f;

	[Header("Inventory Window")]
	public GameObject inventoryWindow;
	private Vector3 _inventoryWindowStartPosition;
	public OS1HudStateButton hudButtonHide;
	private bool _inventoryActive = true;

	public int debugItemCount = 8;

	public GameObject inspectionWindow;
	public SuperTextMesh inspectionTextName;
	public SuperTextMesh inspectionTextDescription;
	public Transform inspectionModelPosition;
	public Renderer[] bgRenderers;
	[Header("Inspection Window")]
	private bool _inspectionActive = true;
	private Material[] bgMats;

	private int selectedItemIndex;
	private OS1ItemUI _currentInspectionItemUI;
	private OS1ItemUI _lastInspectionItemUI;
	private Coroutine _menuEase, _inspectionEase;

	public Transform locationHolder;
	public Renderer locationStripRenderer;
	private Material locationStripMat;
	public SuperTextMesh locationText;
	public SpringVector3 locationSpring;
	public GameObject locationScrollButtons;

	private bool debugItemEditor;
	private float _bgOffset;
	private int _numNewItems;
	private int _newItemsDeliveryIndex;

	public float holderLimitDamp = 3f;
	public SpringVector3 holderPositionSpring;
	public Vector2 holderYLimits;

	public float UIItemHeight = 1.72f;

	/// <summary>
	/// A held arrow waits 0.1 s of unscaled time before repeating, then steps once every 0.15 s.
	/// </summary>
	private float _arrowHoldInitialDelay = 0.1f, _arrowHoldMoveSpeed = 0.15f;
	private float _arrowHoldNavTimer;
	private bool _arrowHoldPastInitialDelay;
	private Coroutine _ScrollToItemIndexRoutine;
	private const float SCROLL_TO_ITEM_DELAY = 0.05f;


	public float holderNavButtonDistance = 1f;

	private OS1Delivery _lastLocation;

	private void UpdateBG()
	{
		// Unscaled time keeps the background scrolling even when Time.timeScale is zero.
		_bgOffset += Time.unscaledDeltaTime;
		for (int i = 0; i < bgMats.Length; i++) {
			bgMats[i].SetFloat("_Offset", _bgOffset);
		}
	}

	public void HideInventoryWindow()
	{
		hudButtonHide.SetState(OS1HudStateButton.State.Hidden);
	}

	public void SetInventoryWindowAuto(bool show)
	{
		SetInventoryWindow(show, false);
	}

	public void SetInventoryWindow(bool show, bool force = false, bool fromPauseMenu = false)
	{
		if (show) {
			locationSpring.TargetValue = Vector3.zero;
			hudButtonHide.SetState(OS1HudStateButton.State.Unread, force);
		} else {
			// The hidden banner target is 5 units up; SetLocation also drops a new banner in from
			// that height.
			locationSpring.TargetValue = Vector3.up * 5f;
			hudButtonHide.SetState(OS1HudStateButton.State.Hidden, force);
		}

		// The list scroll returns to its start position on both open and close.
		holderPositionSpring.TargetValue = _listHolderStartPosition;
		if (show) {
			AudioController.Play("sfx_inventory_open");
			inventoryWindow.SetActive(true);
			if (_menuEase != null) {
				// Stops a running ease so two eases do not drive the window position at once.
				TorvaBexEasing.StopEase(inventoryWindow.transform, _menuEase);
			}
			_menuEase = TorvaBexEasing.EasePositionTo(inventoryWindow.transform, _inventoryWindowStartPosition, 0.4f, TorvaBexEasing.EaseType.EaseOutExpo);
			if (fromPauseMenu) {
				// The pause menu variant lists every reached delivery's items; the default lists
				// only the latest delivery's.
				ForceSetupFromPauseMenu();
			} else {
				ForceSetup();
			}
		} else {
			if (_menuEase != null) {
				TorvaBexEasing.StopEase(inventoryWindow.transform, _menuEase);
			}
			if (force == false) {
				// Saves the inspected item's index in _items (IndexOf gives -1 when nothing
				// matches) so the pause-menu listing can reopen on it.
				DataManager.SetTrashopediaIndex(GetGlobalIndexOfItemUI(_currentInspectionItemUI));
			}
			// A forced close, or closing an already inactive window, skips the slide-down and
			// snaps the window back to its start position.
			if (inventoryWindow.gameObject.activeInHierarchy && force == false) {
				_menuEase = TorvaBexEasing.EasePositionTo(inventoryWindow.transform, _inventoryWindowStartPosition + Vector3.down * 14f, 0.4f, TorvaBexEasing.EaseType.EaseOutExpo, () => {
					inventoryWindow.SetActive(false);
				});
			} else {
				inventoryWindow.transform.position = _inventoryWindowStartPosition;
				inventoryWindow.SetActive(false);
			}
		}
		_inventoryActive = show;
	}

	public void OnPressCloseInspectionWindow()
	{
		SetInspectionWindow(false);
	}

	public bool GetIsInventoryActive()
	{
		return _inventoryActive;
	}

	public void SetInspectionWindow(bool show, OS1ItemUI itemUI = null)
	{
		// The window object is activated in both cases; show only sets _inspectionActive and
		// drives the item's scale and text.
		inspectionWindow.SetActive(true);
		_inspectionActive = show;
		if (show) {
			// itemUI is dereferenced here, so it must be given whenever show is true.
			SetLocation(itemUI.item.GetDelivery());
			SetInspectionItem(itemUI);
		} else {
			if (_currentInspectionItemUI != null) {
				_currentInspectionItemUI.EaseModelScale(false);
				_currentInspectionItemUI = null;
			}
		}
	}

	private int GetGlobalIndexOfItemUI(OS1ItemUI item)
	{
		return _items.IndexOf(item);
	}

	public void SetInspectionItem(OS1ItemUI itemUI)
	{
		inspectionTextName.GetLocComponent().SetNewText("<w=subtle>" + itemUI.item.GetLocalizedItemName());
		inspectionTextDescription.GetLocComponent().SetNewText("<w=wander>" + itemUI.item.GetLocalizedItemDescription());
		_currentInspectionItemUI = itemUI;
		_lastInspectionItemUI = _currentInspectionItemUI;
		itemUI.EaseModelScale(true);
		itemUI.SetSilhouette(false);
		itemUI.SetBGSelected(true);

		// Copies the raw texts for the editor-only debug window.
		debugNewDescription = itemUI.item.itemDescription;
		debugNewName = itemUI.item.itemName;
	
		// The achievement is updated every time such an item is inspected, not just the first
		// time.
		if (itemUI.item.achievementID != string.Empty) {
			OS1Achievements.UpdateAchievement(itemUI.item.achievementID);
		}

	}

	/// <summary>
	/// Linear search by reference; an item that is not in itemDatabase has no UI, so this logs an
	/// error and returns null.
	/// </summary>
	private OS1ItemUI GetItemUIFromDatabase(OS1InventoryItem item)
	{
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i].item == item) {
				return _items[i];
			}
		}
		Debug.LogError("Couldn't fricking find it: " + item.name);
		return null;
	}

	private void LayoutItems()
	{
		// The inspector debug list replaces the owned list entirely.
		if (debugUseDebugOwnedItemsList) {
			Debug.Log("Using debug owned items list");
			_currentlyOwnedItems = debugOwnedItemsList;
		}
		int number = _currentlyOwnedItems.Count;
		for (int i = 0; i < number; i++) {
			OS1ItemUI itemUI = GetItemUIFromDatabase(_currentlyOwnedItems[i]);
			itemUI.SetDelivery(_currentlyOwnedItems[i].GetDelivery());
			// Only the selected item is inspected and snapped to the inspection point here; the
			// spline pass below places the others.
			if (i == selectedItemIndex) {
				itemUI.gameObject.SetActive(true);
				OnSelectInventoryItem(itemUI);
				itemUI.SetPosition(listHolder.transform.InverseTransformPoint(inspectionModelPosition.position));

			}
		}
		UpdateItemUIPositionsOnSpline();
	}

	public void OnPressItemUIButton(OS1ItemUI itemUI)
	{
		// Selection is stored as the item's position in the owned list, found by reference.
		selectedItemIndex = _currentlyOwnedItems.IndexOf(itemUI.item);
		LayoutItems();
	}

	private void UpdateItemUIPositionsOnSpline()
	{
		int number = _currentlyOwnedItems.Count;
		Vector3 pos = listHolder.transform.position;
		for (int i = 0; i < number; i++) {
			OS1ItemUI itemUI = GetItemUIFromDatabase(_currentlyOwnedItems[i]);
			itemUI.gameObject.SetActive(true);
			// Only the current delivery adds to _numNewItems, so its items are the new ones.
			OS1Delivery itemDelivery = _currentlyOwnedItems[i].GetDelivery();
			if (_numNewItems > 0 && itemDelivery != null && itemDelivery.index == _newItemsDeliveryIndex) {
				itemUI.SetNew(true);
			} else {
				itemUI.SetNew(false);
			}
			if (i < selectedItemIndex) {
				if (i < selectedItemIndex - itemsPerSpline) {
					// Items more than itemsPerSpline before the selection are parked 3 units above
					// the left spline's start.
					pos = itemSplineLeft.GetPositionOnSpline(0.0f) + Vector3.up * 3f;
				} else {
					// With itemsPerSpline 4 and selection 6: item 5 gives (6-4-5)/4 = -0.75,
					// negated to 0.75, and item 2 gives 0. The nearest neighbour therefore sits at
					// the spline's far end.
					float localIndex = (selectedItemIndex - itemsPerSpline - i) / (float)itemsPerSpline;
					localIndex *= -1;
					pos = itemSplineLeft.GetPositionOnSpline(localIndex);
				}
				itemUI.SetPosition(listHolder.transform.InverseTransformPoint(pos));
				itemUI.SetSilhouette(true);
				itemUI.SetBGSelected(false);
			} else if (i > selectedItemIndex) {
				if (i > selectedItemIndex + itemsPerSpline) {
					// Items more than itemsPerSpline after the selection are parked 3 units below
					// the right spline's end.
					pos = itemSplineRight.GetPositionOnSpline(1.0f) - Vector3.up * 3f;
				} else {
					// With itemsPerSpline 4 and selection 6: item 7 gives (6+4-7)/4 = 0.75, so t =
					// 0.25, and item 10 gives t = 1. Nearer items sit closer to the spline's
					// start.
					float localIndex = (selectedItemIndex + itemsPerSpline - i) / (float)itemsPerSpline;
					pos = itemSplineRight.GetPositionOnSpline(1 - localIndex);
				}
				itemUI.SetPosition(listHolder.transform.InverseTransformPoint(pos));
				itemUI.SetSilhouette(true);
				itemUI.SetBGSelected(false);
			} else {
				itemUI.SetPosition(listHolder.transform.InverseTransformPoint(inspectionModelPosition.position));
			}
		}
	}

	private void CreateUIItems()
	{
		// Every database entry gets a UI object, whether owned or not; SetupInventory parents them
		// under listHolder later.
		List<OS1ItemUI> itemUis = new List<OS1ItemUI>();
		for (int i = 0; i < itemDatabase.Count; i++) {
			GameObject go = Instantiate(uiItemTemplate);
			go.name = itemDatabase[i].itemName + " UI";
			OS1ItemUI sui = go.GetComponent<OS1ItemUI>();
			sui.SetItem(itemDatabase[i]);
			itemUis.Add(sui);
		}
		_items = itemUis;
	}

	public void SetupInventory(List<OS1Delivery> newDeliveryList, int currentIndex, bool showAllCollected = false)
	{
		// _numNewItems only grows in the show-all branch, so the latest-delivery listing marks no
		// item as new.
		_numNewItems = 0;
		_newItemsDeliveryIndex = currentIndex;
		_currentlyOwnedItems = new List<OS1InventoryItem>();
		if (showAllCollected) {
			for (int i = 0; i < newDeliveryList.Count; i++) {
				// A delivery is listed once reached (index <= currentIndex), or always after the
				// game is complete.
				if (newDeliveryList[i].index <= currentIndex || DataManager.GetGameComplete()) {
					for (int j = 0; j < newDeliveryList[i].inventory.Count; j++) {
						OS1InventoryItem s = newDeliveryList[i].inventory[j];
						s.SetDelivery(newDeliveryList[i]);
						_currentlyOwnedItems.Add(s);
						if (newDeliveryList[i].index == currentIndex) {
							_numNewItems++;
						}
					}
				}
			}
			int savedIndex = DataManager.GetTrashopediaIndex();
			// The saved index points into _items, so it is mapped to the item and then to its
			// owned-list position; Mathf.Min caps that at the last owned index.
			OS1InventoryItem savedItem = (savedIndex >= 0 && savedIndex < _items.Count) ? _items[savedIndex].item : null;
			selectedItemIndex = Mathf.Min(_currentlyOwnedItems.IndexOf(savedItem), _currentlyOwnedItems.Count - 1);
			// The location scroll buttons appear after delivery index 2, or once the game is
			// complete.
			locationScrollButtons.SetActive(currentIndex > 2 || (DataManager.gameData != null && DataManager.GetGameComplete() == true));
		} else {
			// Lists only the delivery at currentIndex and leaves selectedItemIndex as it was.
			for (int j = 0; j < newDeliveryList[currentIndex].inventory.Count; j++) {
				OS1InventoryItem s = newDeliveryList[currentIndex].inventory[j];
				s.SetDelivery(newDeliveryList[currentIndex]);
				_currentlyOwnedItems.Add(s);
			}
			locationScrollButtons.SetActive(false);
		}
		// All UIs are parented to the holder and hidden; the layout passes reactivate only the
		// owned ones.
		for (int i = 0; i < _items.Count; i++) {
			_items[i].transform.SetParent(listHolder.transform);
			_items[i].gameObject.SetActive(false);
		}
		LayoutItems();
	}

	private void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		bgMats = new Material[bgRenderers.Length];
		for (int m = 0; m < bgRenderers.Length; m++) {
			bgMats[m] = bgRenderers[m].material;
		}
		locationSpring.TargetValue = Vector3.zero;
		locationSpring.CurrentPos = Vector3.zero;

		locationStripMat = locationStripRenderer.material;

		// Created at the inspection point as a child of the window, so item positions are local to
		// it and the holder spring scrolls them all together.
		listHolder = new GameObject();
		listHolder.name = "ListHolder";
		listHolder.transform.SetParent(inventoryWindow.transform);
		listHolder.transform.position = inspectionModelPosition.position;

		_currentlyOwnedItems = new List<OS1InventoryItem>();

		_inventoryWindowStartPosition = inventoryWindow.transform.position;
		_listHolderStartPosition = listHolder.transform.localPosition;
		holderPositionSpring.TargetValue = _listHolderStartPosition;
		// Registers in RM, through which OS1InventoryPlayer opens the window.
		RM.os1InventoryManager = this;

		// Create all UI items
		CreateUIItems();

		// Collect the nodes of both splines and remember their start positions
		splineNodes = new List<SplineNode>();
		splineNodes.AddRange(itemSplineLeft.splineNodesArray);
		splineNodes.AddRange(itemSplineRight.splineNodesArray);
		for (int s = 0; s < splineNodes.Count; s++) {
			splineNodeStartPositions.Add(splineNodes[s].transform.localPosition);
		}

		// A forced close: no slide-down, no saved index, and the window is hidden at its start
		// position.
		SetInventoryWindow(false, true);
		StartCoroutine(SetupSequence());
	}

	private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		// Any scene load force-closes the window.
		SetInventoryWindow(false, true);
	}

	public void DebugSetupInventory()
	{
		StartCoroutine(SetupSequence());
	}

	private IEnumerator SetupSequence()
	{
		yield return 0;
		ForceSetup();
	}

	private void ForceSetup()
	{
		// Uses the delivery before the current one, floored at 0: a current delivery of 3 gives 2,
		// and 0 gives 0.
		SetupInventory(DataManager.GetDeliveryList(), Mathf.Max(0, DataManager.GetCurrentDelivery() - 1));
	}

	private void ForceSetupFromPauseMenu()
	{
		SetupInventory(DataManager.GetDeliveryList(), Mathf.Max(0, DataManager.GetCurrentDelivery() - 1), true);
	}

	private void Update()
	{
		holderPositionSpring.Update();
		locationSpring.Update();

		locationHolder.localPosition = locationSpring.CurrentPos;

		// These are soft limits (x is the minimum, y the maximum): a target past them is eased
		// back at holderLimitDamp per second instead of being clamped.
		if (holderPositionSpring.TargetValue.y > holderYLimits.y) {
			holderPositionSpring.TargetValue.y = Mathf.Lerp(holderPositionSpring.TargetValue.y, holderYLimits.y, holderLimitDamp * Time.unscaledDeltaTime);
		} else if (holderPositionSpring.TargetValue.y < holderYLimits.x) {
			holderPositionSpring.TargetValue.y = Mathf.Lerp(holderPositionSpring.TargetValue.y, holderYLimits.x, holderLimitDamp * Time.unscaledDeltaTime);
		}
		listHolder.transform.localPosition = holderPositionSpring.CurrentPos;

		// Positions are recomputed every frame, so items follow the wobbling spline nodes.
		UpdateItemUIPositionsOnSpline();
		UpdateSplineNodes();

		if (_inventoryActive) {
			UpdateBG();
			if (RM.bindings.playerActions.ArrowLeft.WasPressed) {
				// OnPressNavButton subtracts the direction, so ArrowLeft's +1 moves to the
				// previous item.
				OnPressNavButton(1);
				_arrowHoldNavTimer = 0f;
				_arrowHoldPastInitialDelay = false;
			} else if (RM.bindings.playerActions.ArrowRight.WasPressed) {
				OnPressNavButton(-1);
				_arrowHoldNavTimer = 0f;
				_arrowHoldPastInitialDelay = false;
			}
			if (RM.bindings.playerActions.TriggerLeft.WasPressed) {
				OnPressLocationNavButton(1);
			} else if (RM.bindings.playerActions.TriggerRight.WasPressed) {
				OnPressLocationNavButton(-1);
			}
			// The first press moves immediately, and the hold timer restarts at each new press.
			if (RM.bindings.playerActions.ArrowLeft.IsPressed || RM.bindings.playerActions.ArrowRight.IsPressed) {
				_arrowHoldNavTimer += 1f * Time.unscaledDeltaTime;
				if (_arrowHoldPastInitialDelay == false) {
					if (_arrowHoldNavTimer > _arrowHoldInitialDelay) {
						_arrowHoldPastInitialDelay = true;
						_arrowHoldNavTimer = 0;
					}
				} else if (_arrowHoldNavTimer > _arrowHoldMoveSpeed) {
					_arrowHoldNavTimer = 0;
					if (RM.bindings.playerActions.ArrowLeft.IsPressed) {
						OnPressNavButton(1);
					} else {
						OnPressNavButton(-1);
					}
				}
			}
		}
	}

	public void OnSelectInventoryItem(OS1ItemUI itemUI)
	{
		if (_inspectionActive == true) {
			SetInspectionWindow(false);
		}
		// There is no select sound in the first 2 s of scaled Time.time, which covers the
		// automatic selection made by the first setup.
		if (Time.time > 2f) {
			AudioController.Play("sfx_inventory_item_select");
		}
		SetInspectionWindow(true, itemUI);
	}

	public void OnPressLocationNavButton(int direction)
	{
		// A negative direction finds the first item from a later delivery than the shown location,
		// or the last item if there is none. A positive direction finds the last item from an
		// earlier delivery, or the first item if there is none.
		if (direction < 0) { 
			for (int i = 0; i < _currentlyOwnedItems.Count; i++) {
				if (_currentlyOwnedItems[i].GetDelivery().index > _lastLocation.index) {
					this.StopCoroutineSafe(_ScrollToItemIndexRoutine);
					_ScrollToItemIndexRoutine = StartCoroutine(ScrollToItemIndexRoutine(i));
					break;
				} else {
					if (i == _currentlyOwnedItems.Count - 1) {
						this.StopCoroutineSafe(_ScrollToItemIndexRoutine);
						_ScrollToItemIndexRoutine = StartCoroutine(ScrollToItemIndexRoutine(i));
					}
				}
			}
		} else {
			for (int i = _currentlyOwnedItems.Count - 1; i >= 0; i--) {
				if (_currentlyOwnedItems[i].GetDelivery().index < _lastLocation.index) {
					this.StopCoroutineSafe(_ScrollToItemIndexRoutine);
					_ScrollToItemIndexRoutine = StartCoroutine(ScrollToItemIndexRoutine(i));
					break;
				} else {
					if (i == 0) {
						this.StopCoroutineSafe(_ScrollToItemIndexRoutine);
						_ScrollToItemIndexRoutine = StartCoroutine(ScrollToItemIndexRoutine(i));
					}
				}
			}
		}
	}

	private IEnumerator ScrollToItemIndexRoutine(int goalIndex)
	{
		int startIndex = selectedItemIndex;
		float timer = 0f;
		// Steps one item at a time with LayoutItems, so each item on the way is inspected; the
		// loop stops early if the inventory closes.
		while (selectedItemIndex != goalIndex && _inventoryActive) {
			if (goalIndex < selectedItemIndex) {
				selectedItemIndex--;
			} else {
				selectedItemIndex++;
			}
			LayoutItems();
			timer = 0f;
			// Waits at least SCROLL_TO_ITEM_DELAY (0.05 s unscaled), and always at least one
			// frame, per step.
			while (timer <= SCROLL_TO_ITEM_DELAY) {
				timer += 1f * Time.unscaledDeltaTime;
				yield return 0;
			}
		}
		// Clearing this re-enables single-step navigation in OnPressNavButton.
		_ScrollToItemIndexRoutine = null;
	}

	public void OnPressNavButton(int direction)
	{
		// Arrow navigation is ignored while a location scroll is running.
		if (_ScrollToItemIndexRoutine != null) {
			return;
		}

		int prevIndex = selectedItemIndex;
		selectedItemIndex -= direction;
		selectedItemIndex = Mathf.Clamp(selectedItemIndex, 0, _currentlyOwnedItems.Count - 1);
		if (prevIndex != selectedItemIndex) {
			LayoutItems();
		}

	}

	private void UpdateSplineNodes()
	{
		for (int i = 0; i < splineNodes.Count; i++) {
			Vector3 node = splineNodeStartPositions[i];
			float customval = splineNodes[i].customValue;
			// x and y sample different noise rows (i*100, i*10) so they move independently.
			// Subtracting 0.5 centres the offset near zero, and a node with customValue 0 stays
			// still.
			float xOffset = (Mathf.PerlinNoise(Time.unscaledTime * nodeNoiseSpeed, i * 100f) - 0.5f) * nodeNoiseAmount * customval;
			float yOffset = (Mathf.PerlinNoise(Time.unscaledTime * nodeNoiseSpeed, i * 10f) - 0.5f) * nodeNoiseAmount * customval;
			node.x += xOffset;
			node.y += yOffset;
			splineNodes[i].transform.localPosition = node;
		}
	}

	public void ResetSelectedItemIndex()
	{
		selectedItemIndex = 0;
	}

	private void SetLocation(OS1Delivery newLocation)
	{
		// Only a change of delivery updates the banner; dropping it 5 units above the target lets
		// the spring animate it in.
		if (newLocation != _lastLocation) {
			locationText.color = newLocation.deliveryColor;
			locationText.GetLocComponent().SetNewText("<w=wander>" + newLocation.GetLocalizedCustomerLocation());

			AudioController.Play("sfx_inventory_changelocation");

			locationSpring.CurrentPos = locationSpring.TargetValue + Vector3.up * 5f;
			_lastLocation = newLocation;
		}
	}
	private string debugNewDescription;
	private string debugNewName;
	private void OnGUI()
	{
		// The debug item editor appears only in the editor when debugItemEditor is set.
		if (Application.isEditor) {
			if (debugItemEditor) {
				debugWindowRect = GUI.Window(0, debugWindowRect, DoMyWindow, "Item Editor");
			}
		}
	}
	public Rect debugWindowRect = new Rect(20f, 20f, 120f, 50f);
	private void DoMyWindow(int windowID)
	{
	}
}
