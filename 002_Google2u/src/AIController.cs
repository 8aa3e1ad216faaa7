using UnityEngine;

/// <summary>
/// The tags a creature's part reacts to, read by parts such as Push that sit on the creature.
/// </summary>
public class AIController : MonoBehaviour
{
    public string[] likesTags = new string[0];

    public string[] GetLikesTags()
    {
        return likesTags;
    }
}
