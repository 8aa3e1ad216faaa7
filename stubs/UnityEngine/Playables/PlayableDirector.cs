// Stand-in for UnityEngine.Playables (not Unity's code). The game names this namespace in a `using` only
// (GameCutscene.cs) and calls nothing in it; this one type makes the namespace exist. It plays no timeline.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
