// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (a stand-in, not Unity's code): they keep their
// state; nothing is laid out or drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
