/*
 * Runs the results screen that plays after a delivery. Start caches renderer materials and calls
 * Setup, which hides everything; Setup runs again on every scene load. PlayIntro runs a coroutine
 * that shows the success text, fills the XP bar from the previous to the new progress, and opens
 * the quadcopter popup when the bar is full. It then reveals the Trashopedia and Done buttons. The
 * Done button starts the outro, which fades in a background, unblurs a logo, holds, blurs it
 * again, and loads the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1Results : MonoBehaviour {

	public GameObject resultsHolder;
	public SuperTextMesh successText;
	const float DELAY_SUCCESSTEXT = 1.6f;

	public Transform xpBarHolder;

	public Transform xpBar;
	float currentXP;
	float nextXP;
	/// <summary>
	/// Scales the 0 to 1 bar fraction into the displayed number. For example, a fraction of 0.75
	/// shows XP 936.
	/// </summary>
	public float xpNumberModifier = 1248;
	const float DELAY_XPBAR = .8f;
	const string PREFIX_XP = "<c=black>XP:</c> ";
	const float DELAY_XPBAR_NUMBERFILL = 3f;
	const float DELAY_XPBAR_AFTERFILL = .33f;
	const float DELAY_XPBAR_BARFILL = 1.3f;
	const float DELAY_XPBAR_AFTERBARFILL = 0.8f;
	public SuperTextMesh[] rankText;
	public SuperTextMesh xpText;

	public ButtonDeluxe trashopediaButton;
	public ButtonDeluxe doneButton;
	const float DELAY_TRASHOPEDIABUTTON = .25f;

	public Renderer reflectionQuadRenderer;
	Material reflectionMat;
	const float TIME_REFLECTION = 6;
	public float reflectionMaxAlpha = .1f;

	public OS1RaccoonPopupWindow quadcopterPopup;

	public string musicName = "mus_iris";

	public Renderer outroBG;
	public Renderer outroLogo;

	Material _outroBGMat;
	Material _outroLogoMat;
	public float outroTime = 4;
	public float outroAnimTime = 0.66f;

	Coroutine _outroRoutine;

	public GameObject trashopediaNewIcon;

	void Start(){
		SceneManager.sceneLoaded += OnSceneLoaded;
		RM.results = this;
		// Renderer.material gives this renderer its own material instance, so these shader changes
		// do not touch other renderers.
		reflectionMat = reflectionQuadRenderer.material;

		_outroBGMat = outroBG.material;
		_outroLogoMat = outroLogo.material;

		_outroLogoMat.SetFloat("_Blur", 1);
		_outroBGMat.SetFloat("_Fade", 0);
		outroLogo.enabled = false;
		outroBG.enabled = false;
		outroLogo.GetComponent<Collider>().enabled = false;

		Setup();
	}

	void OnSceneLoaded(UnityEngine.SceneManagement.Scene scn, UnityEngine.SceneManagement.LoadSceneMode mode){
		Setup();
		// A scene load while the outro runs stops it, so it cannot trigger a level load from the
		// new scene.
		if(_outroRoutine != null){
			StopCoroutine(_outroRoutine);
		}
	}

	void Setup(){
		reflectionMat.SetFloat("_Alpha", 0);
		_outroBGMat.SetFloat("_Fade", 0);
		_outroLogoMat.SetFloat("_Blur", 1);
		outroLogo.enabled = false;
		outroBG.enabled = false;
		outroLogo.GetComponent<Collider>().enabled = false;
		xpBar.localScale = new Vector3(0, 1, 1);
		successText.gameObject.SetActive(false);
		xpBarHolder.gameObject.SetActive(false);
		trashopediaButton.SetButtonActive(true, false);
		doneButton.SetButtonActive(true, false);
		doneButton.gameObject.SetActive(false);
		trashopediaButton.gameObject.SetActive(false);
		resultsHolder.gameObject.SetActive(false);
	}

	public void PlayIntro(){
		StartCoroutine(IntroRoutine());
	}

	public IEnumerator IntroRoutine(){
		RM.os1InventoryManager.ResetSelectedItemIndex();
		float timer = 0;
		StartCoroutine(FadeInReflection());

		resultsHolder.gameObject.SetActive(true);

		AudioController.Play("Close Text");
		RM.musicManager.StopAmbience();
		successText.gameObject.SetActive(true);
		successText.Rebuild();

		yield return new WaitForSeconds(DELAY_SUCCESSTEXT);
		AudioController.PlayMusic(musicName);
		DetermineXP();

		xpBarHolder.gameObject.SetActive(true);
		// The holder pops in horizontally from zero width.
		xpBarHolder.localScale = new Vector3(0, 1, 1);
		TorvaBexEasing.EaseLocalScaleTo(xpBarHolder, Vector3.one, .7f, TorvaBexEasing.EaseType.EaseOutElastic);

		xpBar.localScale = new Vector3(currentXP, 1, 1);
		xpText.text = PREFIX_XP + ((int)(currentXP * xpNumberModifier));
		xpText.Rebuild();
		for(int i = 0; i < rankText.Length; i++){
			rankText[i].Rebuild();
		}

		yield return new WaitForSeconds(DELAY_XPBAR);

		xpBar.localScale = new Vector3(currentXP, 1, 1);

		// The bar scale and the number use the same ease over the same three seconds, so the text
		// tracks the bar.
		TorvaBexEasing.EaseLocalScaleTo(xpBar, new Vector3(nextXP, 1, 1), DELAY_XPBAR_NUMBERFILL, TorvaBexEasing.EaseType.EaseOutQuad);

		timer = 0;
		float displayXP = 0;
		AudioObject xpLoop = AudioController.Play("xp_fill_loop");
		while(timer < DELAY_XPBAR_NUMBERFILL){
			float t = timer / DELAY_XPBAR_NUMBERFILL;
			// The number is truncated to an integer each frame. It may stop just short of the
			// final value, because the loop ends before t reaches 1.
			displayXP = (int)Mathf.Lerp(currentXP * xpNumberModifier, nextXP * xpNumberModifier, TorvaBexEasing.EaseOutQuad(0, 1, t));
			xpText.text = PREFIX_XP + displayXP.ToString();
			xpText.Rebuild();
			timer += 1 * Time.deltaTime;
			yield return 0;
		}

		xpLoop.Stop();
		xpLoop.DestroyAudioObject();
		AudioController.Play("xp_fill_complete");

		yield return new WaitForSeconds(DELAY_XPBAR_AFTERBARFILL);

		// Reached only when this delivery completes the XP track. The coroutine waits until the
		// popup's close button runs the callback, then shrinks the XP bar away and restarts the
		// music.
		if(nextXP >= 1){
			bool inPopup = true;
			quadcopterPopup.SetPopup(true, true, ()=>{
				inPopup = false;
			});
			while(inPopup){
				yield return 0;
			}
			TorvaBexEasing.EaseLocalScaleTo(xpBarHolder, new Vector3(0,.9f,0), .2f, TorvaBexEasing.EaseType.EaseOutExpo, ()=>{
				xpBarHolder.gameObject.SetActive(false);
			});
			yield return new WaitForSeconds(DELAY_XPBAR_AFTERBARFILL);

			AudioController.PlayMusic(musicName);
		}

		trashopediaNewIcon.SetActive(true);

		AudioController.Play("sfx_ui_pop");


		trashopediaButton.gameObject.SetActive(true);
		trashopediaButton.SetButtonActive(true, true);
		yield return new WaitForSeconds(DELAY_TRASHOPEDIABUTTON);
		AudioController.Play("sfx_ui_pop");
		doneButton.gameObject.SetActive(true);
		doneButton.SetButtonActive(true, true);
	}

	void DetermineXP()
	{
		// The delivery looked up is the one before the value GetCurrentDelivery returns, floored
		// at index 0.
		int deliveryIndex = Mathf.Max(0, DataManager.GetCurrentDelivery() - 1);
		OS1Delivery currentDelivery = DataManager.GetDeliveryData(deliveryIndex);

		// For a delivery that earns no XP, currentXP and nextXP keep whatever values they had
		// before.
		if (currentDelivery.earnsRaccoonXP) {
			int totalDeliveries = 0;
			int currentDeliveryNum = 0;
			List<OS1Delivery> orderedDeliveries = new List<OS1Delivery>(DataManager.GetDeliveryList());
			for(int i = 0; i < orderedDeliveries.Count; i++){
				if(orderedDeliveries[i].earnsRaccoonXP){
					totalDeliveries++;
				}
			}

			// The position is taken among XP-earning deliveries only. With 4 of them and the
			// current one third, the number is 3, so lastXP is 2/4 = 0.5 and newXP is 3/4 = 0.75.
			orderedDeliveries.RemoveAll(elem => !elem.earnsRaccoonXP);

			currentDeliveryNum = orderedDeliveries.IndexOf(currentDelivery) + 1;

			Debug.Log("Current Delivery: " + currentDelivery.customerLocation + ". Total XP Deliveries: " + totalDeliveries + ". Current XP Delivery: " + currentDeliveryNum);

			float lastXP = Mathf.Clamp01(Mathf.Max(0, currentDeliveryNum - 1) / (float)totalDeliveries);
			float newXP = Mathf.Clamp01(currentDeliveryNum / (float)totalDeliveries);
			Debug.Log("last xp: " + lastXP + " / new xp: " + newXP);
			currentXP = lastXP;
			nextXP = newXP;
		}
	}

	/// <summary>
	/// Uses the same calculation as DetermineXP without the earnsRaccoonXP check. A delivery
	/// outside the XP list gets IndexOf -1, so the number is 0 and the result is 0.
	/// </summary>
	public static float GetXPBarAmount()
	{
		int deliveryIndex = Mathf.Max(0, DataManager.GetCurrentDelivery() - 1);
		OS1Delivery currentDelivery = DataManager.GetDeliveryData(deliveryIndex);
		
		int totalDeliveries = 0;
		int currentDeliveryNum = 0;
		List<OS1Delivery> orderedDeliveries = new List<OS1Delivery>(DataManager.GetDeliveryList());
		for(int i = 0; i < orderedDeliveries.Count; i++){
			if(orderedDeliveries[i].earnsRaccoonXP){
				totalDeliveries++;
			}
		}

		orderedDeliveries.RemoveAll(elem => !elem.earnsRaccoonXP);

		currentDeliveryNum = orderedDeliveries.IndexOf(currentDelivery) + 1;
		float newXP = Mathf.Clamp01(currentDeliveryNum / (float)totalDeliveries);
		return newXP;
	}



	/// <summary>
	/// The reflection alpha rises linearly to reflectionMaxAlpha over six seconds and is then set
	/// to that value exactly.
	/// </summary>
	IEnumerator FadeInReflection(){
		float timer = 0;
		while(timer < TIME_REFLECTION){
			float t = timer / TIME_REFLECTION;
			reflectionMat.SetFloat("_Alpha", Mathf.Lerp(0, reflectionMaxAlpha, t));
			timer += 1 * Time.deltaTime;
			yield return 0;
		}
		reflectionMat.SetFloat("_Alpha", reflectionMaxAlpha);
	}

	public void OnPressTrashopediaButton(){
		trashopediaNewIcon.SetActive(false);
	}

	public void OnPressDoneButton(){
		trashopediaButton.SetButtonActive(false, true);
		doneButton.SetButtonActive(false, true);

		_outroRoutine = StartCoroutine(OutroRoutine());

	}

	IEnumerator OutroRoutine(){
		AudioController.StopMusic(0.1f);
		AudioController.Play("sfx_store_sting_enter");
		RM.os1TutorialScreen.SetSubtitle("Dialog/SUB_HAVEAGARBAGEDAY");

		float timer = 0;

		_outroLogoMat.SetFloat("_Blur", 1);
		_outroBGMat.SetFloat("_Fade", 0);
		outroLogo.enabled = true;
		outroBG.enabled = true;

		// The background fade runs for about a tenth of a second on an eased curve, then is pinned
		// to fully faded in.
		while(timer <= 0.1f){

			_outroBGMat.SetFloat("_Fade", TorvaBexEasing.EaseOutExpo(0, 1, timer / 0.2f));
			timer += 1 * Time.deltaTime;
			yield return 0;
		}
		_outroBGMat.SetFloat("_Fade", 1);
		timer = 0;

		// The logo's collider is enabled only while the logo is shown, and is disabled again after
		// it blurs out.
		outroLogo.GetComponent<Collider>().enabled = true;

		while(timer <= outroAnimTime){
			
			// The blur eases from 1 down to 0 as the reversed time goes from 1 to 0.
			_outroLogoMat.SetFloat("_Blur", TorvaBexEasing.EaseInExpo(0, 1, 1 - (timer / outroAnimTime)));
			timer += 1 * Time.deltaTime;
			yield return 0;
		}
		_outroLogoMat.SetFloat("_Blur", 0);

		// The hold lasts so that the unblur plus the hold equal outroTime. With the defaults, that
		// is 4 - 0.66 = 3.34 seconds.
		yield return new WaitForSeconds(outroTime-outroAnimTime);

		AudioController.Play("sfx_store_sting_exit", DELAY_XPBAR_AFTERFILL);
		timer = 0;

		while(timer <= outroAnimTime){
			
			_outroLogoMat.SetFloat("_Blur", TorvaBexEasing.EaseOutExpo(0, 1, timer / outroAnimTime));
			timer += 1 * Time.deltaTime;
			yield return 0;
		}
		_outroLogoMat.SetFloat("_Blur", 1);

		outroLogo.GetComponent<Collider>().enabled = false;

		RM.os1TutorialScreen.StopSubtitle();
		// The next level is queued and then played through the scene manager.
		RM.sceneManager.OnQueueLevel("999ft");
		RM.sceneManager.OnPlayQueuedLevel();

	}
}
