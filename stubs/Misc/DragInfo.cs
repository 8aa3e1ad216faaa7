// Stand-in for the touch-gesture asset's DragInfo (not the asset's code): the data sent with the
// OnDraggingStart/OnDragging/OnDraggingEnd messages.
using UnityEngine;

public class DragInfo
{
    public Vector2 delta;
    public Vector2 pos;
    public int fingerCount;

    public DragInfo(Vector2 delta, Vector2 pos, int fingerCount)
    {
        this.delta = delta;
        this.pos = pos;
        this.fingerCount = fingerCount;
    }
}
