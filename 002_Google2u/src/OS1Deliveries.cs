/*
 * Declares a menu type that adds nothing to OS1Menu.
 */
using UnityEngine;

public class OS1Deliveries : OS1Menu
{

}
