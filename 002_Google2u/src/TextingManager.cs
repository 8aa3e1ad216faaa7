/*
 * Runs a phone-style texting window. StartConversation sets up colours, portraits and the dialog
 * block, then AddNewMessage coroutines scroll in one message bubble at a time while the previous
 * two move up and fade. Messages from the left actor arrive on their own through
 * ScheduleNextMessage, which shows a typing indicator first. Messages from the other side wait for
 * the Continue button, and Quack inserts an extra bubble that may get a reply by chance.
 * _addingNewMsg and the button group's interactable flag stop presses from starting overlapping
 * coroutines. Update makes the open phone follow its target through a spring, tilt with the
 * cursor, and animate the typing dots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TextingManager : MonoBehaviour
{
	public void SetQuackBackChance(float newChance)
	{
		this._quackBackChance = newChance;
	}

	public bool GetIsOpen()
	{
		return this._isOpen;
	}

	/// <summary>
	/// _isOpen and _isTyping start true, so the SetWindow(false, true) and SetTyping(false) calls
	/// at the end take their closing branches and hide the phone silently.
	/// </summary>
	private void Start()
	{
		RM.textingManager = this;
		this._phonePosSpring = new SpringVector3();
		this._phonePosSpring.AngularFrequency = 60f;
		this._phonePosSpring.DampingRatio = 0.2f;
		this.phoneMats = this.phoneBodyRenderer.materials;
		// The template positions become the two fixed slots that every bubble scrolls between.
		this._topPosition = this.miraGroupTemplate.transform.localPosition;
		this._bottomPosition = this.otherGroupTemplate.transform.localPosition;
		// Clones of the templates fill the top and bottom slots, so the first AddNewMessage has
		// two bubbles to move. The templates themselves are hidden and serve only as sources for
		// later copies.
		this._top = Utils.InstantiateUI(this.miraGroupTemplate.gameObject, "Mira Message", this.miraGroupTemplate.transform.parent).GetComponent<CanvasGroup>();
		this._bottom = Utils.InstantiateUI(this.otherGroupTemplate.gameObject, "Other Message", this.otherGroupTemplate.transform.parent).GetComponent<CanvasGroup>();
		this._top.gameObject.SetActive(false);
		this._bottom.gameObject.SetActive(false);
		this.miraGroupTemplate.gameObject.SetActive(false);
		this.otherGroupTemplate.gameObject.SetActive(false);
		this.miraQuackTemplate.gameObject.SetActive(false);
		this.otherQuackTemplate.gameObject.SetActive(false);
		this._startScale = this.canvas.transform.localScale;
		// This is the per-axis ratio of the canvas's authored scale to _placeholderScale.
		// StartConversation multiplies it by a template's local scale, so a template scaled
		// exactly like _placeholderScale reproduces the authored scale.
		this._scaleVsPlaceholderMagnitude = new Vector3(this._startScale.x / this._placeholderScale.x, this._startScale.y / this._placeholderScale.y, this._startScale.z / this._placeholderScale.z);
		this.SetWindow(false, true);
		this.SetTyping(false);
		this.SetCloseButton(false);
	}

	/// <summary>
	/// Needs at least two materials on the phone body: the first takes the colour and the second a
	/// grey-multiplied, darker version.
	/// </summary>
	private void SetPhoneColor(Color newColor)
	{
		this.phoneMats[0].SetColor("_Color", newColor);
		this.phoneMats[1].SetColor("_Color", newColor * Color.grey);
	}

	/// <summary>
	/// Ignored while a message is being added, so repeated presses cannot start a second
	/// AddNewMessage for the same index.
	/// </summary>
	public void OnPressContinue()
	{
		if (!this._addingNewMsg)
		{
			this.DecideNextMessage();
		}
	}

	public void OnPressQuack()
	{
		if (!this._addingNewMsg)
		{
			OS1Achievements.UpdateAchievement("QUACK_100_TIMES");
			base.StartCoroutine(this.AddNewMessage(true, false));
		}
	}

	private void DecideNextMessage()
	{
		// _currentBlockIndex counts the items already handled. Once it reaches the item count,
		// only closing remains.
		if (this._currentBlockIndex < this._currentBlock.GetProcessedItems().Count)
		{
			base.StartCoroutine(this.AddNewMessage(false, false));
		}
		else
		{
			this.SetCloseButton(true);
		}
	}

	private void SetCanvasEventCamera()
	{
		this.canvas.GetComponent<Canvas>().worldCamera = RM.mainCamera;
	}

	/// <summary>
	/// The phone is placed only when templatePosition is given. Without it, the previous target
	/// transform and scale stay in use.
	/// </summary>
	public void StartConversation(OS1DialogBlock block, OS1DialogActor rightActor, OS1DialogActor leftActor, Transform templatePosition = null, UnityEvent closeEvent = null)
	{
		this.SetCanvasEventCamera();
		this._replyText.Rebuild();
		if (templatePosition != null)
		{
			this._canvasTargetTransform = templatePosition;
			this.canvas.transform.position = templatePosition.position;
			this._phonePosSpring.TargetValue = templatePosition.position;
			// Setting both the target and the current position keeps the spring from swinging in
			// from the previous location.
			this._phonePosSpring.CurrentPos = templatePosition.position;
			this.canvas.transform.rotation = templatePosition.rotation;
			this._startScale = new Vector3(this._scaleVsPlaceholderMagnitude.x * templatePosition.localScale.x, this._scaleVsPlaceholderMagnitude.y * templatePosition.localScale.y, this._scaleVsPlaceholderMagnitude.z * templatePosition.localScale.z);
		}
		this.SetPhoneColor(rightActor.color);
		this.miraGroupTemplate.GetComponentInChildren<Image>().color = rightActor.color;
		Image[] portraits = this.miraPortraits;
		for (int i = 0; i < portraits.Length; i++)
		{
			portraits[i].sprite = rightActor.textingPortrait;
		}
		portraits = this.otherPortraits;
		for (int j = 0; j < portraits.Length; j++)
		{
			portraits[j].sprite = leftActor.textingPortrait;
		}
		// Bubbles left from a previous conversation are hidden. They stay referenced as _top and
		// _bottom, and later messages scroll them out and destroy them.
		if (this._top.gameObject.activeSelf)
		{
			this._top.gameObject.SetActive(false);
		}
		if (this._bottom.gameObject.activeSelf)
		{
			this._bottom.gameObject.SetActive(false);
		}
		this._OnCloseEvent = closeEvent;
		this.SetCloseButton(false);
		this.SetWindow(true, false);
		this._currentBlock = block;
		this._currentBlockIndex = 0;
		this._currentLeftActor = leftActor;
		// The first item is processed at once, whatever its actor. An empty wait item is still
		// treated as a pause.
		base.StartCoroutine(this.AddNewMessage(false, false));
	}

	/// <summary>
	/// Acts only on a change of state; a repeated call with the same value just reassigns _isOpen.
	/// Opening grows the canvas from zero height to _startScale, and closing shrinks it to zero
	/// height.
	/// </summary>
	public void SetWindow(bool open, bool silent = false)
	{
		if (open && !this._isOpen)
		{
			this.phoneMesh.SetActive(true);
			if (!silent)
			{
				AudioController.Play("Open Text");
			}
			this.canvas.SetActive(true);
			this.canvas.transform.localScale = this._startScale;
			iTween.ScaleFrom(this.canvas, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(this.canvas.transform.localScale.x, 0f, this.canvas.transform.localScale.z),
				"time",
				this.scaleTime,
				"easetype",
				iTween.EaseType.easeOutBack
			}));
			RM.os1RumbleManager.Rumble_Phone();
		}
		else if (!open && this._isOpen)
		{
			this.phoneMesh.SetActive(false);
			if (!silent)
			{
				AudioController.Play("Close Text");
			}
			iTween.ScaleTo(this.canvas, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(this.canvas.transform.localScale.x, 0f, this.canvas.transform.localScale.z),
				"time",
				this.scaleTime,
				"easetype",
				iTween.EaseType.easeOutBack,
				"oncomplete",
				"SetGOInactive"
			}));
		}
		this._isOpen = open;
	}

	/// <summary>
	/// Referenced by name as the closing tween's oncomplete value, so renaming it breaks that link.
	/// </summary>
	private void SetGOInactive()
	{
		Debug.Log("set GO inactive");
		this.canvas.SetActive(false);
	}

	public void VibratePhone()
	{
		RM.os1RumbleManager.Rumble_PhoneSoft();
		AudioController.Play("Vibrate");
		// Knocks the spring off its target in a random direction by 0.033 units. Update then pulls
		// it back, which produces the shake.
		Vector3 vibrateOffset = UnityEngine.Random.onUnitSphere * VIBRATE_AMOUNT;
		this._phonePosSpring.CurrentPos += vibrateOffset;
	}

	/// <summary>
	/// Shows one bubble and decides what follows. A text item advances the index afterward, but a
	/// quack leaves it unchanged, so the conversation resumes at the same item. Buttons stay
	/// disabled until the next step is known.
	/// </summary>
	private IEnumerator AddNewMessage(bool isQuack = false, bool quackIsFromOther = false)
	{
		this._addingNewMsg = true;
		this.SetButtons(false);
		List<OS1DialogItem> itemList = this._currentBlock.GetProcessedItems();
		OS1DialogItem item = itemList[this._currentBlockIndex];
		GameObject objToCopy = this.miraGroupTemplate.gameObject;
		// An item from the left actor with empty text and a positive waitTime is a pause. No
		// bubble is created; only the next message is scheduled, or the buttons or close button
		// are enabled.
		if (item.actor == this._currentLeftActor && item.GetLocalizedString(0) == string.Empty && item.waitTime > 0f)
		{
			if (this._currentBlockIndex < itemList.Count - 1)
			{
				// If the next item also comes from the left actor, it arrives by itself after its
				// waitTime. Otherwise the player must press Continue.
				if (itemList[this._currentBlockIndex + 1].actor == this._currentLeftActor)
				{
					base.StartCoroutine(this.ScheduleNextMessage(itemList[this._currentBlockIndex + 1].waitTime, false));
				}
				else
				{
					this.SetButtons(true);
				}
			}
			else
			{
				this.SetCloseButton(true);
			}
			this._currentBlockIndex++;
			this._addingNewMsg = false;
		}
		else
		{
			if (!isQuack)
			{
				if (item.actor == this._currentLeftActor)
				{
					objToCopy = this.otherGroupTemplate.gameObject;
					AudioController.Play("Receive Text");
					this.VibratePhone();
				}
				else
				{
					AudioController.Play("Send Text");
				}
			}
			else
			{
				AudioController.Play("Quack");
				if (quackIsFromOther)
				{
					this.VibratePhone();
					objToCopy = this.otherQuackTemplate.gameObject;
				}
				else
				{
					objToCopy = this.miraQuackTemplate.gameObject;
				}
			}
			GameObject newObj = Utils.InstantiateUI(objToCopy, "New Message", objToCopy.transform.parent);
			newObj.SetActive(true);
			CanvasGroup newMsg = newObj.GetComponent<CanvasGroup>();
			// This is only a starting spot; the loop below moves the bubble from 200 units below
			// the bottom slot up into it.
			newMsg.transform.localPosition = this._bottomPosition - Vector3.up;
			SuperTextMesh bottomSTM = this._bottom.GetComponentInChildren<SuperTextMesh>();
			if (bottomSTM != null)
			{
				bottomSTM.readDelay = 0f;
			}
			SuperTextMesh topSTM = this._top.GetComponentInChildren<SuperTextMesh>();
			if (topSTM != null)
			{
				topSTM.readDelay = 0f;
			}
			if (!isQuack)
			{
				SuperTextMesh stm = newMsg.GetComponentInChildren<SuperTextMesh>();
				stm.GetLocComponent().SetNewText(item.processedText);
				Debug.Log("New text " + item.processedText);
				if (this._firstMessage)
				{
					// Only for the first text message since this component was created, two frames
					// pass before the scroll starts.
					yield return null;
					yield return null;
					this._firstMessage = false;
				}
			}
			// t falls from 1 to 0 over msgMoveTime seconds. The top bubble fades out while rising
			// 200 units, the bottom bubble moves into the top slot, and the new one fades in as it
			// rises into the bottom slot. For example, at half time t is 0.5 and every bubble is
			// halfway along.
			float moveTimer = this.msgMoveTime;
			while (moveTimer > 0f)
			{
				float t = moveTimer / this.msgMoveTime;
				this._top.alpha = t;
				this._top.transform.localPosition = Vector3.Lerp(this._topPosition, this._topPosition + Vector3.up * 200f, 1f - t);
				this._bottom.transform.localPosition = Vector3.Lerp(this._bottomPosition, this._topPosition, 1f - t);
				newMsg.transform.localPosition = Vector3.Lerp(this._bottomPosition - Vector3.up * 200f, this._bottomPosition, 1f - t);
				newMsg.alpha = 1f - t;
				moveTimer -= 1f * Time.deltaTime;
				yield return 0;
			}
			// Snaps everything to exact end values, since the last frame can leave t above zero.
			this._bottom.transform.localPosition = this._topPosition;
			newMsg.transform.localPosition = this._bottomPosition;
			newMsg.alpha = 1f;
			this._top.alpha = 0f;
			// The old top bubble is destroyed and the slot references shift, so only two bubbles
			// remain after each step.
			UnityEngine.Object.DestroyImmediate(this._top.gameObject);
			this._top = this._bottom;
			this._bottom = newMsg;
			if (isQuack)
			{
				// A draw from Random.Range(0f, 1f) above the chance means no reply. With the
				// default 0.33, a quack back follows roughly one time in three, after 0.5 to 2
				// seconds.
				if (UnityEngine.Random.Range(0f, 1f) > this._quackBackChance)
				{
					Debug.Log("received a quack, decided to do nothing");
					this.SetButtons(true);
				}
				else
				{
					Debug.Log("received a quack, gonna quack back");
					base.StartCoroutine(this.ScheduleNextMessage(UnityEngine.Random.Range(0.5f, 2f), true));
				}
			}
			else
			{
				if (this._currentBlockIndex < itemList.Count - 1)
				{
					if (itemList[this._currentBlockIndex + 1].actor == this._currentLeftActor)
					{
						base.StartCoroutine(this.ScheduleNextMessage(itemList[this._currentBlockIndex + 1].waitTime, false));
					}
					else
					{
						this.SetButtons(true);
					}
				}
				else
				{
					this.SetCloseButton(true);
				}
				this._currentBlockIndex++;
			}
			this._addingNewMsg = false;
		}
		yield break;
	}

	public void SetTyping(bool isTyping)
	{
		if (isTyping && !this._isTyping)
		{
			this.typingGroup.alpha = 0.75f;
		}
		else if (!isTyping && this._isTyping)
		{
			this.typingGroup.alpha = 0f;
		}
		this._isTyping = isTyping;
	}

	private void SetCloseButton(bool showCloseButton)
	{
		this._showingCloseButton = showCloseButton;
		if (showCloseButton)
		{
			this.closeButton.SetActive(true);
			iTween.ScaleFrom(this.closeButton, iTween.Hash(new object[]
			{
				"scale",
				Vector3.zero,
				"time",
				0.3f,
				"easetype",
				iTween.EaseType.easeOutBack
			}));
		}
		else
		{
			this.closeButton.SetActive(false);
		}
	}

	public void OnPressedCloseButton()
	{
		this.SetWindow(false, false);
		if (this._OnCloseEvent != null)
		{
			this._OnCloseEvent.Invoke();
			this._OnCloseEvent = null;
		}
	}

	/// <summary>
	/// responseTime is raised to at least msgMoveTime; the first 20% is silent and the remaining
	/// 80% shows the typing indicator. For example, 1 second gives 0.2 s of silence and then 0.8 s
	/// of typing, while 0.1 becomes 0.315, split into 0.063 and 0.252.
	/// </summary>
	private IEnumerator ScheduleNextMessage(float responseTime, bool isQuack = false)
	{
		responseTime = Mathf.Max(this.msgMoveTime, responseTime);
		float timeBeforeTyping = responseTime * 0.2f;
		responseTime -= timeBeforeTyping;
		yield return new WaitForSeconds(timeBeforeTyping);
		this.SetTyping(true);
		iTween.ScaleFrom(this.typingGroup.gameObject, iTween.Hash(new object[]
		{
			"time",
			0.2f,
			"easetype",
			iTween.EaseType.easeOutBack,
			"scale",
			Vector3.zero
		}));
		yield return new WaitForSeconds(responseTime);
		if (!isQuack)
		{
			base.StartCoroutine(this.AddNewMessage(false, false));
		}
		else
		{
			Debug.Log("Quacking back");
			base.StartCoroutine(this.AddNewMessage(true, true));
		}
		// The indicator hides right after the message coroutine starts, as the bubble begins to
		// scroll in.
		this.SetTyping(false);
		yield break;
	}

	public void SetButtons(bool buttonsActive)
	{
		// Only toggles interactable, so the buttons stay visible while disabled.
		this.buttonsGroup.interactable = buttonsActive;
	}

	private void Update()
	{
		if (DebugControls.Key(KeyCode.T))
		{
			this.OnPressedCloseButton();
		}
		if (this._isOpen)
		{
			if (this._canvasTargetTransform != null)
			{
				// The cursor position is centred by subtracting 0.5 on x and y, eased, then scaled
				// by MOUSE_ROTATE_AMOUNT degrees. A cursor reported at (0.5, 0.5) gives zero
				// offset, so the canvas eases back to the target's rotation.
				Vector3 cursorOffset = Vector3.ClampMagnitude(RM.raycast.GetNormalizedCursorPosition(), 1f) - new Vector3(0.5f, 0.5f, 0f);
				cursorOffset.x = TorvaBexEasing.EaseInOutQuad(-0.5f, 0.5f, Mathf.InverseLerp(-0.5f, 0.5f, cursorOffset.x));
				cursorOffset.y = TorvaBexEasing.EaseInOutQuad(-0.5f, 0.5f, Mathf.InverseLerp(-0.5f, 0.5f, cursorOffset.y));
				cursorOffset *= MOUSE_ROTATE_AMOUNT;
				Vector3 targetEuler = new Vector3(-cursorOffset.y, cursorOffset.x, cursorOffset.z);
				targetEuler = this._canvasTargetTransform.eulerAngles + targetEuler;
				// Slerping by MOUSE_ROTATE_EASE times deltaTime closes only part of the gap each
				// frame, so the tilt lags behind the cursor.
				this.canvas.transform.localRotation = Quaternion.Slerp(this.canvas.transform.localRotation, Quaternion.Euler(targetEuler), MOUSE_ROTATE_EASE * Time.deltaTime);
			}
			// Without a target transform the phone stays where it was placed.
			if (this._canvasTargetTransform != null)
			{
				this._phonePosSpring.TargetValue = this._canvasTargetTransform.position;
				this._phonePosSpring.Update();
				this.canvas.transform.position = this._phonePosSpring.CurrentPos;
			}
			// Cancel closes the phone only after the close button has appeared.
			if (this._showingCloseButton && RM.bindings.playerActions.Cancel.WasPressed)
			{
				this.OnPressedCloseButton();
			}
		}
		if (this._isTyping)
		{
			// Every typingTextTime seconds, numDots steps through 0, 1, 2, 3, 4 and wraps to 0.
			// The text shows numDots + 1 dots, from one to five, with a tick sound per dot.
			this.typingTextTimer += 1f * Time.deltaTime;
			if (this.typingTextTimer >= this.typingTextTime)
			{
				this.numDots++;
				if (this.numDots > this.maxDots)
				{
					this.numDots = 0;
				}
				this.typingText.text = string.Empty;
				for (int i = 0; i <= this.numDots; i++)
				{
					AudioController.Play("Tick");
					Text text = this.typingText;
					text.text += ". ";
				}
				this.typingTextTimer = 0f;
			}
		}
	}

	public GameObject canvas;

	/// <summary>
	/// Set by StartConversation when a template is given. While set, Update keeps the phone
	/// following and tilting toward it.
	/// </summary>
	private Transform _canvasTargetTransform;

	public CanvasGroup miraGroupTemplate;

	public CanvasGroup otherGroupTemplate;

	public CanvasGroup miraQuackTemplate;

	public CanvasGroup otherQuackTemplate;

	public Image[] miraPortraits;

	public Image[] otherPortraits;

	public CanvasGroup buttonsGroup;

	private Vector3 _topPosition;

	private Vector3 _bottomPosition;

	/// <summary>
	/// The two visible bubbles; each AddNewMessage destroys _top and shifts the others up.
	/// </summary>
	private CanvasGroup _top;

	private CanvasGroup _bottom;

	private Google2u.MessagesRow _currentRow;

	public CanvasGroup typingGroup;

	public Text typingText;

	private UnityEvent _OnCloseEvent;

	public GameObject phoneMesh;

	public Renderer phoneBodyRenderer;

	private Material[] phoneMats;

	private OS1DialogBlock _currentBlock;

	/// <summary>
	/// Index of the next item of _currentBlock to process.
	/// </summary>
	private int _currentBlockIndex;

	/// <summary>
	/// Items whose actor equals this one use the other-side templates and arrive on their own.
	/// Every other actor is shown with the mira templates and waits for Continue.
	/// </summary>
	private OS1DialogActor _currentLeftActor;

	private float _quackBackChance = 0.33f;

	private bool _isOpen = true;

	private const float MOUSE_ROTATE_AMOUNT = 4f;

	private const float MOUSE_ROTATE_EASE = 6f;

	private const float VIBRATE_AMOUNT = 0.033f;

	public float scaleTime = 0.5f;

	private SpringVector3 _phonePosSpring;

	public SuperTextMesh _replyText;

	private Vector3 _placeholderScale = new Vector3(3.434685f, 2.337423f, 0.06558307f);

	private Vector3 _startScale;

	private Vector3 _scaleVsPlaceholderMagnitude;

	/// <summary>
	/// True while an AddNewMessage coroutine runs; the press handlers do nothing meanwhile.
	/// </summary>
	private bool _addingNewMsg;

	private bool _showingCloseButton;

	public GameObject closeButton;

	private bool _firstMessage = true;

	public float msgMoveTime = 0.315f;

	private bool _isTyping = true;

	private float typingTextTimer;

	private float typingTextTime = 0.22f;

	private int numDots;

	private int maxDots = 4;
}
