/*
 * Empty component that declares no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class OS1MapCursor : MonoBehaviour {

}
