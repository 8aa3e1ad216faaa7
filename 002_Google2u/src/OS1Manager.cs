/*
 * Component with no fields or methods and no behaviour of its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random=UnityEngine.Random;

public class OS1Manager : MonoBehaviour {

	
}
