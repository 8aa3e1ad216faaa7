/*
 * In Awake, sets the render queue of material i to m_queues[i], up to the shorter of the two
 * arrays. Renderer.materials yields this renderer's own copies.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {

	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake () {
		Material[] materials = GetComponent<Renderer>().materials;
		for (int i = 0; i < materials.Length && i < m_queues.Length; i++) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
