// Stand-in for the iTweenPath component that ships with iTween (not the asset's code): a named list of
// path nodes, found by name among the loaded paths. startCam/endCam are the game's own additions.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();
    public GameObject startCam;
    public GameObject endCam;

    /// <summary>The nodes of the enabled path with this name (case ignored), or null.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath path in FindObjectsOfType<iTweenPath>())
        {
            if (string.Equals(path.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
            {
                return path.nodes.ToArray();
            }
        }
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
