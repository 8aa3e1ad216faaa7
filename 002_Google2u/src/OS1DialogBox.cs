/*
 * Displays one dialog item at a time: it shows the box on first use, colors and names it by the
 * item's actor, and wraps the text in SuperTextMesh voice and wander tags. It also manages the
 * letterbox bars, a "next" prompt that pops in with an elastic ease, and an offscreen-talker arrow
 * mirrored for left or right. Start caches the material and starting scales that SetNextGraphic
 * and SetOffscreenTalkerUI restore later, so those calls depend on Start having run.
 */
using UnityEngine;

public class OS1DialogBox : MonoBehaviour
{
    public SuperTextMesh dialogText;
    public SuperTextMesh actorNameText;
    public GameObject holder;
    public GameObject nextGraphic;

    /// <summary>
    /// Full scale the next prompt eases back to; hiding the prompt scales it to zero.
    /// </summary>
    private Vector3 _nextGraphicStartScale;
    private Coroutine _nextGraphicEase;

    bool _isShowing = false;

    public OS1DialogBoxActor[] actors;
    public Renderer actorBoxRenderer;
    private Material _actorBoxMat;

    public Color textDropShadowColor;
    public GameObject letterboxTop;
    public GameObject letterboxBottom;

    public GameObject offscreenTalkerUI;
    private Vector3 _offscreenTalkerUIStartScale;


    private void Start()
    {
        // Reading Renderer.material gives this box its own material instance, so tinting it leaves
        // the shared asset unchanged.
        this._actorBoxMat = this.actorBoxRenderer.material;
        this._nextGraphicStartScale = this.nextGraphic.transform.localScale;
        this._offscreenTalkerUIStartScale = this.offscreenTalkerUI.transform.localScale;
        this.HideDialogBox();
        this.SetOffscreenTalkerUI(OS1DialogCharacter.ScreenType.Default);

    }

    public void HideDialogBox()
    {
        this.holder.SetActive(false);
        this.SetLetterbox(false);
        this._isShowing = false;
    }

    private void ShowDialogBox()
    {
        this.holder.SetActive(true);
        this._isShowing = true;
        this.SetNextGraphic(false);
        this.SetLetterbox(true);
    }

    public void SetLetterbox(bool on)
    {
        // The bars are forced off when a main camera and level settings with delivery data exist
        // and AspectUtility reports it is already letterboxing.
        if (RM.mainCamera != null && RM.levelSettings != null && RM.levelSettings.deliveryData != null && AspectUtility.GetUsingLetterbox())
        {
            on = false;
        }
        // If either bar is missing, neither is changed.
        if (this.letterboxBottom != null)
        {
          if (this.letterboxTop != null)
          {
              this.letterboxTop.SetActive(on);
              this.letterboxBottom.SetActive(on);
          }
        }
    }

    public bool GetLetterboxShowing()
    {
        // Reports only the top bar's state.
        return this.letterboxTop.activeInHierarchy;
    }

    public void SetOffscreenTalkerUI(OS1DialogCharacter.ScreenType screenType)
    {

        switch (screenType)
        {
            case OS1DialogCharacter.ScreenType.Default:
                this.SetOffscreenTalkerUI(false);
                break;
            case OS1DialogCharacter.ScreenType.OffscreenLeft:
                this.SetOffscreenTalkerUI(true);
                // Left mirrors the arrow by negating x of the cached scale; right restores the
                // cached scale.
                this.offscreenTalkerUI.transform.localScale = new Vector3(-this._offscreenTalkerUIStartScale.x, this._offscreenTalkerUIStartScale.y, this._offscreenTalkerUIStartScale.z);
                break;
            case OS1DialogCharacter.ScreenType.OffscreenRight:
                this.SetOffscreenTalkerUI(true);
                this.offscreenTalkerUI.transform.localScale = this._offscreenTalkerUIStartScale;
                break;
        }
    }

    public void SetOffscreenTalkerUI(bool on)
    {
        this.offscreenTalkerUI.SetActive(on);
    }

    public bool GetIsShowing()
    {
        return this._isShowing;
    }

    public void SetNextGraphic(bool show)
    {
        // Showing eases only when the prompt object is active. Otherwise, and on every hide, any
        // running ease is stopped and the prompt collapses to zero scale.
        if (show && this.nextGraphic.activeInHierarchy)
        {
            this._nextGraphicEase = TorvaBexEasing.EaseLocalScaleTo(this.nextGraphic.transform ,this._nextGraphicStartScale, 0.15f, TorvaBexEasing.EaseType.EaseOutElastic, null, false);
            return;
        }
        if (this._nextGraphicEase != null)
        {
            TorvaBexEasing.StopEase(this.nextGraphic.transform, this._nextGraphicEase);
        }
        this.nextGraphic.transform.localScale = Vector3.zero;
    }
		/// <summary>
		/// Name of the actor shown last; when the same actor speaks again, recoloring and renaming
		/// are skipped.
		/// </summary>
		string lastActorName;
    public void SetDialogItem(OS1DialogItem newItem)
    {
        if (!this._isShowing)
        {
            this.ShowDialogBox();
        }
        this.SetNextGraphic(false);

        string text = newItem.processedText;
        if (newItem.actor != null)
        {
            // Every portrait is offered the actor; only the matching one is shown and the rest are
            // hidden.
            for (int i = 0; i < this.actors.Length; i++)
            {
                this.actors[i].TryShowActor(newItem.actor);
            }

						if (lastActorName != newItem.actor.name) {
	            this._actorBoxMat.SetColor ("_Color", newItem.actor.color);
	            this.actorNameText.GetLocComponent().SetNewText("<w=wander>" + newItem.actor.GetLocalizedName());
							lastActorName = newItem.actor.name;
						}

            // For example, textVoice "low" and text "Hi" become "<v=low><w=wander>Hi</w>".
            text = "<v="+newItem.actor.textVoice+"><w=wander>" + text + "</w>";
            this.dialogText.color = newItem.actor.color;
        }
        else
        {
            // An item with no actor clears the name label and rebuilds it so the change shows at
            // once.
            this.actorNameText.text = string.Empty;
            this.actorNameText.Rebuild();
        }
        this.dialogText.GetLocComponent().SetNewText(text);
    }
}
