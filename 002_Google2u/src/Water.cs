/*
 * Registers itself as RM.water and finds the scene objects named "Water Mesh" and "Water Blast".
 * It then gives the rest of the game access to the water's material colour, visibility, in and out
 * animation and blast. The getters and setters assume "Water Mesh" was found, since waterMat and
 * waterMesh stay null otherwise.
 */
using UnityEngine;

public class Water : MonoBehaviour
{

    private WaterAnimation waterAnimation;
    private WaterBlast waterBlast;

    private Transform waterMesh;

    [HideInInspector]
    public bool isSoup = false;

    Material waterMat;

	// Use this for initialization
	public void Start ()
    {
        RM.water = this;

        if(GameObject.Find("Water Mesh") != null)
        {
            waterMesh = GameObject.Find("Water Mesh").transform;
            waterAnimation = GameObject.Find("Water Mesh").GetComponent<WaterAnimation>();
            waterMat = waterMesh.GetComponent<Renderer>().material;
           
        }
        if(GameObject.Find("Water Blast"))
            waterBlast = GameObject.Find("Water Blast").GetComponent<WaterBlast>();
    }

    public void SetWaterMat(Material m)
    {
        if(GameObject.Find("Water Mesh") != null)
        {   
            waterMesh.GetComponent<Renderer>().material = m;
            // Re-reads the renderer's material so the cached instance is the one actually in use.
            waterMat = waterMesh.GetComponent<Renderer>().material;
        }
    }

    public Color GetWaterColor()
    {
        // Materials without a _Color property report white.
        if(waterMat.HasProperty("_Color"))
            return waterMat.color;
        return Color.white;
    }

    public void SetWaterColor(Color c)
    {
        waterMat.color = c;
    }


    public void SetMesh(bool state)
    {
        waterMesh.gameObject.SetActive(state);
    }
    public void SetAnimation(bool inAnim)
    {
        if (inAnim)
        {
            waterAnimation.In();
        }
        else
        {
            waterAnimation.Out();
            // When the water leaves in soup mode, the broth is removed and the ingredients are
            // reset.
            if(isSoup)
            {
                RM.soup.SetBroth(false);
                RM.soup.ResetIngredients();
            }
        }
    }

    public void Blast()
    {
        waterBlast.SetBlast(true, 1f);
        AudioController.Play("Water Blast");
        AudioController.Play("Launch");
    }

    public WaterAnimation GetWaterAnimation()
    {
        return waterAnimation;
    }
}
