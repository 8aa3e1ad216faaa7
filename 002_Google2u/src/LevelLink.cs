/*
 * LinkToLevel loads the scene named linkName; Start only logs a message when that name is null or
 * empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLink : MonoBehaviour
{
    public string linkName;

    // Use this for initialization
    public void Start()
    {
        if (linkName == null || linkName == string.Empty)
            print(name + " doesn't have a level link");
    }
    public void LinkToLevel()
    {
        SceneManager.LoadScene(linkName);
    }

}
