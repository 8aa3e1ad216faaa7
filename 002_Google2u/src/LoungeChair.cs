/*
 * Mirrors the chair's foot and back hinges onto two joints each frame, turning each part's local X
 * angle into a Y rotation of its joint. Start stops the base colliding with the foot and back and
 * starts the snore animation.
 */
using UnityEngine;

public class LoungeChair : MonoBehaviour
{
    public Transform foot;
    public Transform cocoJoint;
    public Transform back;
    public Transform cocoBackJoint;
    public Collider baseCollider;
    public Collider backCollider;
    public Animation snoreAnim;

    void Start()
    {
        Physics.IgnoreCollision(baseCollider, foot.GetComponent<Collider>());
        Physics.IgnoreCollision(baseCollider, backCollider);
        snoreAnim.Play();
    }

    void Update()
    {
        Vector3 footEuler = foot.localRotation.eulerAngles;
        footEuler.y = footEuler.x;
        footEuler.x = 0;
        footEuler.z = 0;

        // A foot tilted 30 degrees about X turns the joint 30 degrees about Y; the other axes are
        // zeroed.
        cocoJoint.localRotation = Quaternion.Euler(footEuler);

        Vector3 backEuler = back.localRotation.eulerAngles;
        backEuler.y = backEuler.x;
        backEuler.x = 0;
        backEuler.z = 0;

        cocoBackJoint.localRotation = Quaternion.Euler(backEuler);
    }
    public void SnoreSound()
    {
        AudioController.Play("Snore");
    }
}
