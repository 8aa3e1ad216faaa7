/*
 * Copies the chosen sorting order and layer to this object's Renderer on enable and on inspector
 * edits.
 */
using UnityEngine;

public class STMChangeSortingOrder : MonoBehaviour
{
	public int sortingOrder = 0;
	public string sortingLayer = "Default";

	private void OnEnable()
	{
		Refresh();
	}
	private void OnValidate()
	{
		Refresh();
	}
	public void Refresh()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.sortingOrder = sortingOrder;
			r.sortingLayerName = sortingLayer;
		}
	}
}
