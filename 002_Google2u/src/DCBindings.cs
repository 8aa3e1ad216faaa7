/*
 * Creates default player actions on enable, destroys them on disable, and registers itself as
 * RM.bindings at Start.
 */
using UnityEngine;
using System.Xml.Serialization;
using InControl;


public class DCBindings : MonoBehaviour {
	
	public DCPlayerActions playerActions;
	
	string saveData;
	
	void OnEnable () {
		playerActions = DCPlayerActions.CreateWithDefaultBindings();
	}
	
	void OnDisable () {
		playerActions.Destroy();
	}


	void Start()
	{
		RM.bindings = this;
	}

}
