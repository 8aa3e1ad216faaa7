/*
 * Holds an ordered list of dialog items plus special cases that run when the block starts or ends.
 * GetProcessedItems splits each Dialog item into one copy per localized part. ApplySpecialCases,
 * called with onStart true or false, applies a context set, skips the location intro, or replays
 * it and chains into playBlockAfterIntro. ForceSceneChangeIfAvailable follows the chain of
 * follow-up blocks and enters only scene-change, scene-event and context-swap items, without
 * playing dialog.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class OS1DialogBlock : ScriptableObject {
	public string blockName = "New Block";


	public List<OS1DialogItem> items = new List<OS1DialogItem> ();

	// This is how we handle those special cases where we need something to happen at the start of the block, at the end, or etc.
	public enum SpecialCase {
		UseContextSet,
		SkipIntro,
		PlayIntro
	}
	public SpecialCase[] specialCases = new SpecialCase[0];

	public OS1CharacterContextSet contextSet;
	public OS1DialogBlock playBlockAfterIntro;

	public List<OS1DialogItem> GetProcessedItems() {
		List<OS1DialogItem> processedItems = new List<OS1DialogItem> ();
		foreach (OS1DialogItem item in items) {
			if (item.type == OS1DialogItem.Type.Dialog) {
				// For example, a Dialog item with three parts yields three copies, each with
				// processedText set to that part's localized string; items of other types are
				// added as they are, without copying.
				for (int i = 0; i < item.GetDialogPartsCount (); i++) {
					OS1DialogItem newDialogItem = new OS1DialogItem (item);
					newDialogItem.processedText = item.GetLocalizedString (i);
					processedItems.Add (newDialogItem);
				}
			} else {
				processedItems.Add (item);
			}
		}
		return processedItems;
	}

	public void ApplySpecialCases(bool onStart) {
		foreach(var specialCase in specialCases) {

			switch(specialCase) {

				case SpecialCase.UseContextSet:  
					ApplyCharacterContextSet ();
				break;

				case SpecialCase.SkipIntro:
				// SkipIntro acts only at start: it stops the location display and plays the
				// current delivery message right away.
				if (onStart) {
					Debug.Log ("Skip Intro");
					RM.levelSettings.StopLocationDisplayRoutine ();
					ForceStartBlock ();
				}
				break;

				case SpecialCase.PlayIntro:
				if (!onStart) {
					// PlayIntro acts only at the end. With an underground manager present, the
					// follow-up block becomes its override. Otherwise the location-display
					// completion event is replaced by a fresh one whose only listener plays the
					// follow-up block.
					OS1UndergroundManager man = FindObjectOfType<OS1UndergroundManager> ();
					if(man){
						man.SetCurrentBlockOverride(playBlockAfterIntro);
					} else{
						
						RM.levelSettings.onLocationDisplayComplete = null;
						RM.levelSettings.onLocationDisplayComplete = new UnityEngine.Events.UnityEvent ();
						RM.levelSettings.onLocationDisplayComplete.AddListener (()=>{
							RM.levelSettings.ForcePlayDialog (playBlockAfterIntro);
						});
					}

					// The intro is replayed in both paths, after the follow-up has been queued.
					RM.levelSettings.ForcePlayLocationIntro ();
				}
				break;
				default:
				break;

			}
			
		}
	}

	void ForceStartBlock() {
		// Requires an OS1UndergroundManager in the scene; FindObjectOfType returns null when there
		// is none.
		FindObjectOfType<OS1UndergroundManager> ().PlayCurrentDeliveryMessage ();
	}

	void ApplyCharacterContextSet() {
		if (contextSet != null) {
			RM.os1CharacterManager.SetCharacterContextSet (contextSet);
		}
		return;
	}

	public void ForceSceneChangeIfAvailable() {
		ForceSceneChangeRecursive (this);
	}

	void ForceSceneChangeRecursive(OS1DialogBlock block) {
		// When a follow-up block exists, only that chain is processed and this block's own items
		// are skipped.
		if (block.playBlockAfterIntro != null ) {
			ForceSceneChangeRecursive (block.playBlockAfterIntro);
			return;
		}
		for(var i = 0; i < block.items.Count; i++ ) {
			if (block.items [i].type == OS1DialogItem.Type.SceneChange ) {
				block.items [i].Enter ();
			}
			if (block.items [i].type == OS1DialogItem.Type.SceneEvent ) {
				block.items [i].Enter ();
			}
			if (block.items [i].type == OS1DialogItem.Type.ContextSwap ) {
				block.items [i].Enter ();
			}
			if (block.items [i].type == OS1DialogItem.Type.BlockChain ) {
				// Chained blocks are walked recursively, so their scene changes, events and
				// context swaps are entered too.
				ForceSceneChangeRecursive (block.items [i].blockToChain);
			}
		}
	}

}
