/*
 * Drives a keyboard-controlled promo scene. Keys switch the look target of a head, toggle camera
 * shake, cycle a set of character animations and cycle which shot's objects are visible. Start
 * shows the first animation and shot and records the head's starting position, which the non-cough
 * look keys restore.
 */
using UnityEngine;

public class PromoStreamerAnimator : MonoBehaviour {

    public HeadLookAt bkHeadLookAt;
    public ShakyCam bkShakyCam;
    public Vector3 bkStartPos;
    public Transform lookTargetCough;
    public Transform lookTargetScreen;
    public Transform lookTargetMic;
    public Transform lookTargetMira;
    public GameObject[] miraAnimations;
    private int _miraIndex;
    public ShotSet[] shots;
    private int _shotIndex;

    [System.Serializable]
    public class ShotSet
    {
        public GameObject[] objects;

        public void SetVisible(bool vis)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(vis);
            }
        }
    }

    void Start () {
        SetMiraAnimation(0);
        SetShot();

        // Recorded at start, overwriting any value set in the inspector.
        bkStartPos = bkHeadLookAt.transform.position;
        bkShakyCam.enabled = false;
    }
	
	void Update () {
	    if(Input.GetKeyDown(KeyCode.A))
        {
            bkHeadLookAt.SetTargetOverride(lookTargetMic);
            bkShakyCam.enabled = false;
            bkHeadLookAt.transform.position = bkStartPos;
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            bkHeadLookAt.SetTargetOverride(lookTargetScreen);
            bkShakyCam.enabled = false;
            bkHeadLookAt.transform.position = bkStartPos;
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            bkHeadLookAt.SetTargetOverride(lookTargetMira);
            bkShakyCam.enabled = false;
            bkHeadLookAt.transform.position = bkStartPos;
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            // Unlike the other look keys, this turns shake on and leaves the head where it is; the
            // next other look key puts it back at the start position.
            bkHeadLookAt.SetTargetOverride(lookTargetCough);
            bkShakyCam.enabled = true;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space and Z wrap to 0 past the last entry, so with 3 entries the index runs 0, 1, 2,
            // 0.
            _miraIndex++;
            if (_miraIndex >= miraAnimations.Length)
            {
                _miraIndex = 0;
            }

            SetMiraAnimation(_miraIndex);
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            _shotIndex++;
            if (_shotIndex >= shots.Length)
            {
                _shotIndex = 0;
            }

            SetShot();
        }
    }

    public void SetShot()
    {
        for (int i = 0; i < shots.Length; i++)
        {
            // Only the shot at _shotIndex stays active; the objects of every other shot are
            // hidden.
            shots[i].SetVisible((i == _shotIndex));
        }
    }

    public void SetMiraAnimation(int index)
    {
        for (int i = 0; i < miraAnimations.Length; i++)
        {
            if(i == _miraIndex)
            {
                miraAnimations[i].SetActive(true);

                // The activated animation starts squashed to 93.5% height and eases back to its
                // scale over 0.125 with an elastic ease.
                var s = miraAnimations[i].transform.localScale;
                s.y *= 0.935f;
                miraAnimations[i].transform.EaseLocalScaleFrom(s, 0.125f, TorvaBexEasing.EaseType.EaseOutElastic);
            }
            else
            {
                miraAnimations[i].SetActive(false);
            }
        }
    }
}
