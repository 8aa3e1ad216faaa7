/*
 * Stores one inventory item as an editor-created asset: the prop to show, its store price and
 * state, display text with optional localization IDs, and display tuning. The name and the
 * description each resolve through ScriptLocalization with an "Inventory/" prefix when their ID is
 * non-empty. When the ID is empty they fall back to the raw text and log a warning. The private
 * properties pass those results to the Odin InfoBoxes, so the inspector previews the resolved
 * text.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using I2.Loc;
using System;

[System.Serializable]
[CreateAssetMenu]
public class OS1InventoryItem : ScriptableObject
{
	[Header("Data")]
	public GameObject prop;

	[Header("StoreItem Data")]
	public int storeItemPrice;
	public StoreItemState storeState;
	public enum StoreItemState
	{
		NA,
		Available,
		Unavailable,
		Owned
	}

	/// <summary>
	/// Private and not marked for serialization, so it is not saved with the asset and stays null
	/// until SetDelivery runs.
	/// </summary>
	private OS1Delivery _delivery;

	[DisableIf("HasLocalizedItemName")]
	[Header("Item Info")]
	[InfoBox("Not Localized", InfoMessageType.Error, "IsItemNotLocalized")]
	[InfoBox("Item Localized", InfoMessageType.Info, "IsItemLocalized")]
	public string itemName = "Item name";
	/// <summary>
	/// The $ prefix makes Odin read the private itemNameLocalized property, so the box shows the
	/// looked-up text while an ID is set.
	/// </summary>
	[InfoBox("$itemNameLocalized", InfoMessageType.None, "HasLocalizedItemName")]
	public string itemNameID = string.Empty;
	[DisableIf("HasLocalizedItemDescription")]
	[TextArea(2, 5)]
	public string itemDescription = "Item Description";
	[InfoBox("$itemDescriptionLocalized", InfoMessageType.None, "HasLocalizedItemDescription")]
	public string itemDescriptionID = string.Empty;

	public float propScaleFactor = 1.0f;
	public Vector3 propCenterOffset = Vector3.zero;
	public int maxOwned = 1;
	public string achievementID = string.Empty;

	public void SetDelivery(OS1Delivery d)
	{
		_delivery = d;
	}

	public OS1Delivery GetDelivery()
	{
		return _delivery;
	}

	public bool HasLocalizedItemName()
	{
		// An empty ID means not localized; an ID of "Chair" would be looked up as
		// "Inventory/Chair".
		return itemNameID != null && itemNameID != string.Empty;
	}

	public bool HasLocalizedItemDescription()
	{
		return itemDescriptionID != null && itemDescriptionID != string.Empty;
	}

	public bool IsItemLocalized()
	{
		// Needs both IDs; an item with only a name ID still shows the Not Localized error box.
		return HasLocalizedItemName() && HasLocalizedItemDescription();
	}

	public bool IsItemNotLocalized()
	{
		return !IsItemLocalized();
	}

	public string GetLocalizedItemName()
	{
		if (HasLocalizedItemName()) {
			return ScriptLocalization.Get("Inventory/" + itemNameID);
		}
		Debug.LogWarning("Using non-localized item name: " + itemName);
		return itemName;
	}

	public string GetLocalizedItemDescription()
	{
		if (HasLocalizedItemDescription()) {
			return ScriptLocalization.Get("Inventory/" + itemDescriptionID);
		}
		Debug.LogWarning("Using non-localized item name: " + itemDescription);
		return itemDescription;
	}

	private string itemNameLocalized {
		get {
			return GetLocalizedItemName();
		}
	}
	private string itemDescriptionLocalized {
		get {
			return GetLocalizedItemDescription();
		}
	}

	/// <summary>
	/// Unlike the item getters, this takes the full key and adds no "Inventory/" prefix.
	/// </summary>
	public static string GetLocalizedString(string id)
	{
		return ScriptLocalization.Get(id);
	}
}
