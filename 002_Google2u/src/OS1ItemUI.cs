/*
 * Drives one item tile in the inventory encyclopedia or the store. SetItem instantiates the item's
 * prop inside a tilted holder that Update spins, sizes it by the item's scale factor and, for
 * store tiles, fills in the name, description, price and owned or unavailable styling. The tile's
 * position follows a spring toward targets given to SetPosition, and the silhouette and selection
 * highlights fade through material property blocks. EaseModelScale enlarges the prop and
 * background for inspection. Setup runs lazily, from Start or from the first method that needs it,
 * and releasing the tile sends the press to the inventory manager or the store depending on type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections.Generic;
using I2.Loc;
using Sirenix.OdinInspector;

public class OS1ItemUI : Button
{
	
	public enum UIType
	{
		TrashopediaItem,
		StoreItem
	}

	public UIType type;

	/// <summary>
	/// After LoadProp this holds the generated holder object, not the instantiated prop, so tilt,
	/// scale and spin all act on the holder.
	/// </summary>
	GameObject _propModel;

	/// <summary>
	/// The instantiated prop itself, placed inside the holder at the item's propCenterOffset, so
	/// the holder's spin turns it around that offset point.
	/// </summary>
	Transform _propModelInside;

	public SuperTextMesh title;

	public OS1InventoryItem item;

	public bool debugMode;

	public GameObject newIcon;

	public GameObject bg;
	/// <summary>
	/// Background scale before any inspection scaling; a zero value means it has not been captured
	/// yet.
	/// </summary>
	Vector3 bgStartSize;

	Collider _collider;

	public Renderer silhouetteMask;
	Material silhouetteMat;
	MaterialPropertyBlock silhouetteBlock;

	public Renderer bgBubble;
	Material bgMat;
	MaterialPropertyBlock bgBlock;

	SpringVector3 posSpring;

	/// <summary>
	/// Spring tuning for posSpring; a damping ratio below 1 lets the tile overshoot slightly before
	/// it settles.
	/// </summary>
	const float SPRING_ANGFREQ = 15f;
	const float SPRING_DAMP = 0.75f;

	[Header ("Store Stuff")]
	public SuperTextMesh textStorePrice;
	public SuperTextMesh textStoreDescription;
	public GameObject outline;

	public Renderer[] storeItemRenderers;
	/// <summary>
	/// Filled from Renderer.material, which gives each renderer its own material instance, so
	/// setting _Amount affects only this tile.
	/// </summary>
	Material[] storeItemMats;

	/// <summary>
	/// Store state set by SetNewStoreItemState; NA is the cleared value that ResetStoreState
	/// restores.
	/// </summary>
	OS1InventoryItem.StoreItemState _storeItemStateOverride = OS1InventoryItem.StoreItemState.NA;

	bool _isNew;

	/// <summary>
	/// The new icon is optional; the flag is stored either way so Up can clear it on the first
	/// release.
	/// </summary>
	public void SetNew (bool isNew)
	{
		if (newIcon != null)
			newIcon.SetActive(isNew);
		_isNew = isNew;
	}

	/// <summary>
	/// Must be called before any method that reads item, since LoadProp, the offsets and the store
	/// texts all depend on it.
	/// </summary>
	public void SetItem (OS1InventoryItem newItem)
	{
		item = newItem;
		LoadProp(item.prop);

		if (type == UIType.StoreItem)
		{
			// The item name is prefixed with a SuperTextMesh tag so the title renders with that
			// effect.
			title.GetLocComponent().SetNewText("<w=wander>" + item.GetLocalizedItemName());
			textStoreDescription.GetLocComponent().SetNewText(item.GetLocalizedItemDescription());

			// Owned store items show the outline and turn off the ButtonDeluxe component and its
			// scale animation.
			if (newItem.storeState == OS1InventoryItem.StoreItemState.Owned)
			{
				outline.SetActive(true);
				GetComponent<ButtonDeluxe>().enabled = false;
				GetComponent<ButtonDeluxe>().animateScale = false;
			}
			else
			{
				outline.SetActive(false);
			}

			textStorePrice.text = "$" + item.storeItemPrice.ToString();

			// Unavailable replaces the price just written and pushes the store materials fully to
			// their _Amount = 1 look.
			if (newItem.storeState == OS1InventoryItem.StoreItemState.Unavailable)
			{
				textStorePrice.text = "--";
				SetStoreMatLerpAmount (1f);
			}

			// Rebuild redraws the text mesh so the price assigned above actually shows.
			textStorePrice.Rebuild();
		}
	}

	/// <summary>
	/// Tints the background bubble with the delivery's color; it relies on bgBlock, which Setup
	/// creates.
	/// </summary>
	public void SetDelivery (OS1Delivery d)
	{
		if (d)
		{
			bgBlock.SetColor("_Color", d.deliveryColor);
			bgBubble.SetPropertyBlock (bgBlock);
		}
	}

	public OS1InventoryItem.StoreItemState GetStoreItemStateOverride ()
	{
		return _storeItemStateOverride;
	}

	/// <summary>
	/// Clears any override and re-applies the item's own storeState. Unlike SetItem, it also
	/// re-enables the button and sets _Amount back to 0, so it fully undoes an earlier Unavailable
	/// or Owned look.
	/// </summary>
	public void ResetStoreState ()
	{
		_storeItemStateOverride = OS1InventoryItem.StoreItemState.NA;
		if (type == UIType.StoreItem)
		{
			title.GetLocComponent().SetNewText("<w=wander>" + item.GetLocalizedItemName());
			textStoreDescription.GetLocComponent().SetNewText(item.GetLocalizedItemDescription());
			if (item.storeState == OS1InventoryItem.StoreItemState.Owned)
			{
				outline.SetActive(true);
				GetComponent<ButtonDeluxe>().enabled = false;
				GetComponent<ButtonDeluxe>().animateScale = false;
			}
			else
			{
				outline.SetActive(false);
				GetComponent<ButtonDeluxe>().enabled = true;
			}
			textStorePrice.text = "$" + item.storeItemPrice.ToString();
			if (item.storeState == OS1InventoryItem.StoreItemState.Unavailable)
			{
				textStorePrice.text = "--";
				SetStoreMatLerpAmount (1f);
			}
			else
			{
				SetStoreMatLerpAmount (0f);
			}
			textStorePrice.Rebuild();
		}
	}

	/// <summary>
	/// Applies a state without changing item.storeState, and records it so
	/// GetStoreItemStateOverride can report it.
	/// </summary>
	public void SetNewStoreItemState (OS1InventoryItem.StoreItemState state)
	{
		_storeItemStateOverride = state;
		if (state == OS1InventoryItem.StoreItemState.Owned)
		{
			outline.SetActive(true);
			GetComponent<ButtonDeluxe>().enabled = false;
			GetComponent<ButtonDeluxe>().animateScale = false;
		}
		else
		{
			outline.SetActive(false);
		}
		
		textStorePrice.text = "$" + item.storeItemPrice.ToString();
		
		if (state == OS1InventoryItem.StoreItemState.Unavailable)
		{
			textStorePrice.text = "--";
			SetStoreMatLerpAmount (1f);
		}
		
		textStorePrice.Rebuild();
	}

	/// <summary>
	/// Spawns the prop at the tile's position, then reparents it under a new holder that sits at
	/// the tile's local origin. The holder tilts 22 degrees about the world X axis; because the
	/// spin in Update uses the holder's own up axis, the prop keeps that tilt while it turns.
	/// </summary>
	void LoadProp (GameObject propRef)
	{
		_propModel = (GameObject)GameObject.Instantiate(propRef, transform.position, Quaternion.identity);
		GameObject newTransform = new GameObject("_propHolder");
		newTransform.transform.SetParent(transform);
		newTransform.transform.localPosition = Vector3.zero;
		newTransform.transform.localRotation = Quaternion.identity;
		_propModel.transform.SetParent(newTransform.transform);
		_propModelInside = _propModel.transform;
		_propModel = newTransform;
		_propModel.transform.Rotate(Vector3.right, -22f, Space.World);

		UpdatePropOffset();
		// Passes layer 15 to SetLayer for the holder and, through the true argument, its children.
		_propModel.SetLayer(15, true);
		SetPropScale();
	}

	void UpdatePropOffset ()
	{
		_propModelInside.localPosition = item.propCenterOffset;
	}

	/// <summary>
	/// Resets the holder to the item's base scale. For example, a propScaleFactor of 0.5 gives a
	/// uniform scale of 0.5. It also restores the background to its start size, capturing that size
	/// first if SetItem ran before Setup.
	/// </summary>
	void SetPropScale ()
	{
		_propModel.transform.localScale = Vector3.one * item.propScaleFactor;
		UpdatePropOffset();
		if (bgStartSize == Vector3.zero)
			bgStartSize = bg.transform.localScale;
		bg.transform.localScale = bgStartSize;
	}

	void Start ()
	{
		if (!_setup)
			Setup();
	}

	bool _setup;

	/// <summary>
	/// Starts the spring at the current position with an equal target, so nothing moves until
	/// SetPosition is called. It uses unscaled time, so the tile still animates while the game is
	/// paused.
	/// </summary>
	void Setup ()
	{
		bgStartSize = bg.transform.localScale;

		posSpring = new SpringVector3();
		posSpring.AngularFrequency = SPRING_ANGFREQ;
		posSpring.DampingRatio = SPRING_DAMP;
		posSpring.TargetValue = transform.position;
		posSpring.CurrentPos = transform.position;
		posSpring.useUnscaledTime = true;

		silhouetteBlock = new MaterialPropertyBlock();
		silhouetteBlock.SetFloat(Shader.PropertyToID("_Alpha"), 0f);

		bgBlock = new MaterialPropertyBlock();
		bgBlock.SetFloat("_SelectedAmount", 0f);
		bgBubble.SetPropertyBlock (bgBlock);

		_collider = GetComponent<Collider>();

		if (type == UIType.StoreItem)
		{
			storeItemMats = new Material[storeItemRenderers.Length];
			for (int i = 0; i < storeItemMats.Length; i++)
			{
				// Only store tiles collect materials, so SetStoreMatLerpAmount is meant for
				// StoreItem tiles.
				storeItemMats[i] = storeItemRenderers[i].material;
			}
		}

		// Every tile starts marked as new; Up clears this on the first release.
		SetNew(true);

		_setup = true;
	}

	/// <summary>
	/// Runs Setup first, because storeItemMats is created there and this can be reached from
	/// SetItem before Start.
	/// </summary>
	void SetStoreMatLerpAmount (float amount)
	{
		if (!_setup)
			Setup();
		for (int i = 0; i < storeItemMats.Length; i++)
		{
			storeItemMats[i].SetFloat ("_Amount", amount);
		}
	}

	/// <summary>
	/// With the spring, only the target moves and Update eases toward it. Without it, the target,
	/// spring position and transform all snap at once, so no leftover motion remains.
	/// </summary>
	public void SetPosition (Vector3 newPos, bool useSpring = true)
	{
		if (!_setup)
			Setup();
		if (useSpring)
		{
			posSpring.TargetValue = newPos;
		}
		else
		{
			posSpring.TargetValue = newPos;
			posSpring.CurrentPos = newPos;
			transform.localPosition = newPos;
		}
	}

	Coroutine _silhouetteRoutine;

	/// <summary>
	/// Starts as on, so a first call with on = true does nothing.
	/// </summary>
	bool _silhouetteOn = true;
	const float SILHOUETTE_EASE_TIME = 0.5f;

	public void SetSilhouette (bool on, bool animate = true)
	{
		// Coroutines cannot start on inactive objects, so calls made while the tile is hidden are
		// ignored and the state flag stays unchanged.
		if (!gameObject.activeInHierarchy) return;
		if (_silhouetteOn != on)
		{
			if (_silhouetteRoutine != null)
				StopCoroutine(_silhouetteRoutine);

			if (animate && gameObject.activeInHierarchy)
			{
				_silhouetteRoutine = StartCoroutine(SilhouetteRoutine (on));
			}
			else
			{
				float targetAlpha = 1f;
				if (!on)
					targetAlpha = 0f;
				silhouetteBlock.SetFloat("_Alpha", targetAlpha);
				silhouetteMask.SetPropertyBlock (silhouetteBlock);	
			}
			_silhouetteOn = on;
		}
	}

	/// <summary>
	/// Starts from the alpha currently in the block, so an interrupted fade resumes from where it
	/// stopped. The eased fraction is timer / 0.5, for example 0.5 after 0.25 s of unscaled time.
	/// The final SetFloat pins the exact target, because the loop can exit just before the fraction
	/// reaches 1.
	/// </summary>
	IEnumerator SilhouetteRoutine (bool on)
	{
		float startAlpha = silhouetteBlock.GetFloat("_Alpha");
		float targetAlpha = 1f;
		if (!on)
			targetAlpha = 0f;
		TorvaBexEasing.EaseType ease = TorvaBexEasing.EaseType.EaseOutExpo;
		float timer = 0f;
		while (timer <= SILHOUETTE_EASE_TIME)
		{
			silhouetteBlock.SetFloat("_Alpha", TorvaBexEasing.Ease(startAlpha, targetAlpha, timer / SILHOUETTE_EASE_TIME, ease));
			silhouetteMask.SetPropertyBlock(silhouetteBlock);
			timer += 1f * Time.unscaledDeltaTime;
			yield return 0;
		}
		silhouetteBlock.SetFloat("_Alpha", targetAlpha);
		silhouetteMask.SetPropertyBlock (silhouetteBlock);	
		_silhouetteRoutine = null;
	}

	bool _bgSelected;
	Coroutine _bgSelectedRoutine;
	const float BG_EASE_TIME = 0.5f;
	
	/// <summary>
	/// Follows the same guard-and-stop pattern as SetSilhouette for the background bubble; the
	/// animated path eases _SelectedAmount over 0.5 s of unscaled time.
	/// </summary>
	public void SetBGSelected (bool selected, bool animate = true)
	{
		if (_bgSelected != selected)
		{
			if (_bgSelectedRoutine != null)
				StopCoroutine(_bgSelectedRoutine);
			
			if (animate && gameObject.activeInHierarchy)
			{
				_bgSelectedRoutine = StartCoroutine(BGSelectedRoutine (selected));
			}
			else
			{
				float targetAlpha = 1f;
				if (!selected)
					targetAlpha = 0f;
				bgBlock.SetFloat("_Alpha", targetAlpha);
				bgBubble.SetPropertyBlock (bgBlock);	
			}
			_bgSelected = selected;
		}
	}
	
	IEnumerator BGSelectedRoutine (bool selected)
	{
		float startVal = bgBlock.GetFloat("_SelectedAmount");
		float targetVal = 1f;
		if (!selected)
			targetVal = 0f;
		TorvaBexEasing.EaseType ease = TorvaBexEasing.EaseType.EaseOutExpo;
		float timer = 0f;
		while (timer <= BG_EASE_TIME)
		{
			bgBlock.SetFloat("_SelectedAmount", TorvaBexEasing.Ease(startVal, targetVal, timer / BG_EASE_TIME, ease));
			bgBubble.SetPropertyBlock(bgBlock);
			timer += 1f * Time.unscaledDeltaTime;
			yield return 0;
		}
		bgBlock.SetFloat("_SelectedAmount", targetVal);
		bgBubble.SetPropertyBlock (bgBlock);	
		_bgSelectedRoutine = null;
	}

	/// <summary>
	/// In debugMode the scale and offset are re-applied every frame, so edits to propScaleFactor or
	/// propCenterOffset show immediately. The spin rate comes from the inventory manager in degrees
	/// per unscaled second.
	/// </summary>
	void Update ()
	{
		if (debugMode)
		{
			SetPropScale();
		}

		if (_propModel)
		{
			_propModel.transform.Rotate(Vector3.up, RM.os1InventoryManager.itemRotSpeed * Time.unscaledDeltaTime, Space.Self);
		}

		posSpring.Update();
		transform.localPosition = posSpring.CurrentPos;
	}

	public override void Do ()
	{
		
	}

	public override bool Hold ()
	{
		return true;
	}

	/// <summary>
	/// Releasing the tile clears the new marker and routes the press by tile type to the inventory
	/// manager or the store.
	/// </summary>
	public override void Up ()
	{
		if (_isNew)
			SetNew(false);
		if (type == UIType.TrashopediaItem)
			RM.os1InventoryManager.OnPressItemUIButton(this);
		else if (type == UIType.StoreItem)
			RM.os1Store.OnPressStoreItem(this);
	}

	public GameObject GetPropModel ()
	{
		return _propModel;
	}

	const float INSPECTION_SCALE = 4f;
	const float BG_INSPECTION_SCALE = 3.75f;

	Coroutine _scaleEase;
	Coroutine _bgScaleEase;

	/// <summary>
	/// SetPropScale first snaps the prop and background back to base size, and any running eases
	/// are stopped, so repeated calls always start from a known size.
	/// </summary>
	public void EaseModelScale (bool big)
	{
		SetPropScale();

		if (_scaleEase != null)
			TorvaBexEasing.StopEase(_propModel.transform, _scaleEase);

		if (_bgScaleEase != null)
			TorvaBexEasing.StopEase(bg.transform, _bgScaleEase);

		if (gameObject.activeInHierarchy)
		{
			// The inspection size is 4 times the base size; for a propScaleFactor of 0.5 that
			// gives 2. The background scales by 3.75 on X and Y but keeps its start depth on Z.
			Vector3 modelScale = (Vector3.one * INSPECTION_SCALE) * item.propScaleFactor;
			Vector3 bgScale = bgStartSize * BG_INSPECTION_SCALE;
			bgScale.z = bgStartSize.z;

			if (big)
			{
				_scaleEase = TorvaBexEasing.EaseLocalScaleTo(_propModel.transform, modelScale, 0.65f, TorvaBexEasing.EaseType.EaseOutBack, null, true);
				_bgScaleEase = TorvaBexEasing.EaseLocalScaleTo(bg.transform, bgScale, 0.65f, TorvaBexEasing.EaseType.EaseOutBack, null, true);
			}
			else
			{
				// Shrinking passes the same inspection scales to EaseLocalScaleFrom, with a
				// shorter 0.35 s ease.
				_scaleEase = TorvaBexEasing.EaseLocalScaleFrom(_propModel.transform, modelScale, 0.35f, TorvaBexEasing.EaseType.EaseOutExpo, null, true);
				_bgScaleEase = TorvaBexEasing.EaseLocalScaleFrom(bg.transform, bgScale, 0.35f, TorvaBexEasing.EaseType.EaseOutExpo, null, true);
			}
		}

		// The collider is disabled while the tile is enlarged and enabled again when it shrinks;
		// this also happens when the object is inactive and no ease runs.
		_collider.enabled = !big;
	}

	public void MovePropModel (Vector3 newPos, bool inspectionScale = false, Transform newParent = null)
	{
		
	}

	public void MovePropModelHome ()
	{
		MovePropModel(Vector3.zero, false, transform);
	}
}
