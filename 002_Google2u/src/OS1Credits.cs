/*
 * Plays the end credits. It picks the credits entry whose SKU list matches the running build, or
 * an editor debug SKU, and parses that entry's text into role and name groups. It shows the groups
 * one at a time on a SuperTextMesh, with a fade in, a hold, a fade out and a gap. Update rewrites
 * the shared currentSpeed each frame, and the coroutine multiplies its time steps by it, so
 * holding Interact speeds up that whole sequence by speedFactor. When the list ends, the title
 * screen is queued and played unless the editor-only debug flag keeps the scene open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class OS1Credits : MonoBehaviour
{
    [System.Serializable]
    public class OS1SKUCredits
    {
        public ApplicationUtil.SKU[] supportedSKU;
        [TextArea]
        public string text;

        public bool CheckSKU(ApplicationUtil.SKU sku)
        {
            for(int i=0; i < supportedSKU.Length; ++i)
            {
                if(sku == supportedSKU[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Text is split into groups at blank lines. The first line of a group is the role and each
        /// later line is a name; a line of exactly --- gives an empty line among the names.
        /// amountOfNames counts every line of the group, including the role. Example:
        /// "Art\nAnn\n---\nBo\n\n" yields role "Art", names "Ann\n \nBo\n" and amountOfNames 4.
        /// </summary>
        public OS1Credit[] GetCredits()
        {
            using (StringReader reader = new StringReader(text))
            {
                List<OS1Credit> result = new List<OS1Credit>();

                OS1Credit current = new OS1Credit();
                int parsedLinesPerAnyCredit = 0;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if(line.Length > 0)
                    {
                        if(parsedLinesPerAnyCredit > 0)
                        {
                            if(line == "---")
                            {
                                current.names += " \n";
                            }
                            else
                            {
                                current.names += line + "\n";
                            }
                        }
                        else
                        {
                            current.role = line;
                        }
                        
                        parsedLinesPerAnyCredit += 1;
                    }
                    else
                    {
                        // Repeated blank lines produce no empty credit, because a group is saved
                        // only once a role has been read.
                        if (current.role != null && current.role != string.Empty)
                        {
                            current.amountOfNames = parsedLinesPerAnyCredit;
                            if(current.names == null || current.names == string.Empty)
                            {
                                // A role with no names gets a single space, so names is never
                                // empty when formatted.
                                current.names = " ";
                            }
                            result.Add(current);
                            current = new OS1Credit();
                        }

                        parsedLinesPerAnyCredit = 0;
                    }
                }

                // Saves a last group that has no blank line after it.
                if (current.role != null && current.role != string.Empty)
                {
                    if(current.names == null || current.names == string.Empty)
                    {
                        current.names = " ";
                    }
                    result.Add(current);
                }

                return result.ToArray();
            }
        }
    }

    public class OS1Credit
    {
        public string role;
        public string names;
        public int amountOfNames;
    }

    public SuperTextMesh textMesh;

    public bool debugDontReturnToTitle;
    public bool useDebugSKU;
    public ApplicationUtil.SKU debugSKU;
    

    public OS1SKUCredits[] credits;
    /// <summary>
    /// Format strings carrying SuperTextMesh tags; {0} receives the role or the joined names.
    /// </summary>
    public string roleString = "<w=wander><color=red>{0}</color></w>\n";
    public string namesString = "<w=wander>{0}</w>";

    public float fadeTime = 0.6f;
    public float holdTimeBase = 1.2f;
    public float timeBetweenCredits = 0.5f;
    /// <summary>
    /// Multiplier applied to every credit timer while Interact is held.
    /// </summary>
    public float speedFactor = 8f;
    
    float currentSpeed = 1f;

    void Start()
    {
        // Starts fully transparent so nothing shows before the first fade in.
        textMesh.color = Utils.MakeColorClear(Color.black);
        textMesh.text = string.Empty;
        textMesh.Rebuild();

        ApplicationUtil.SKU sku = ApplicationUtil.sku;
        // The debug SKU replaces the real one only inside the editor.
        if(Application.isEditor && useDebugSKU)
        {
            sku = debugSKU;
        }

        StartCoroutine(CreditsRoutine(GetAppropriateCredits(sku).GetCredits()));
    }

    void Update()
    {
        if (RM.bindings.playerActions.Interact.IsPressed)
        {
            currentSpeed = speedFactor;
        }
        else
        {
            currentSpeed = 1f;
        }
    }

    IEnumerator CreditsRoutine(OS1Credit[] creditList)
    {
        // This first second uses a real WaitForSeconds, so holding Interact does not shorten it.
        yield return new WaitForSeconds(1f);

        float fadeTimer = 0f;

        for(int i=0; i < creditList.Length; ++i)
        {
            fadeTimer = 0f;

            string text = string.Format(roleString, creditList[i].role) + string.Format(namesString, creditList[i].names);
            textMesh.text = text;
            textMesh.Rebuild();

            textMesh.color = Utils.MakeColorClear(Color.black);
            while (fadeTimer <= fadeTime)
            {
                textMesh.color = Color.Lerp(Utils.MakeColorClear(Color.black), Color.black, fadeTimer / fadeTime);
                yield return null;
                // The time step is added after the yield, so the first frame of each fade draws at
                // alpha 0.
                fadeTimer += 1f * Time.deltaTime * currentSpeed;
            }
            // The loop can stop short of t = 1, so the colour is snapped to fully opaque.
            textMesh.color = Color.black;

            float holdTimeTotal = holdTimeBase;
            // Each counted line adds a quarter of the base hold. Example with holdTimeBase 1.2 and
            // amountOfNames 4: 1.2 + 4 × 0.3 = 2.4 seconds, or about 0.3 seconds while Interact is
            // held at speedFactor 8.
            holdTimeTotal += creditList[i].amountOfNames * (holdTimeBase * 0.25f);
            float timer = 0f;
            while (timer <= holdTimeTotal)
            {
                timer += 1f * Time.deltaTime * currentSpeed;

                yield return null;
            }

            fadeTimer = 0f;
            while (fadeTimer <= fadeTime)
            {

                // Same lerp run backwards, from opaque to clear.
                textMesh.color = Color.Lerp(Utils.MakeColorClear(Color.black), Color.black, 1f - fadeTimer / fadeTime);
                yield return null;
                fadeTimer += 1f * Time.deltaTime * currentSpeed;
            }
            textMesh.color = Utils.MakeColorClear(Color.black);

            timer = 0f;
            while (timer <= timeBetweenCredits)
            {
                yield return null;
                timer += 1f * Time.deltaTime * currentSpeed;
            }
        }

        // The debug flag keeps the scene open only in the editor; builds go to the title screen.
        if (debugDontReturnToTitle && Application.isEditor)
        {
        }
        else
        {
            RM.sceneManager.OnQueueLevel("titlescreen");
            RM.sceneManager.OnPlayQueuedLevel();
        }
    }

    /// <summary>
    /// Returns the first entry whose supportedSKU contains the given SKU, or null when none does.
    /// </summary>
    public OS1SKUCredits GetAppropriateCredits(ApplicationUtil.SKU sku)
    {
        Debug.Log("SKU: " + ApplicationUtil.sku.ToString());
        for (int i = 0; i < credits.Length; ++i)
        {
            if (credits[i].CheckSKU(sku))
            {
                Debug.Log("found credits");
                return credits[i];
            }
        }

        return null;
    }
}
