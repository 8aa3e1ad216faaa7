/*
 * One flock bird. It cycles through wingFrames, activating one frame every animationFrameTime
 * seconds, and holds frame 1 while gliding. SetPosition is called externally each frame. It places
 * the bird on a spline at t plus its own tOffset, shifts it by positionOffset in local space, and
 * sets glide from the resulting orientation.
 */
using UnityEngine;

public class TinyBird : MonoBehaviour
{
    public GameObject[] wingFrames;
    float frameTimer;
    int currentFrame;

    [HideInInspector]
    public float tOffset;
    bool glide = false;

    public float animationFrameTime = 0.2f;
    [HideInInspector]
    public Vector3 positionOffset = Vector3.zero;

    void Start ()
    {
        SetAnimationFrame(currentFrame);
    }
	
	void Update ()
    {
        if (glide)
        {
            SetAnimationFrame(1);
        }
        else
        {
            frameTimer += 1 * Time.deltaTime;

            if (frameTimer >= animationFrameTime)
            {
                frameTimer = 0;
                currentFrame++;

                if (currentFrame >= wingFrames.Length)
                {
                    currentFrame = 0;
                }

                SetAnimationFrame(currentFrame);
            }
        }
    }

    public void SetPosition(Spline spline, float t)
    {
        // Wraps once past the end, for example t 0.95 plus tOffset 0.08 gives 1.03, which becomes
        // 0.03.
        float tEnd = t + tOffset;

        if (tEnd > 1)
        {
            tEnd--;
        }

        transform.position = spline.GetPositionOnSpline(tEnd);
        // Space.Self uses the rotation still held from the previous frame, because the new
        // rotation is only set on the next line.
        transform.Translate(positionOffset, Space.Self);
        transform.rotation = spline.GetOrientationOnSpline(tEnd);

        // With y zeroed, the dot equals one minus the squared y share of the normalized Euler
        // vector. Euler (0, 90, 0) gives 0 and glides, while (30, 0, 0) gives 1 and flaps.
        Vector3 normX = transform.rotation.eulerAngles.normalized;
        normX.y = 0;
        float dot = Vector3.Dot(normX, transform.rotation.eulerAngles.normalized);

        glide = (dot < 0.25f);
    }

    void SetAnimationFrame(int frame)
    {
        // Exactly the frame whose index matches stays active; an index outside the array leaves
        // all frames off.
        for (int i = 0; i < wingFrames.Length; i++)
        {
            wingFrames[i].SetActive(i == frame);
        }
    }
}
