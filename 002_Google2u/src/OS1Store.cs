/*
 * Runs a store screen where items are bought with points, then the screen animates away once the
 * required item is owned. A UI entry for each configured item is cloned from a template, and a
 * balance starts at pointsStart. PlayStoreRoutine stores a completion callback and animates the
 * store in. Pressing an item opens a confirm popup, and confirming runs BuyItem, which marks the
 * item owned, deducts its price and counts the shown balance down. BuyItem turns on the done
 * button when the bought item is mustBuyToExit; pressing it runs the callback and animates the
 * store out. Every scene load resets the balance, the item states and the visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1Store : MonoBehaviour 
{
	public GameObject itemTemplate;
	/// <summary>
	/// Filled by SetupItems a frame or more after Awake, and index-matched with items and
	/// itemPositions.
	/// </summary>
	private OS1ItemUI[] itemUI;
	public OS1InventoryItem[] items;
	/// <summary>
	/// Needs at least items.Length entries, because index j reads both arrays.
	/// </summary>
	public Transform[] itemPositions;

	public GameObject storeHolder;
	public Transform storeLogo;
	/// <summary>
	/// Captured in Awake so the entry animation can grow the logo from zero back to its editor
	/// scale.
	/// </summary>
	private Vector3 storeLogoStartScale;
	public ButtonDeluxe doneButton;
	public GameObject storeBG;
	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so the shader floats set
	/// below affect only the store background.
	/// </summary>
	private Material storeBGMat;

	public Transform barsTop, barsBottom;
	public GameObject mainScreenHolder;
	/// <summary>
	/// Saved so the slide-in can return mainScreenHolder here after pushing it 10 units up.
	/// </summary>
	private Vector3 mainScreenStartPos;

	public SuperTextMesh pointsText;
	/// <summary>
	/// The shown balance is this prefix plus the number, for example "&lt;w=wander&gt;$110" at the
	/// default start.
	/// </summary>
	private string pointsTextPrefix = "<w=wander>$";
	public int pointsStart = 110;
	/// <summary>
	/// BuyItem sets this to the final balance at once, while the text counts down separately.
	/// </summary>
	private int currentPoints;

	public OS1InventoryItem mustBuyToExit;

	private System.Action _onCompleteStore;

	void Awake()
	{
		RM.os1Store = this;
		storeLogoStartScale = storeLogo.localScale;
		storeBGMat = storeBG.GetComponent<Renderer>().material;
		mainScreenStartPos = mainScreenHolder.transform.localPosition;

		SceneManager.sceneLoaded += OnSceneLoaded;
		// The coroutine's first frame wait runs ResetStore before any entry exists, so ResetStore
		// must cope with itemUI still being null.
		StartCoroutine(SetupItems());
		ResetStore();
	}

	private void Update()
	{
		if (storeBG.activeInHierarchy) {
			// Scrolls the wiggle offset by 0.005 per second and re-anchors each entry every frame
			// while the background is visible.
			storeBGMat.SetFloat("_WiggleOffset", Time.time * 0.005f);
			for (int j = 0; j < items.Length; j++) {
				itemUI [j].SetPosition (itemPositions [j].localPosition, true);
			}
		}
	}

	private IEnumerator SetupItems()
	{
		// Waits one frame first; with one more frame per item, n items take n + 1 frames to set
		// up.
		yield return 0;
		itemUI = new OS1ItemUI[items.Length];
		for (int i = 0; i < items.Length; i++) {
			// Clones share the template's parent, and the template is hidden afterwards so only
			// the clones show.
			GameObject go = Instantiate(itemTemplate, itemTemplate.transform.parent);
			yield return 0;
			itemUI[i] = go.GetComponent<OS1ItemUI>();
			itemUI[i].SetItem(items[i]);
			itemUI[i].SetPosition(itemPositions[i].localPosition, false);
		}
		itemTemplate.SetActive(false);
	}

	private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		ResetStore();
	}

	private void ResetStore()
	{
		currentPoints = pointsStart;
		pointsText.text = pointsTextPrefix + currentPoints.ToString();
		pointsText.Rebuild();
		if (itemUI != null && itemUI.Length > 0) {
			for (int a = 0; a < itemUI.Length; a++) {
				itemUI[a].ResetStoreState();
			}
		}
		// The done button stays inactive until a purchase or SetStore(true, false) turns it on.
		doneButton.SetButtonActive(false, false);
		SetStore(false, false);
	}

	/// <summary>
	/// With animate set, both directions go through SetStoreAnimate; otherwise objects are toggled
	/// at once.
	/// </summary>
	public void SetStore(bool state, bool animate)
	{
		if (animate) {
			StartCoroutine(SetStoreAnimate(state));
		} else if (state) {
			storeHolder.SetActive(true);
			storeBG.SetActive(true);
			mainScreenHolder.SetActive(true);
			doneButton.SetButtonActive(true, false);
			barsTop.gameObject.SetActive(true);
			barsBottom.gameObject.SetActive(true);
			// Zeroing undoes the x offsets left on the bars by the exit animation.
			barsTop.localPosition = Vector3.zero;
			barsBottom.localPosition = Vector3.zero;
		} else {
			storeHolder.SetActive(false);
			storeBG.SetActive(false);
			mainScreenHolder.SetActive(false);
			doneButton.SetButtonActive(false, false);
			barsTop.gameObject.SetActive(true);
			barsBottom.gameObject.SetActive(true);
		}
	}

	private IEnumerator SetStoreAnimate(bool state)
	{
		if (state) {
			// ResetStore ends with an instant hide, so the steps below turn the pieces back on one
			// by one.
			ResetStore();
			AudioController.Play("sfx_store_sting_enter");
			barsTop.gameObject.SetActive(false);
			barsBottom.gameObject.SetActive(false);
			barsTop.localPosition = Vector3.zero;
			barsBottom.localPosition = Vector3.zero;
			mainScreenHolder.SetActive(false);
			storeHolder.SetActive(true);
			storeLogo.gameObject.SetActive(true);
			storeLogo.localScale = Vector3.zero;
			TorvaBexEasing.EaseLocalScaleTo(storeLogo, storeLogoStartScale, 0.5f, TorvaBexEasing.EaseType.EaseOutElastic);
			storeBG.SetActive(true);
			float timer = 0;
			float timeMax = 1;
			// Fades alpha and wiggle from 0 to 1 over timeMax seconds; the last frame can pass a
			// fraction slightly above 1, such as 1.03.
			while (timer < timeMax) {
				timer += 1 * Time.deltaTime;
				storeBGMat.SetFloat("_Alpha", TorvaBexEasing.Ease(0, 1, timer / timeMax, TorvaBexEasing.EaseType.EaseOutExpo));
				storeBGMat.SetFloat("_WiggleAmount", TorvaBexEasing.Ease(0, 1, timer / timeMax, TorvaBexEasing.EaseType.EaseOutExpo));
				yield return 0;
			}
			yield return new WaitForSeconds(1);
			// Eases the logo scale to (0, 1, 0), flattening its x and z.
			TorvaBexEasing.EaseLocalScaleTo(storeLogo, Vector3.up, 0.2f, TorvaBexEasing.EaseType.EaseOutExpo);
			mainScreenHolder.SetActive(true);
			// Pushes the main screen 10 units up and then eases it back to mainScreenStartPos over
			// 1 second.
			mainScreenHolder.transform.localPosition += Vector3.up * 10;
			TorvaBexEasing.EaseLocalPositionTo(mainScreenHolder.transform, mainScreenStartPos, 1, TorvaBexEasing.EaseType.EaseOutExpo);
			barsTop.gameObject.SetActive(true);
			barsBottom.gameObject.SetActive(true);
			TorvaBexEasing.EaseLocalPositionFrom(barsTop, Vector3.right * 15, 2, TorvaBexEasing.EaseType.EaseOutExpo);
			TorvaBexEasing.EaseLocalPositionFrom(barsBottom, Vector3.right * -15, 2, TorvaBexEasing.EaseType.EaseOutExpo);
		} else {
			AudioController.Play("sfx_store_sting_exit");
			doneButton.SetButtonActive(false, true);
			TorvaBexEasing.EaseLocalPositionTo(barsTop, Vector3.right * 15, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo);
			TorvaBexEasing.EaseLocalPositionTo(barsBottom, Vector3.right * -15, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo);
			// The target is taken from the current position, so an exit during the slide-in moves
			// 10 units up from wherever the screen is.
			TorvaBexEasing.EaseLocalPositionTo(mainScreenHolder.transform, mainScreenHolder.transform.localPosition + Vector3.up * 10, 0.2f, TorvaBexEasing.EaseType.EaseInBack);
			float timer = 0;
			float timeMax = 1;
			while (timer < timeMax) {
				timer += 1 * Time.deltaTime;
				storeBGMat.SetFloat("_Alpha", TorvaBexEasing.Ease(1, 0, timer / timeMax, TorvaBexEasing.EaseType.EaseOutExpo));
				storeBGMat.SetFloat("_WiggleAmount", TorvaBexEasing.Ease(1, 0, timer / timeMax, TorvaBexEasing.EaseType.EaseOutExpo));
				yield return 0;
			}
			// Runs only after the fade loop finishes, so objects disappear once fully transparent.
			SetStore(false, false);
		}
	}

	private IEnumerator BuyItem(OS1ItemUI itemUI)
	{
		// The item is marked owned before any waiting, so OnPressStoreItem ignores repeat presses
		// during the countdown.
		itemUI.SetNewStoreItemState(OS1InventoryItem.StoreItemState.Owned);
		if (itemUI.item == mustBuyToExit) {
			Debug.Log("Showing exit button!");
			doneButton.SetButtonActive(true, true);
		}
		if (itemUI.item.achievementID != string.Empty) {
			OS1Achievements.UpdateAchievement(itemUI.item.achievementID);
		}
		AudioController.Play("Item Buy");
		yield return new WaitForSeconds(0.1f);
		float timePerPoint = 0.03f;
		int startPoints = currentPoints;
		int workingPoints = startPoints;
		// With a balance of 110 and a price of 30, endPoints is 80. Storing it now means a popup
		// opened mid-countdown already uses 80.
		int endPoints = currentPoints - itemUI.item.storeItemPrice;
		currentPoints = endPoints;
		// Steps one point every 0.03 seconds with a sound and red text, so 30 points take about
		// 0.9 seconds. A price of zero or less skips the loop.
		while (workingPoints > endPoints) {
			AudioController.Play("Spend Point");
			workingPoints -= 1;
			pointsText.text = pointsTextPrefix + "<c=red>" + workingPoints.ToString();
			pointsText.Rebuild();
			yield return new WaitForSeconds(timePerPoint);;
		}
		yield return new WaitForSeconds(0.5f);
		// After a half-second pause the balance is redrawn without the red tag.
		pointsText.text = pointsTextPrefix + currentPoints.ToString();
		pointsText.Rebuild();
	}

	public void OnPressStoreItem(OS1ItemUI itemUI)
	{
		// Entries whose override is Owned ignore presses. Otherwise Available items get a buy
		// confirmation, Unavailable items get a one-button notice, and any other state does
		// nothing.
		if (itemUI.GetStoreItemStateOverride() != OS1InventoryItem.StoreItemState.Owned) {
			if (itemUI.item.storeState == OS1InventoryItem.StoreItemState.Available) {
				RM.os1popup.StartPopup(
					string.Format(Utils.GetLoc("Menus/STORE_BUYMESSAGE"), itemUI.item.GetLocalizedItemName()), 
					GetBuyPopupDescription(itemUI.item),
					"Menus/STORE_BUY",
					"Menus/CANCEL",
					delegate {
						// The purchase starts only on confirm; cancel just logs.
						StartCoroutine(BuyItem(itemUI));
					}, 
					delegate {
						Debug.Log("Cancelled");
					}
				);
			} else if (itemUI.item.storeState == OS1InventoryItem.StoreItemState.Unavailable) {
				RM.os1popup.StartPopup(
					"Menus/STORE_UNAVAILABLE", 
					GetUnavailablePopupDescription(itemUI.item),
					"Menus/CANCEL",
					delegate {
						Debug.Log("Cancelled");
					}
				);
			}
		} 

	}

	private string GetBuyPopupDescription(OS1InventoryItem item)
	{
		// Shows the balance after purchase, for example "$80" for 110 minus 30, formatted into the
		// localized message with the item name.
		string buyText = string.Format(Utils.GetLoc("Menus/STORE_MONEYREMAININGMESSAGE"), "$" + (currentPoints - item.storeItemPrice).ToString(), Utils.GetLoc("Inventory/" + item.itemNameID));
		return buyText;
	}

	private string GetUnavailablePopupDescription(OS1InventoryItem item)
	{
		string unavailableText = string.Format(Utils.GetLoc("Menus/STORE_LEVELMESSAGE"), Utils.GetLoc("Inventory/" + item.itemNameID));
		return unavailableText;
	}

	public void OnPressDoneButton()
	{
		if (_onCompleteStore != null)
		{
			// The callback runs before the exit animation begins.
			_onCompleteStore.Invoke();
		}
		Debug.Log("DOne");
		SetStore(false, true);
	}

	public void PlayStoreRoutine(System.Action onComplete)
	{
		// Each call replaces the previous callback.
		_onCompleteStore = onComplete;
		SetStore(true, true);
	}
}
