using UnityEngine;

/// <summary>
/// A point in a scene that dialog characters can be told to look at; dialog LookAtTarget items
/// name it by targetID.
/// </summary>
public class OS1CharacterLookTarget : MonoBehaviour
{
    public string targetID = string.Empty;

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// The first target in the loaded scenes with this ID, or null (logged) when none has it; a
    /// null target clears the characters' look.
    /// </summary>
    public static OS1CharacterLookTarget GetTargetByID(string id)
    {
        OS1CharacterLookTarget[] targets = FindObjectsOfType<OS1CharacterLookTarget>();
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].targetID == id)
            {
                return targets[i];
            }
        }
        Debug.LogWarning("No look target with ID " + id + " in the scene");
        return null;
    }
}
