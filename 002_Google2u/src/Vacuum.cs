/*
 * Editor-only test of a vacuum effect. While T is held, it grows the mesh to full size, enables
 * the force generators and plays the "Tornado" sound. Otherwise it shrinks the mesh to zero width
 * and stops them. The mesh's full width tracks the hole's scale, and the object eases toward the
 * hole while spinning.
 */
using UnityEngine;

public class Vacuum : MonoBehaviour
{
    public Transform mesh;
    Vector3 targetScale;
    Vector3 maxScale;
    Vector3 minScale;

    public GameObject force;

    public ForceGenerator[] forceGens;

    public float rotSpeed = 5.0f;

    void Start()
    {
        // Keeps the height and collapses only x and z, so the mesh shrinks to a line rather than
        // vanishing.
        minScale = new Vector3(0, mesh.localScale.y, 0);
        maxScale = mesh.localScale;
        targetScale = minScale;
        mesh.localScale = minScale;
    }
   
    // Update is called once per frame
    void Update()
    {
        if(Application.isEditor && Input.GetKey(KeyCode.T))
        {
            targetScale = maxScale;
            foreach(var g in forceGens)
                g.enabled = true;
            if(!AudioController.IsPlaying("Tornado"))
                AudioController.Play("Tornado");
        }
        else
        {
            foreach(var g in forceGens)
                g.enabled = false;
            targetScale = minScale;
            AudioController.Stop("Tornado");
        }

        var h = RM.holeScale.GetScale();
        maxScale.x = h;
        maxScale.z = h;

        UpdateScale();
        FollowHole();

        Rotate();
    }

    void UpdateScale()
    {
        mesh.localScale = Vector3.Lerp(mesh.localScale, targetScale, Time.deltaTime * 20);
    }

    void Rotate()
    {
        // Turns a fixed rotSpeed degrees each frame, so the spin speed depends on frame rate.
        mesh.Rotate(0, -rotSpeed, 0, Space.Self);
    }

    void FollowHole()
    {
        transform.position = Vector3.Lerp(transform.position, RM.holePos, Time.deltaTime * 20);
    }

}
