/*
 * Empty component flagged to also run in edit mode; it defines no behavior.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderDepthBufferInEditor : MonoBehaviour {

}
