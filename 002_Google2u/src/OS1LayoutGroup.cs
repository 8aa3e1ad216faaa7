/*
 * Each frame, and also in the editor while gizmos draw outside play mode, places this object's
 * direct children in a row or column, one elementSize step apart. UpdateElements rebuilds the list
 * from active children whose ButtonDeluxe reports itself active, so buttons hidden through
 * SetButtonActive close the gap. UpdateLayout then writes world positions along world up and
 * right, with child order deciding slot order.
 */
using System.Collections.Generic;
using UnityEngine;

public class OS1LayoutGroup : MonoBehaviour
{
    public enum LayoutType
    {
        Vertical,
        VerticalDistribute,
        Bottom,
        Top,
        Horizontal,
        HorizontalDistribute,
        Left,
        Right,
        Grid
    }

    public LayoutType layout;

    /// <summary>
    /// Size of the world-space box, centred on this transform, that the Distribute and edge layouts
    /// measure from.
    /// </summary>
    public Vector2 area = Vector2.one;
    public Vector2 elementSize = Vector2.one;

    List<Transform> elements = new List<Transform>();

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            UpdateLayout();
        }
    }
    void UpdateLayout()
    {
        UpdateElements();

        // These area edges are used by Bottom, Top, Left and Right; the centred and distributed
        // cases overwrite them.
        Vector3 top = transform.position + Vector3.up * area.y * 0.5f;
        Vector3 bottom = transform.position - Vector3.up * area.y * 0.5f;

        Vector3 left = transform.position - Vector3.right * area.x * 0.5f;
        Vector3 right = transform.position + Vector3.right * area.x * 0.5f;

        for (int i = 0; i < elements.Count; i++)
        {
            if (layout == LayoutType.Vertical)
            {
                // The stack is centred on this transform whatever area is; 3 elements of height 1
                // go to +1, 0 and −1.
                var len = elementSize.y * elements.Count;

                bottom = transform.position - Vector3.up * len * 0.5f;
                top = transform.position + Vector3.up * len * 0.5f;

                Vector3 middle = Vector3.Lerp(bottom, top, 0.5f);
                // With an even count the middle sits half a step down; example, 2 elements of height
                // 1 are placed at +0.5 and −0.5.
                if (!(elements.Count.IsOdd()))
                    middle -= Vector3.up * (elementSize.y * 0.5f);

                elements[i].position = middle - Vector3.up * elementSize.y * (i - elements.Count / 2);
            }
            else if (layout == LayoutType.VerticalDistribute)
            {
                var len = elementSize.y * elements.Count;

                // When the stack is taller than area it spreads over its own length, so the step
                // never drops below elementSize.y.
                if (len > area.y)
                {
                    bottom = transform.position - Vector3.up * len * 0.5f;
                    top = transform.position + Vector3.up * len * 0.5f;
                }
                else
                {
                    top = transform.position + Vector3.up * area.y * 0.5f;
                    bottom = transform.position - Vector3.up * area.y * 0.5f;
                }

                // Insetting by half an element keeps the outer ones inside the edges; area.y 4,
                // height 1 and 3 elements give +1.5, 0 and −1.5.
                top -= Vector3.up * elementSize.y * 0.5f;
                bottom += Vector3.up * elementSize.y * 0.5f;

                // With one element it is placed in the middle.
                elements[i].position = Vector3.Lerp(top, bottom, elements.Count > 1 ? i / (elements.Count - 1f) : 0.5f);
            }
            if (layout == LayoutType.Bottom)
            {
                // Element 0 ends highest and the last sits centred on the bottom edge; 3 elements
                // of height 1 land at bottom +2, +1 and +0.
                elements[i].position = bottom + Vector3.up * elementSize.y * (elements.Count - 1 - i);
            }
            if (layout == LayoutType.Top)
            {
                elements[i].position = top - Vector3.up * elementSize.y * i;
            }
            else if (layout == LayoutType.Horizontal)
            {
                var len = elementSize.x * elements.Count;

                left = transform.position - Vector3.right * len * 0.5f;
                right = transform.position + Vector3.right * len * 0.5f;

                Vector3 middle = Vector3.Lerp(left, right, 0.5f);
                // With an even count the middle moves half a step right; 2 elements of width 1
                // land at −0.5 and +0.5.
                if (!(elements.Count.IsOdd()))
                    middle += Vector3.right * (elementSize.x * 0.5f);

                elements[i].position = middle + Vector3.right * elementSize.x * (i - elements.Count / 2);
            }
            else if (layout == LayoutType.HorizontalDistribute)
            {
                var len = elementSize.x * elements.Count;

                if (len > area.x)
                {
                    // Here left holds the positive side and right the negative one, and the Lerp
                    // runs from right to left; area.x 4, width 1 and 3 elements put the first at
                    // −1.5 and the last at +1.5.
                    left = transform.position + Vector3.right * len * 0.5f;
                    right = transform.position - Vector3.right * len * 0.5f;
                }
                else
                {
                    left = transform.position + Vector3.right * area.x * 0.5f;
                    right = transform.position - Vector3.right * area.x * 0.5f;
                }

                left -= Vector3.right * elementSize.x * 0.5f;
                right += Vector3.right * elementSize.x * 0.5f;

                elements[i].position = Vector3.Lerp(right, left, elements.Count > 1 ? i / (elements.Count - 1f) : 0.5f);
            }
            else if (layout == LayoutType.Left)
            {
                // Element 0 sits centred on the left edge and each next one a step to the right,
                // while Right puts the last on the right edge.
                elements[i].position = left + Vector3.right * elementSize.x * i;
            }
            else if (layout == LayoutType.Right)
            {
                elements[i].position = right - Vector3.right * elementSize.x * (elements.Count - 1 - i);
            }
        }
    }

    void UpdateElements()
    {
        elements.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                // The ButtonDeluxe may be on the child or on any of its descendants; children
                // without one are left where they are.
                var button = transform.GetChild(i).gameObject.GetComponentInChildren<ButtonDeluxe>();

                if (button != null && button.GetButtonIsActive())
                {
                    elements.Add(transform.GetChild(i));
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(area.x, area.y, 0));

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                Gizmos.DrawWireCube(transform.GetChild(i).position, new Vector3(elementSize.x, elementSize.y, 0));
            }
        }

        // Update doesn't run outside play mode, so the layout is applied here to preview it in the
        // editor.
        if (Application.isEditor && !Application.isPlaying)
        {
            UpdateLayout();
        }
    }
}
