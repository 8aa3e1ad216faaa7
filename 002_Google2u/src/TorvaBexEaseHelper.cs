/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.

public class TorvaBexEaseHelper : MonoBehaviour {}
