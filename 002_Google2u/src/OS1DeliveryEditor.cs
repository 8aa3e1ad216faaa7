using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's deliveries in play order. It sits on the "DeliveryEditor" prefab in Resources,
/// which DataManager.Initialize loads to read the list.
/// </summary>
public class OS1DeliveryEditor : MonoBehaviour
{
    public List<OS1Delivery> deliveryList = new List<OS1Delivery>();
}
