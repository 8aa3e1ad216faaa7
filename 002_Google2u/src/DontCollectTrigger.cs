using UnityEngine;

public class DontCollectTrigger : MonoBehaviour {
    
    void OnTriggerEnter (Collider other) {
        FallState fs = other.GetComponent<FallState>();
        //only for use in vac mode!!
        if ((bool)fs) fs.ignoreCollection = true;
    }

    void OnTriggerExit(Collider other) {
        FallState fs = other.GetComponent<FallState>();
        //only for use in vac mode!!
        if ((bool)fs) fs.ignoreCollection = false;
    }
}
