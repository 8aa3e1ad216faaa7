/*
 * Turns configured groups of GameObjects on or off at two moments: during Start, and one frame
 * later through a coroutine. Each GameObjectActiveSetItem pairs its objects with an action and the
 * moment it applies. Items run in array order, so a later item can undo an earlier one.
 */
using UnityEngine;
using System.Collections;

public class GameObjectActiveSet : MonoBehaviour {
	public GameObjectActiveSetItem[] items;

	public enum Context {OnStart, AfterFirstFrame};
	public enum Action {SetActive, SetInactive};

	void Start () {
		TryItems(Context.OnStart);
		StartCoroutine(WaitForFirstFrame());
	}

	IEnumerator WaitForFirstFrame () {
		yield return 0;
		TryItems (Context.AfterFirstFrame);
	}

	void TryItems (Context c) {
		for (int i = 0; i < items.Length; i ++) {
			if (items[i].context == c) {
				for (int j = 0; j < items[i].objects.Length; j ++) {
					if (items[i].action == Action.SetActive) {
						items[i].objects[j].SetActive(true);
					} else if (items[i].action == Action.SetInactive) {
						items[i].objects[j].SetActive(false);
					}
				}
			}
		}
	}
}

[System.Serializable]
public class GameObjectActiveSetItem {
	public GameObject[] objects;
	public GameObjectActiveSet.Action action;
	public GameObjectActiveSet.Context context;
}
