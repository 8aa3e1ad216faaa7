/*
 * Shows a level-intro overlay in one of three animated styles: a sliding title and side bar for
 * Location, a growing line with delayed text for Underground, and a phone-style screen with
 * location, actor, time, control hint and battery for App; Day only activates the shared holder.
 * StartAnim picks the style from its DisplayType, hides the other sub-holders, moves the pieces to
 * their offscreen or collapsed state, points their springs or lerp at the rest values and sets the
 * animating flag. Update then steps only the animation for the current type. ResetAnim turns the
 * targets back offscreen, and Update deactivates the holders and clears the flag once the closing
 * motion settles. EndAnim runs that close and then calls OnCalendarComplete on the level settings,
 * and every scene load forces a ResetAnim.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Calendar : MonoBehaviour
{
    /// <summary>
    /// Update has animation branches for Location, Underground and App only, so a Day display stays
    /// active with nothing moving.
    /// </summary>
    public enum DisplayType
    {
        Day,
        Location,
        Underground,
        App
    }

    public GameObject holder;

    public GameObject locationHolder;

    public GameObject undergroundHolder;

    public GameObject titleBar;

    public GameObject sideBar;

    public ButtonTriggerEvent calendarButton;

    public ButtonTriggerEvent calendarUndergroundButton;

    public ButtonTriggerEvent calendarButtonApp;

    public SpringVector3 titlebarSpring;

    /// <summary>
    /// Rest position read in Start. The hidden position is this plus 6 units up, and Update
    /// compares the spring target against that exact value to tell a closing slide from an opening
    /// one.
    /// </summary>
    private Vector3 titlebarStartPos;

    public SpringVector3 sidebarSpring;

    private Vector3 sidebarStartPos;

    private bool animating;

    /// <summary>
    /// Set only by StartAnim. Update, ResetAnim and EndAnim all act on whichever type was started
    /// last.
    /// </summary>
    private Calendar.DisplayType _currentDisplayType;

    public string titlePrefix = "<c=titleshine><w>";

    public SuperTextMesh titleTextMesh;

    public SuperTextMesh nnnTextMesh;

    public SuperTextMesh undergroundTextMesh;

    public GameObject undergroundLine;

    /// <summary>
    /// Full-size scale captured in Start. Opening lerps toward it, and closing lerps toward the
    /// same y with x and z at zero.
    /// </summary>
    private Vector3 _undergroundLineStartScale;

    private Vector3 _undergroundLineTargetScale;

    /// <summary>
    /// These constants are the speeds used for the underground line: 0.5
    /// (open) and 12 (close).
    /// </summary>
    private const float U_SCALE_ON = 0.5f;

    private const float U_SCALE_OFF = 12f;

    /// <summary>
    /// Multiplied by Time.deltaTime to form the Lerp factor. At 60 fps, 0.5 closes about 0.8% of
    /// the remaining gap each frame and 12 closes 20%, so the line opens slowly and snaps shut.
    /// </summary>
    private float _undergroundScaleSpeed = 1f;

    public GameObject appHolder;

    public SuperTextMesh appLocationNameText;

    public SuperTextMesh appActorText;

    public SuperTextMesh appControlInfoText;

    public SuperTextMesh appTimeText;

    public Transform appTopBarHolder;

    private Vector3 appTopBarHolderStartPos;

    public SpringVector3 appTopBarHolderSpring;

    public Transform appTimeBarHolder;

    /// <summary>
    /// Although public, Start overwrites it with the holder's local position.
    /// </summary>
    public Vector3 appTimeBarHolderStartPos;

    public SpringVector3 appTimeBarHolderSpring;

    public Transform appBottomBarHolder;

    private Vector3 appBottomBarHolderStartPos;

    public SpringVector3 appBottomBarHolderSpring;

    public Transform appBattery;

    /// <summary>
    /// Kept so that a restart or a reset can stop a pending text reveal.
    /// </summary>
    private Coroutine _undergroundRoutine;

    /// <summary>
    /// Fallback battery fraction, rerolled between 0.05 and 1 at each App intro.
    /// </summary>
    private float randomBatteryLevel = 1f;

    /// <summary>
    /// Hides every holder, stores the rest positions, and registers this instance in RM.calendar.
    /// The App springs get both their position and their target set to rest, so they stay still
    /// until StartAnim moves them.
    /// </summary>
    private void Start()
    {
        this.appHolder.SetActive(false);
        this.holder.SetActive(false);
        this.locationHolder.SetActive(false);
        this.undergroundHolder.SetActive(false);
        RM.calendar = this;
        this.sidebarStartPos = this.sideBar.transform.localPosition;
        this.sidebarSpring.CurrentPos = this.sidebarStartPos;
        this.titlebarStartPos = this.titleBar.transform.localPosition;
        this.titlebarSpring.CurrentPos = this.titlebarStartPos;
        this._undergroundLineStartScale = this.undergroundLine.transform.localScale;
        this.appBottomBarHolderStartPos = this.appBottomBarHolder.localPosition;
        this.appBottomBarHolderSpring.CurrentPos = this.appBottomBarHolderStartPos;
        this.appBottomBarHolderSpring.TargetValue = this.appBottomBarHolderStartPos;
        this.appTopBarHolderStartPos = this.appTopBarHolder.localPosition;
        this.appTopBarHolderSpring.CurrentPos = this.appTopBarHolderStartPos;
        this.appTopBarHolderSpring.TargetValue = this.appTopBarHolderStartPos;
        this.appTimeBarHolderStartPos = this.appTimeBarHolder.localPosition;
        this.appTimeBarHolderSpring.CurrentPos = this.appTimeBarHolderStartPos;
        this.appTimeBarHolderSpring.TargetValue = this.appTimeBarHolderStartPos;
        // Makes every scene load call ResetAnim(true).
        SceneManager.sceneLoaded += this.OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
    {
        this.ResetAnim(true);
    }

    private void Update()
    {
        // Only StartAnim sets this flag, and only the finishing checks below clear it.
        if (this.animating)
        {
            switch (this._currentDisplayType)
            {
                case Calendar.DisplayType.Location:
                    this.sidebarSpring.Update();
                    this.titlebarSpring.Update();
                    this.sideBar.transform.localPosition = this.sidebarSpring.CurrentPos;
                    this.titleBar.transform.localPosition = this.titlebarSpring.CurrentPos;
                    // During the opening the target is the rest position, so this matches only
                    // after ResetAnim has set the raised target. The velocity check lets the
                    // spring settle before the holders are hidden.
                    if (this.titlebarSpring.TargetValue == this.titlebarStartPos + Vector3.up * 6f &&
                        this.titlebarSpring.CurrentVelocity.magnitude <= 0.05f)
                    {
                        this.animating = false;
                        this.holder.SetActive(false);
                        this.locationHolder.SetActive(false);
                    }
                    break;
                case Calendar.DisplayType.Underground:
                    // Lerp approaches the target exponentially and never quite reaches zero, so a
                    // small threshold ends the close. If the start x is 1 and the close runs at
                    // speed 12 and 60 fps, 80% of x remains each frame, and x falls below 0.0002
                    // after 39 frames.
                    this.undergroundLine.transform.localScale =
                        Vector3.Lerp(this.undergroundLine.transform.localScale, this._undergroundLineTargetScale,
                            this._undergroundScaleSpeed * Time.deltaTime);
                    if (this.undergroundLine.transform.localScale.x <= 0.0002f)
                    {
                        this.holder.SetActive(false);
                        this.undergroundHolder.SetActive(false);
                        this.animating = false;
                        this.undergroundLine.SetActive(false);
                        this.undergroundTextMesh.gameObject.SetActive(false);
                        this.nnnTextMesh.gameObject.SetActive(false);
                    }

                    break;
                case Calendar.DisplayType.App:
                    this.appTopBarHolderSpring.Update();
                    this.appBottomBarHolderSpring.Update();
                    this.appTimeBarHolderSpring.Update();
                    this.appTopBarHolder.localPosition = this.appTopBarHolderSpring.CurrentPos;
                    this.appBottomBarHolder.localPosition = this.appBottomBarHolderSpring.CurrentPos;
                    this.appTimeBarHolder.localPosition = this.appTimeBarHolderSpring.CurrentPos;
                    // The battery graphic is refreshed each frame while the App display animates.
                    this.UpdateAppBatteryLevel();
                    if (this.appTopBarHolderSpring.TargetValue == this.appTopBarHolderStartPos + Vector3.up * 6f &&
                        this.appTopBarHolderSpring.CurrentVelocity.magnitude <= 0.05f)
                    {
                        this.animating = false;
                        this.holder.SetActive(false);
                        this.appHolder.SetActive(false);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Uses the device reading when the battery status is known. An exception, or a reading of 0 or
    /// below, falls back to the random level chosen at StartAnim.
    /// </summary>
    private void UpdateAppBatteryLevel()
    {
        var batteryLevel = this.randomBatteryLevel;
        try
        {
            if (SystemInfo.batteryStatus != BatteryStatus.Unknown)
            {
                batteryLevel = SystemInfo.batteryLevel;
            }
        }
        catch (Exception)
        {
            batteryLevel = this.randomBatteryLevel;
        }

        this.SetBatteryLevel(batteryLevel > 0f ? batteryLevel : this.randomBatteryLevel);
    }

    /// <summary>
    /// Clamps so the bar never disappears; for example, 0.02 becomes 0.05. The value then sets only
    /// the y scale.
    /// </summary>
    private void SetBatteryLevel(float t)
    {
        t = Mathf.Clamp(t, 0.05f, 1f);
        this.appBattery.localScale = new Vector3(1f, t, 1f);
    }

    /// <summary>
    /// Entry point for showing the overlay. It must run before ResetAnim or EndAnim, which reverse
    /// whichever type it set.
    /// </summary>
    public void StartAnim(Calendar.DisplayType displayType)
    {
        Debug.Log("START CALENDAR ANIM");
        this._currentDisplayType = displayType;
        this.holder.SetActive(true);
        // Every sub-holder is switched off first, so only the selected style's holder is active
        // afterwards.
        this.locationHolder.SetActive(false);
        this.undergroundHolder.SetActive(false);
        this.appHolder.SetActive(false);
        switch (this._currentDisplayType)
        {
            case Calendar.DisplayType.Day:
                break;
            case Calendar.DisplayType.Location:
                // Unlocks this style's button; ResetAnim locks it again.
                this.calendarButton.SetLock(false);
                AudioController.Play("Toy Bell");
                this.locationHolder.SetActive(true);
                // A Unity object used as a bool is false when it is missing or destroyed, so
                // without level settings the previous title stays.
                if (RM.levelSettings)
                {
                    if (RM.levelSettings.deliveryData != null)
                        this.titleTextMesh.GetLocComponent()
                            .SetNewText(this.titlePrefix + RM.levelSettings.deliveryData.GetLocalizedCustomerLocation());
                    else
                    {
                        this.titleTextMesh.text = "Unknown Level";
                        this.titleTextMesh.Rebuild();
                    }
                }

                // Starts the title 6 units up and the side bar 4.75 units left, then targets the
                // rest positions so both spring into view.
                this.titlebarSpring.CurrentPos = this.titlebarStartPos + Vector3.up * 6f;
                this.titleBar.transform.localPosition = this.titlebarSpring.CurrentPos;
                this.sidebarSpring.CurrentPos = this.sidebarStartPos - Vector3.right * 4.75f;
                this.sideBar.transform.localPosition = this.sidebarSpring.CurrentPos;
                this.sidebarSpring.TargetValue = this.sidebarStartPos;
                this.titlebarSpring.TargetValue = this.titlebarStartPos;
                break;
            case Calendar.DisplayType.Underground:
                this.calendarUndergroundButton.SetLock(false);
                this.undergroundHolder.SetActive(true);
                AudioController.Play("Conspiracy Cue");
                // Stopping the earlier routine keeps two reveals from toggling the same texts.
                if (this._undergroundRoutine != null) this.StopCoroutine(this._undergroundRoutine);
                this._undergroundRoutine = this.StartCoroutine(this.UndergroundRoutine());
                this._undergroundScaleSpeed = U_SCALE_ON;
                this._undergroundLineTargetScale = this._undergroundLineStartScale;
                // The line keeps its y scale but starts with zero width and depth, then grows
                // toward the start scale at the slow opening speed.
                this.undergroundLine.transform.localScale = new Vector3(0f, this._undergroundLineStartScale.y, 0f);
                this.undergroundLine.gameObject.SetActive(true);
                break;
            case Calendar.DisplayType.App:
                this.calendarButtonApp.SetLock(false);
                AudioController.Play("sfx_ui_appintro");
                this.appHolder.SetActive(true);
                if (RM.levelSettings)
                {
                    if (RM.levelSettings.deliveryData != null)
                    {
                        this.appLocationNameText.GetLocComponent()
                            .SetNewText(RM.levelSettings.deliveryData.GetLocalizedCustomerLocation());
                        if (RM.levelSettings.deliveryData.actor != null)
                        {
                            this.appActorText.GetLocComponent()
                                .SetNewText(RM.levelSettings.deliveryData.actor.GetLocalizedName());
                        }
                        else
                        {
                            this.appActorText.GetLocComponent().SetNewText("Dialog/QUESTION");
                        }

                        // Current local time as a short time string in the running culture.
                        this.appTimeText.GetLocComponent().SetNewText(DateTime.UtcNow.ToLocalTime().ToShortTimeString());
                        this.appControlInfoText.GetLocComponent().SetNewText(this.GetAppControlInfoString());
                    }
                    else
                    {
                        // With no delivery data, the App texts keep whatever they showed before.
                        Debug.LogError("Tried to play app intro without delivery data");
                    }
                }

                this.randomBatteryLevel = UnityEngine.Random.Range(0.05f, 1f);
                // The top and time bars start 6 units up and the bottom bar 4 units down, each
                // springing back to rest.
                this.appTopBarHolderSpring.CurrentPos = this.appTopBarHolderStartPos + Vector3.up * 6f;
                this.appBottomBarHolderSpring.CurrentPos = this.appBottomBarHolderStartPos - Vector3.up * 4f;
                this.appTimeBarHolderSpring.CurrentPos = this.appTimeBarHolderStartPos + Vector3.up * 6f;
                this.appTopBarHolderSpring.TargetValue = this.appTopBarHolderStartPos;
                this.appBottomBarHolderSpring.TargetValue = this.appBottomBarHolderStartPos;
                this.appTimeBarHolderSpring.TargetValue = this.appTimeBarHolderStartPos;
                this.appTopBarHolder.localPosition = this.appTopBarHolderSpring.CurrentPos;
                this.appBottomBarHolder.localPosition = this.appBottomBarHolderSpring.CurrentPos;
                this.appTimeBarHolder.localPosition = this.appTimeBarHolderSpring.CurrentPos;
                break;
        }

        // Set for every type, Day included.
        this.animating = true;
    }

    /// <summary>
    /// True only when the current language name is "Japanese" or "Korean". For these, one combined
    /// localized string replaces the concatenated pieces.
    /// </summary>
    private bool GetIsUsingReverseGrammaticalLanguage()
    {
        return LocalizationManager.CurrentLanguage == "Japanese" || LocalizationManager.CurrentLanguage == "Korean";
    }

    /// <summary>
    /// Builds the App control hint from the platform, the language and, on desktop, the control
    /// scheme. For example, on PS4 in another language it returns the gamepad catapult text, the X
    /// button text and the deploy-hole text joined by spaces. An unlisted platform yields "[MISSING
    /// PLATFORM TEXT]" followed by the deploy-hole text.
    /// </summary>
    public string GetAppControlInfoString()
    {
        var combinedText = string.Empty;
        var platformText = "[MISSING PLATFORM TEXT]";
        if (ApplicationUtil.platform == RuntimePlatform.IPhonePlayer ||
            ApplicationUtil.platform == RuntimePlatform.Android)
        {
            if (this.GetIsUsingReverseGrammaticalLanguage())
                combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE_COMBINED_TOUCH");
            else
                platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_TOUCH");
        }
        else if (ApplicationUtil.platform == RuntimePlatform.PS4)
        {
            if (this.GetIsUsingReverseGrammaticalLanguage())
                combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE_COMBINED_GAMEPAD");
            else
                platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_X");
        }
        else if (ApplicationUtil.platform == RuntimePlatform.WindowsPlayer ||
                 ApplicationUtil.platform == RuntimePlatform.OSXPlayer ||
                 ApplicationUtil.platform == RuntimePlatform.LinuxPlayer)
        {
            // Desktop builds choose gamepad wording only when the current scheme is Gamepad,
            // otherwise the PC wording.
            if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad)
            {
                if (this.GetIsUsingReverseGrammaticalLanguage())
                    combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE_COMBINED_GAMEPAD");
                else
                    platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
            }
            else if (this.GetIsUsingReverseGrammaticalLanguage())
                combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLD_COMBINED_PC");
            else
                platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_PC");
        }
        else if (ApplicationUtil.platform == RuntimePlatform.Switch)
        {
            if (this.GetIsUsingReverseGrammaticalLanguage())
            {
                Debug.LogError(
                    "This needs a localization that matches the Switch control scheme!!! Right now the PS4 scheme is baked into the string!");
                combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE_COMBINED_GAMEPAD");
            }
            else
            {
                platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
            }
        }
        else if (ApplicationUtil.platform == RuntimePlatform.XboxOne)
        {
            if (this.GetIsUsingReverseGrammaticalLanguage())
            {
                Debug.LogError(
                    "This needs a localization that matches the Switch control scheme!!! Right now the PS4 scheme is baked into the string!");
                combinedText = Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE_COMBINED_GAMEPAD");
            }
            else
            {
                platformText = Utils.GetLoc("Menus/TUTORIAL_CATAPULT_GAMEPAD") + " " + Utils.GetLoc("Menus/CONTROLS_A");
            }
        }

        // combinedText is filled only by a Japanese or Korean branch, so other languages take the
        // concatenated form.
        if (combinedText != string.Empty)
            return combinedText;

        return platformText + " " + Utils.GetLoc("Menus/TUTORIAL_DEPLOYHOLE");
    }

    /// <summary>
    /// Shows the nnn text at once, then switches on the underground text after 1.4 seconds, but
    /// only if the overlay is still animating.
    /// </summary>
    private IEnumerator UndergroundRoutine()
    {
        this.undergroundTextMesh.gameObject.SetActive(false);
        this.nnnTextMesh.gameObject.SetActive(true);
        this.nnnTextMesh.Rebuild();
        yield return new WaitForSeconds(1.4f);
        // Prevents the second text from appearing after the close has already finished during the
        // wait.
        if (this.animating)
        {
            this.undergroundTextMesh.gameObject.SetActive(true);
            this.undergroundTextMesh.Rebuild();
        }

        yield break;
    }

    /// <summary>
    /// Reverses the current style's animation and relocks its button; Update completes the hide.
    /// force matters only for Underground, where it snaps the line shut instead of undrawing the
    /// texts and lerping closed at the fast speed.
    /// </summary>
    public void ResetAnim(bool force = false)
    {
        if (this._currentDisplayType == Calendar.DisplayType.Location)
        {
            this.titlebarSpring.TargetValue = this.titlebarStartPos + Vector3.up * 6f;
            this.sidebarSpring.TargetValue = this.sidebarStartPos - Vector3.right * 4.75f;
            this.calendarButton.SetLock(true);
        }
        else if (this._currentDisplayType == Calendar.DisplayType.Underground)
        {
            if (this._undergroundRoutine != null)
            {
                this.StopCoroutine(this._undergroundRoutine);
            }

            this._undergroundScaleSpeed = U_SCALE_OFF;
            this._undergroundLineTargetScale = new Vector3(0f, this._undergroundLineStartScale.y, 0f);
            // Snapping to zero width lets the next animating Update see x at or below 0.0002 and
            // hide everything at once.
            if (force)
            {
                this.undergroundLine.transform.localScale = this._undergroundLineTargetScale;
            }
            else
            {
                if (this.undergroundTextMesh.gameObject.activeInHierarchy)
                {
                    this.undergroundTextMesh.UnDraw();
                }

                if (this.nnnTextMesh.gameObject.activeInHierarchy)
                {
                    this.nnnTextMesh.UnDraw();
                }
            }

            this.calendarUndergroundButton.SetLock(true);
        }
        else if (this._currentDisplayType == Calendar.DisplayType.App)
        {
            this.appTopBarHolderSpring.TargetValue = this.appTopBarHolderStartPos + Vector3.up * 6f;
            this.appBottomBarHolderSpring.TargetValue = this.appBottomBarHolderStartPos - Vector3.up * 4f;
            this.appTimeBarHolderSpring.TargetValue = this.appTimeBarHolderStartPos + Vector3.up * 6f;
            this.calendarButtonApp.SetLock(true);
        }
    }

    /// <summary>
    /// Normal finish: an App intro plays its completion sound, the close starts unforced, and then
    /// the level settings are notified.
    /// </summary>
    public void EndAnim()
    {
        if (this._currentDisplayType == Calendar.DisplayType.App)
        {
            AudioController.Play("sfx_ui_appintro_complete");
        }

        this.ResetAnim();
        if (RM.levelSettings)
        {
            RM.levelSettings.OnCalendarComplete();
        }
    }
}
