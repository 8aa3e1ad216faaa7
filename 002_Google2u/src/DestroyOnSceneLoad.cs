/*
 * Logs its object's name and destroys that object whenever OnSceneLoaded is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestroyOnSceneLoad : MonoBehaviour {

    void Start () {
    }

    void OnSceneLoaded(Scene scn, LoadSceneMode mode) {
        Debug.Log("I tried to destroy myself: " + gameObject.name);
        Destroy(gameObject);
    }
}
