// Stand-in for UnityEngine.SocialPlatforms.GameCenter (a stand-in, not Unity's code): the game only names the
// namespace in a `using`; Game Center does not exist here.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
