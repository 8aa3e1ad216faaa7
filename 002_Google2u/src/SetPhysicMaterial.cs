/*
 * Assigns the entry of _physicMaterials at the given index to every listed collider; Start applies
 * index 0.
 */
using UnityEngine;

public class SetPhysicMaterial : MonoBehaviour {
    public Collider[] _colliders;
    public PhysicMaterial[] _physicMaterials;

    public bool _setOnStart = true;
    
    private void Start() {
        Set(0);
    }

    public void Set(int index) {
        for (int i = 0; i < _colliders.Length; i++) {
            _colliders[i].material = _physicMaterials[index];
        }
    }
}
