using System;
using UnityEngine;

/// <summary>
/// A set of actor contexts applied together (OS1CharacterManager.SetCharacterContextSet): each
/// entry shows that actor's character variant whose context matches. An asset, as the dialog
/// blocks that reference it are.
/// </summary>
[CreateAssetMenu]
public class OS1CharacterContextSet : ScriptableObject
{
    [Serializable]
    public class ActorContext
    {
        public OS1DialogActor actor;
        public string context;
    }

    public ActorContext[] actorContexts = new ActorContext[0];
}
