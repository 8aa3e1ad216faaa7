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
        // The base must not collide with the parts moving on it, or they would push against it.
        Physics.IgnoreCollision(baseCollider, foot.GetComponent<Collider>());
        Physics.IgnoreCollision(baseCollider, backCollider);
        snoreAnim.Play();
    }

    void Update()
    {
        // The X rotation of each physical part is copied onto the Y rotation of its joint.
        Vector3 dum = foot.localRotation.eulerAngles;
        dum.y = dum.x;
        dum.x = 0;
        dum.z = 0;

        cocoJoint.localRotation = Quaternion.Euler(dum);

        Vector3 dum2 = back.localRotation.eulerAngles;
        dum2.y = dum2.x;
        dum2.x = 0;
        dum2.z = 0;

        cocoBackJoint.localRotation = Quaternion.Euler(dum2);
    }
    public void SnoreSound()
    {
        AudioController.Play("Snore");
    }
}
