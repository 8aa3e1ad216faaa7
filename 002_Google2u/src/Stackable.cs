/*
 * An empty marker component that other code can look for on a game object.
 */
using UnityEngine;

public class Stackable : MonoBehaviour
{
}
