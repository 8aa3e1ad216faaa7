using UnityEngine;

public class TrafficLevelManager : MonoBehaviour
{
    public int stageIndex;
    public GameObject scooter;

    // Start is called before the first frame update
    void Start()
    {
        scooter.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // From camera stage 1 the scooter is switched on every frame; other stages leave it as it
        // is.
        switch (RM.cameraManager.GetIndex())
        {
            case 0:
                //Chillin
                break;
            case 1:
                scooter.SetActive(true);
                break;
            case 2:
                break;
            default:
                break;
        }  
    }
}
