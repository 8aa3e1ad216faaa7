using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for holding data about the music a Universe hole plays.
/// </summary>
public class HoleMusic : MonoBehaviour {

    /// <summary>
    /// Mixes three looping tracks whose volumes follow which instruments are in the hole, and
    /// merges them once enough have been collected.
    /// </summary>
    private bool musicOn = false;
    public ParticleSystem particles;

    private List<GameObject> instruments;
    private List<AudioObject> audio;

    private bool assembled = false;
    public GameObject assembledObj;

    //Number of instruments needed to get a full assembled object.
    public int minInstruments = 1;

    // Use this for initialization
    void Start () {
        RM.holeMusic = this;

        if(particles != null){
            particles.Stop();
        }

        instruments = new List<GameObject>();

        audio = new List<AudioObject>();
        // All loops start together at zero volume so they stay in sync; instruments only unmute
        // them.
        audio.Add(AudioController.Play("UkeLoop_Shaker"));
        audio.Add(AudioController.Play("UkeLoop_Uke1"));
        audio.Add(AudioController.Play("UkeLoop_Uke2"));
        

        foreach(AudioObject a in audio){
            a.volume = 0;
        }
	}
	
	// Update is called once per frame
	void Update () {
		if(musicOn){
            Vector3 newPos = RM.holePos;
            newPos.y += 0.6f;
            particles.transform.position = newPos;
        }
	}

    public enum Instrument{
        Shaker,
        Uke1,
        Uke2,
        CassettePlayer
    };

    /// <summary>
    /// Turns the music on and off when the hole hits a target or leaves it.
    /// </summary>
    /// <param name="state">Indicates whether the music is on or off.</param>
    /// <param name="t">The instrument that set the music to its new state.</param>
    public void SetActivated(bool state, GameObject t = null){
        musicOn = state;

        if(musicOn){
            // Once assembled, only the assembled object affects the music; other instruments are
            // ignored.
            if(!assembled || t.Equals(assembledObj)){
                // An instrument is matched by its GameObject name, which must equal an Instrument
                // member exactly, including case.
                if(System.Enum.IsDefined(typeof(Instrument), t.name)){
                    SetMusicType((Instrument)System.Enum.Parse(typeof(Instrument), t.name), true);
                }
                
                if(particles != null){
                    particles.Play();
                }
                particles.tag = "music";

                if(!instruments.Contains(t)){
                    instruments.Add(t);
                    Debug.Log("Added instrument:  " + t.name + ", Count: " + instruments.Count);
                }
                // Assembly starts once; the flag blocks restarting Combine on later additions.
                if(instruments.Count >= minInstruments && !assembled){
                    assembled = true;
                    StartCoroutine(Combine());
                }

                if(assembled){
                    foreach(AudioObject a in audio){
                        a.volume = 1;
                    }
                    AudioController.Stop("UkeLoopComplete");
                }
            }
        }else{
            if(!assembled || t.Equals(assembledObj)){
                if(System.Enum.IsDefined(typeof(Instrument), t.name)){
                    SetMusicType((Instrument)System.Enum.Parse(typeof(Instrument), t.name), false);
                }

                if(particles != null){
                    particles.Stop();
                }
                particles.tag = string.Empty;
                if(instruments.Contains(t)){
                    instruments.Remove(t);
                }
            }
            // When the assembled object leaves, the loops are muted and the complete loop takes
            // over; when it returns, the loops come back and the complete loop stops.
            if(assembled && t.Equals(assembledObj)){
                foreach(AudioObject a in audio){
                    a.volume = 0;
                }
                AudioController.Play("UkeLoopComplete");
            }
        }
    }
 
    /// <summary>
    /// The audio indices follow the order of the Play calls in Start; CassettePlayer has no loop of
    /// its own.
    /// </summary>
    private void SetMusicType(Instrument i, bool state){
        if(state){
            if(i == Instrument.Shaker){
            audio[0].volume = 1;
            }

            if(i == Instrument.Uke1){
                audio[1].volume = 1;
            }
            if(i == Instrument.Uke2){
                audio[2].volume = 1;
            }
        }else{
            if(i == Instrument.Shaker){
                audio[0].volume = 0;
            }

            if(i == Instrument.Uke1){
                audio[1].volume = 0;
            }
            if(i == Instrument.Uke2){
                audio[2].volume = 0;
            }
        }
    }

    /// <summary>
    /// Combines all of the music elements received by the hole into one large music object.
    /// </summary>
    private IEnumerator Combine(){
        assembledObj.GetComponentInChildren<ParticleSystem>().tag = "music";
        // Combine runs at the end of the frame so the instrument list and tag are settled first.
        yield return new WaitForEndOfFrame();
        RM.holeContents.Combine(instruments, assembledObj);
    }
}
