/*
 * Holds a CursorType value on a scene object and has no behaviour of its own.
 */
using UnityEngine;

public class CursorHotspot : MonoBehaviour
{
    public CursorType type;
}
