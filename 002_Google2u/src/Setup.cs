/*
 * Sets up persistent game services from whichever scene loads first. Awake keeps only the first
 * instance and ensures an input manager exists. It creates respawn particles and initializes data.
 * It then creates the audio controller, HUD scene, particles scene and scene manager when they are
 * not already present, marking created objects to survive scene loads. Start fades the screen in
 * only when Awake had to load the HUD scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;

/// <summary>
/// Place one of these in your intro scene to make sure the players persist and nothing is getting cleared out.
/// </summary>
public class Setup : MonoBehaviour
{
	public static Setup s;

	public bool debugDontLoadHUD;
	bool _startWithScreenFade;

	void CheckInControlManager()
	{
		// Creates the input manager only when none is found in the loaded scenes.
		if (FindObjectOfType<InControlManager>() == null)
		{
			var icm_go = new GameObject("Input Manager");
			var icm = icm_go.AddComponent<InControlManager>();
			icm.enableNativeInput = true;
			DontDestroyOnLoad(icm_go);
		}
	}
    private void Start()
    {
        if(_startWithScreenFade)
        {
            RM.screenFade.StartFade(true, 1f);
        }
    }

    void Awake()
    {
        // Achievement setup runs before the duplicate check, so it also runs for instances that
        // are about to be destroyed.
        OS1Achievements.Setup();

        if (RM.setup != null)
        {
            Destroy(gameObject);
            return;
        }

        CheckInControlManager();

        RM.setup = this;
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 60;

        RM.respawnParticles = Utils.CreateObjectFromResources("Particles/RespawnParticles", "_RespawnParticles").GetComponent<ParticleSystem>();
        DontDestroyOnLoad(RM.respawnParticles.gameObject);
        Debug.Log("PRE DATA MANAGER INIT");
        DataManager.Initialize();
        Debug.Log("POST DATA MANAGER INIT");

        if (!SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
        {
            Debug.Log("PRE AUDIO CONTROLLER INIT");
            GameObject aud = Utils.CreateObjectFromResources("AudioController", "_AudioController");
            if (aud != null)
                DontDestroyOnLoad(aud);
            Debug.Log("POST AUDIO CONTROLLER INIT");
        }

        if (!debugDontLoadHUD)
        {
            if (!GameObject.Find("_HUD"))
            {
                // Checking both the _HUD object and an already loaded hud scene keeps the additive
                // load from happening twice.
                if(!UnityEngine.SceneManagement.SceneManager.GetSceneByName("hud").IsValid())
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("hud", LoadSceneMode.Additive);
                    _startWithScreenFade = true;
                }
            }
        }

        if (!GameObject.Find("_ParticleManager"))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("particles", LoadSceneMode.Additive);
        }

        if (!GameObject.Find("_SceneManager"))
        {
            // As a child of this persistent object, the scene manager survives scene loads.
            GameObject sceneManager = Utils.CreateObjectFromResources("_SceneManager", "_SceneManager");
            sceneManager.transform.parent = this.transform;
        }
    }

}
