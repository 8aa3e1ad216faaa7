/*
 * Counts how long the hole keeps smelling this object. After smellTime seconds of unbroken
 * smelling it switches the HUD to cam and, if canExpire, disables itself. Its particle alpha
 * follows the hole's distance, capped at maxAlpha.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SmellTrigger : MonoBehaviour
{
    public Camera cam;
    public float smellTime = 0.5f, radius = 5, maxAlpha = 0.5f;

    float smellTimer;

    public bool canExpire = true;
    bool smelled;

    public ParticleSystem particles;
    Material particleMat;

    bool smelledThisFrame;

    void Start()
    {
        particleMat = particles.GetComponent<Renderer>().material;
    }

    void Update()
    {
        float dis = Vector3.Distance(transform.position, RM.holePos);
        Color mat = particleMat.color;
        mat.a = Utils.ScaleFloatToRange(dis, radius, 1);
        mat.a = Mathf.Clamp(mat.a, 0, maxAlpha);
        particleMat.color = mat;
    }

    /// <summary>
    /// OnSmell is called from SmellManager's Update, which runs before this LateUpdate, so any
    /// frame without a call resets progress: smelling must be continuous, 0.5 seconds by default.
    /// </summary>
    void LateUpdate()
    {
        if(!smelledThisFrame)
        {
            smellTimer = 0;
        }
        smelledThisFrame = false;
    }

    public void OnSmell()
    {
        if(!smelled)
        {
            smellTimer += 1 * Time.deltaTime;

            Debug.Log("Smell Progress: " + smellTimer + " / " + smellTime);

            if(smellTimer >= smellTime)
            {
                smelled = true;
                OnActivated();
            }
        }
        smelledThisFrame = true;
        

    }

    public void OnActivated()
    {
        RM.hudCameraSwap.SetState(true, cam);
        RM.hudCameraSwap.Swap(cam);

        Debug.Log("Smell activated");
        if(canExpire)
        {
            this.gameObject.SetActive(false);
        }
    }

    void OnDrawGizmos()
    {
    }
}
