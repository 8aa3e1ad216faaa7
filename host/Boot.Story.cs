// Dialog, texting, cutscenes and music: the HUD's phone (TextingManager), the part the HUD holds beside the core's
// dialog system, music manager and game UI, and what the core's dialog needs more: its text reads out over time
// and its Next button moves the dialog on. The phone's canvas holds the message templates it copies (a CanvasGroup
// with its bubble Image, and the text), the two portraits, the reply buttons, the typing dots and the close
// button; the phone body has its two materials. Plainest working form: what the code looks up or dereferences.
using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    static partial void BuildHudStory(Transform hud)
    {
        OS1DialogSystem dialog = hud.GetComponentInChildren<OS1DialogSystem>(true);
        dialog.debugDialogBox.dialogText.readDelay = 0.03f;
        ButtonDeluxe next = dialog.nextButton.AddComponent<ButtonDeluxe>();
        dialog.nextButton.AddComponent<BoxCollider>();
        Place(dialog.nextButton);
        next.content = Node("Content", next.transform).transform;
        next._stm = Part<SuperTextMesh>("Text", next.content);
        next.onTouch.AddListener(dialog.OnNextInput);

        TextingManager t = Part<TextingManager>("TextingManager", hud);
        t.phoneMesh = Node("Phone", t.transform);
        t.phoneBodyRenderer = Visual("PhoneBody", t.phoneMesh.transform);
        t.phoneBodyRenderer.sharedMaterials = new[] { t.phoneBodyRenderer.sharedMaterial, new Material(Shader.Find("Standard")) };
        t.canvas = Node("Canvas", t.transform);
        t.canvas.AddComponent<Canvas>();
        Transform c = t.canvas.transform;
        t.miraGroupTemplate = Bubble("MiraMessage", c, new Vector3(0f, 120f, 0f), true);
        t.otherGroupTemplate = Bubble("OtherMessage", c, Vector3.zero, true);
        t.miraQuackTemplate = Bubble("MiraQuack", c, Vector3.zero, false);
        t.otherQuackTemplate = Bubble("OtherQuack", c, Vector3.zero, false);
        t.miraPortraits = new[] { Part<Image>("Portrait", t.miraGroupTemplate.transform) };
        t.otherPortraits = new[] { Part<Image>("Portrait", t.otherGroupTemplate.transform) };
        t.buttonsGroup = Part<CanvasGroup>("Buttons", c);
        t._replyText = Part<SuperTextMesh>("ReplyText", t.buttonsGroup.transform);
        MenuButton("Reply", t.buttonsGroup.transform, t.OnPressContinue);
        MenuButton("Quack", t.buttonsGroup.transform, t.OnPressQuack);
        t.closeButton = MenuButton("Close", c, t.OnPressedCloseButton).gameObject;
        t.typingGroup = Part<CanvasGroup>("Typing", c);
        t.typingText = Part<Text>("Dots", t.typingGroup.transform);
    }

    /// <summary>A message template: a CanvasGroup at its slot with its bubble Image (and the line's text).</summary>
    static CanvasGroup Bubble(string name, Transform canvas, Vector3 slot, bool text)
    {
        CanvasGroup g = Part<CanvasGroup>(name, canvas);
        g.transform.localPosition = slot;
        g.gameObject.AddComponent<Image>();
        if (text) Part<SuperTextMesh>("Text", g.transform);
        return g;
    }
}
