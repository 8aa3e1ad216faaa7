// Stand-in for UnityEngine.Audio (not Unity's code). The game names this namespace in a `using` only
// (ReusableSound.cs) and calls nothing in it; this one type makes the namespace exist. It mixes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
