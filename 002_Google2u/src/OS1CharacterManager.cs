/// <summary>
/// Tracks the current context of each dialog actor and drives every OS1DialogCharacter in the scene
/// to match it. On Start it registers itself in RM, and Setup gathers the scene's characters and
/// dialog shots and gives each actor the "DEFAULT" context. It then applies the starting context
/// set or refreshes visibility. Only characters whose context equals their actor's current context
/// are active. The Try* methods pass that context down so each character decides whether it is the
/// one to act. The static Get* helpers search the scene afresh and build newline-separated lists.
/// The force-cut flag is shared with OS1DialogCharacter.DoBTC.
/// </summary>
public class OS1CharacterManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Filled by Setup with every OS1DialogCharacter found in the scene; several entries can share
    /// one actor, each with its own context.
    /// </summary>
    private OS1DialogCharacter[] sceneCharacters;

    [UnityEngine.TooltipAttribute("Leave this empty if it's getting set by a dialog block")]
    public OS1CharacterContextSet startingContextSet;

    /// <summary>
    /// Current context per actor; Setup gives an entry to every actor that has a character in the
    /// scene, so indexer lookups for any other actor throw KeyNotFoundException.
    /// </summary>
    private System.Collections.Generic.Dictionary<OS1DialogActor, string> actorContexts = new System.Collections.Generic.Dictionary<OS1DialogActor, string>();
    /// <summary>
    /// Maps shotID to its shot; rebuilt by Setup and read only by TryCamera.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, OS1DialogShot> dialogShots = new System.Collections.Generic.Dictionary<string, OS1DialogShot>();
    /// <summary>
    /// Written and read through SetForceCut and GetForceCut by OS1DialogCharacter.DoBTC, carrying a
    /// forced cut over to the next shot.
    /// </summary>
    private bool _lastCamWasForceCut;

    private void Start()
    {
        // Registers this instance before Setup so other scripts can reach it through RM.
        RM.os1CharacterManager = this;
        this.Setup();
    }

    public void SetForceCut(bool cut)
    {
        this._lastCamWasForceCut = cut;
    }

    public bool GetForceCut()
    {
        return this._lastCamWasForceCut;
    }

    public void RefreshAvailableCharacters()
    {
        this.Setup();
    }

    private void Setup()
    {
        // Both dictionaries are rebuilt, so a refresh forgets destroyed objects and resets every
        // actor to "DEFAULT" or the starting set.
        this.actorContexts = new System.Collections.Generic.Dictionary<OS1DialogActor, string>();
        this.dialogShots = new System.Collections.Generic.Dictionary<string, OS1DialogShot>();
        this.PopulateSceneCharactersArray();
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // Skips actors already added, since one actor can have a character per context.
            if (!this.actorContexts.ContainsKey(this.sceneCharacters[i].associatedActor))
            {
                this.actorContexts.Add(this.sceneCharacters[i].associatedActor, "DEFAULT");
            }
        }
        // SetCharacterContextSet ends with UpdateCharacterContexts itself, so each branch
        // refreshes visibility exactly once.
        if (this.startingContextSet != null)
        {
            this.SetCharacterContextSet(this.startingContextSet);
        }
        else
        {
            this.UpdateCharacterContexts();
        }
        OS1DialogShot[] shots = UnityEngine.Object.FindObjectsOfType<OS1DialogShot>();
        for (int j = 0; j < shots.Length; j++)
        {
            // Dictionary.Add throws ArgumentException if two shots in the scene share a shotID.
            this.dialogShots.Add(shots[j].shotID, shots[j]);
        }
    }

    public void SetCharacterContextSet(OS1CharacterContextSet contextSet)
    {
        // Every listed actor context is written before the visibility refresh below.
        for (int i = 0; i < contextSet.actorContexts.Length; i++)
        {
            this.SetCharacterContext(contextSet.actorContexts[i].actor, contextSet.actorContexts[i].context, false);
        }
        this.UpdateCharacterContexts();
    }

    public void SetCharacterContext(OS1DialogActor actor, string context, bool updateImmediately = true)
    {
        // The indexer adds a new actor or overwrites an existing context, and visibility is
        // recomputed at once.
        this.actorContexts[actor] = context;
        this.UpdateCharacterContexts();
    }

    private void UpdateCharacterContexts()
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // A character is active only when its own context equals its actor's current one; for
            // example, with the actor set to "NIGHT", its "NIGHT" character shows and its
            // "DEFAULT" character hides.
            this.sceneCharacters[i].character.SetActive(this.sceneCharacters[i].context == this.actorContexts[this.sceneCharacters[i].associatedActor]);
        }
    }

    public void TrySetCharacter(OS1DialogActor actor)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // Every character is offered the actor, and TryShowActor also retags all of them as
            // speaker or not. Each match becomes the dialog system's current character, so if
            // several match, the last one found wins.
            if (this.actorContexts.ContainsKey(actor) && this.sceneCharacters[i].TryShowActor(actor, this.actorContexts[actor]))
            {
                RM.os1DialogSystem.SetCurrentCharacter(this.sceneCharacters[i]);
                // The offscreen-talker arrow follows the character only while the dialog system is
                // not under manual camera control.
                if (!RM.os1DialogSystem.GetIsUsingManualCameraControl())
                {
                    RM.os1DialogSystem.GetCurrentDialogBox().SetOffscreenTalkerUI(this.sceneCharacters[i]._screenType);
                }
            }
        }
    }

    public void TrySetSpeaker(OS1DialogActor actor)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // Each character marks itself as speaker only if it is this actor in the actor's
            // current context; all others go back to looking at the speaker.
            this.sceneCharacters[i].TrySetSpeaker(actor, this.actorContexts[actor]);
        }
    }

    public void TrySetActorLook(OS1DialogActor actorLooking, OS1DialogActor actorBeingLookedAt)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // The outer match switches the looking actor's character to head-look mode. The inner
            // loop then tags the looked-at actor's current-context character as the speaker, so
            // the looker's head turns toward it.
            if (this.sceneCharacters[i].associatedActor == actorLooking)
            {
                this.sceneCharacters[i].TrySetSpeakerOther(actorLooking, this.actorContexts[actorLooking]);
                for (int j = 0; j < this.sceneCharacters.Length; j++)
                {
                    if (this.sceneCharacters[j].associatedActor == actorBeingLookedAt)
                    {
                        this.sceneCharacters[j].TrySetSpeaker(actorBeingLookedAt, this.actorContexts[actorBeingLookedAt]);
                    }
                }
            }
        }
    }

    public void TrySetLookTarget(OS1DialogActor actor, OS1CharacterLookTarget lookTarget)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            if (this.sceneCharacters[i].associatedActor == actor)
            {
                // The character ignores the target unless its context equals the actor's current
                // one.
                this.sceneCharacters[i].TrySetLookTarget(lookTarget, this.actorContexts[actor]);
            }
        }
    }

    public void TrySetLookTarget(OS1CharacterLookTarget lookTarget)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // Applies the target to every character that is in its actor's current context.
            this.sceneCharacters[i].TrySetLookTarget(lookTarget, this.actorContexts[this.sceneCharacters[i].associatedActor]);
        }
    }

    public void TryPlayAnimation(OS1DialogActor actor, string animationName)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            // Plays only on the actor's character in the current context, and only if that
            // character is active in the hierarchy.
            if (this.sceneCharacters[i].associatedActor == actor && this.sceneCharacters[i].context == this.actorContexts[actor] && this.sceneCharacters[i].gameObject.activeInHierarchy)
            {
                this.sceneCharacters[i].PlayAnimation(animationName);
            }
        }
    }

    public void TryCamera(string cameraID)
    {
        // An unknown ID only logs "No camera" and leaves the camera as it is.
        if (this.dialogShots.ContainsKey(cameraID))
        {
            UnityEngine.Debug.Log("Camera Control: " + cameraID);
            UnityEngine.Debug.Log("--> " + this.dialogShots[cameraID].name);
            this.dialogShots[cameraID].DoBtc();
            return;
        }
        UnityEngine.Debug.Log("No camera");
    }

    private void PopulateSceneCharactersArray()
    {
        this.sceneCharacters = UnityEngine.Object.FindObjectsOfType<OS1DialogCharacter>();
    }

    /// <summary>
    /// This static helper searches the scene itself, so it works without Setup. It lists one line
    /// per context found for the actor.
    /// </summary>
    public static string GetAvailableContextInfo(OS1DialogActor actor)
    {
        OS1DialogCharacter[] characters = UnityEngine.Object.FindObjectsOfType<OS1DialogCharacter>();
        string text = "Available Contexts:\n";
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].associatedActor == actor)
            {
                text = text + characters[i].context + "\n";
            }
        }
        return text;
    }

    public static string GetAvailableShotIDs()
    {
        OS1DialogShot[] shots = UnityEngine.Object.FindObjectsOfType<OS1DialogShot>();
        string text = "Available Shots:\n";
        for (int i = 0; i < shots.Length; i++)
        {
            text = text + shots[i].shotID + "\n";
        }
        return text;
    }

    public static string GetAvailableSceneEventIDs()
    {
        // Event IDs from every database are joined one per line, in the order the databases are
        // found.
        OS1SceneEventDatabase[] databases = UnityEngine.Object.FindObjectsOfType<OS1SceneEventDatabase>();
        string text = "Available Events:\n";
        for (int i = 0; i < databases.Length; i++)
        {
            for (int j = 0; j < databases[i].events.Count; j++)
            {
                text = text + databases[i].events[j].id + "\n";
            }
        }
        return text;
    }

    public static string GetAvailableAnimations(OS1DialogActor actor)
    {
        OS1DialogCharacter[] characters = UnityEngine.Object.FindObjectsOfType<OS1DialogCharacter>();
        string text = "Available Animations:\n";
        for (int i = 0; i < characters.Length; i++)
        {
            // Only the first character found for the actor is inspected. If it has an Animator,
            // its controller's clips are listed; the method returns either way.
            if (characters[i].associatedActor == actor)
            {
                UnityEngine.Animator componentInChildren = characters[i].GetComponentInChildren<UnityEngine.Animator>();
                if (componentInChildren)
                {
                    UnityEngine.AnimationClip[] animationClips = componentInChildren.runtimeAnimatorController.animationClips;
                    for (int j = 0; j < animationClips.Length; j++)
                    {
                        text = text + animationClips[j].name + "\n";
                    }
                }
                return text;
            }
        }
        return text;
    }

    public void ClearLookAtTargets(OS1DialogActor actor)
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            if (this.sceneCharacters[i].associatedActor == actor)
            {
                this.sceneCharacters[i].TryClearLookTarget(this.actorContexts[actor]);
            }
        }
    }

    /// <summary>
    /// Clears look targets on every character that is in its actor's current context.
    /// </summary>
    public void ClearLookAtTargets()
    {
        for (int i = 0; i < this.sceneCharacters.Length; i++)
        {
            this.sceneCharacters[i].TryClearLookTarget(this.actorContexts[this.sceneCharacters[i].associatedActor]);
        }
    }
}
