/*
 * Starts soundTitle at Start and each frame sets its volume: 0.75 at or above y 0, fading linearly
 * to silence at y −10 (for example 0.375 at y −5).
 */
using UnityEngine;

public class Radio : MonoBehaviour
{
    AudioObject music;
    public string soundTitle = "Radio Music";
    float maxVolume = 0.75f;
    
    void Start()
    {
        music = AudioController.Play(soundTitle);        
    }
    
    void Update()
    {
        if (transform.position.y > 0)
        {
            music.volume = maxVolume;
        }
        else
        {
            music.volume = Mathf.Clamp01(Mathf.Lerp(maxVolume, 0, Mathf.InverseLerp(0, -10, transform.position.y)));
        }
    }
}
