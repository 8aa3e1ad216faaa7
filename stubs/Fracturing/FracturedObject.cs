// Stand-in for the Ultimate Fracturing asset's FracturedObject and FracturedChunk (not the asset's code).
// The chunks are pre-broken pieces with rigidbodies; exploding or collapsing frees them.
using System.Collections.Generic;
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public List<FracturedChunk> ListFracturedChunks = new List<FracturedChunk>();

    /// <summary>Frees every chunk and gives it an impulse of force away from position plus upForce upwards.</summary>
    public void ExplodeChunks(float force, Vector3 position, float upForce)
    {
        foreach (Rigidbody body in FreeChunks())
        {
            Vector3 away = body.position - position;
            body.AddForce(away.normalized * force + Vector3.up * upForce, ForceMode.Impulse);
        }
    }

    /// <summary>Frees every chunk to fall under gravity.</summary>
    public void CollapseChunks()
    {
        FreeChunks();
    }

    private List<Rigidbody> FreeChunks()
    {
        List<Rigidbody> bodies = new List<Rigidbody>();
        foreach (FracturedChunk chunk in ListFracturedChunks)
        {
            Rigidbody body = chunk != null ? chunk.GetComponent<Rigidbody>() : null;
            if (body != null)
            {
                body.isKinematic = false;
                bodies.Add(body);
            }
        }
        return bodies;
    }
}

public class FracturedChunk : MonoBehaviour
{
}
