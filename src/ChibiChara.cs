/*
 * Pops up a small character with a picture, a line of text and, for some modes, a delayed voice to
 * announce a need or problem. The STATE field serialises these pop-ups. A Show that arrives while
 * one is appearing or hiding is stored and replayed from OnAnimationEnd. OnAnimationHalfEnd marks
 * the hiding phase and runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChibiChara : MonoBehaviour
{
	[SerializeField]
	private Image image;
	[SerializeField]
	private TMP_Text text;
	[SerializeField]
	private Sprite[] sprites;
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// Local y position the character is reset to before each appearance and after hiding.
	/// </summary>
	private readonly float INIT_POS = -1080f;
	private GeneralCallback callback;
	private STATE state;
	private MODE nextMode = MODE.NONE;
	private GeneralCallback nextCallback;

	/// <summary>
	/// Cast to int to index sprites, so the sprites array must follow this order.
	/// </summary>
	private enum SPRITE {SAD, SLEEP, CRY, SURPRISE}

	public enum MODE {
		DESIRE, THIRST, HUNGRY, DEFECATE, 
		SLEEPINESS, BOREDOM, STRESS, STOMACHACHE, 
		NO_FOOD, NO_DRINK, 
		NONE= -1}

	private enum STATE { NONE, APPEARING, HIDING }
	
	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Show(MODE mode, GeneralCallback callback_)
	{
		// Only the latest pending request is kept; a second one while busy overwrites the first.
		if (state != STATE.NONE) {
			nextMode = mode;
			nextCallback = callback_;
			return;
		}

		callback = callback_;
		transform.localPosition = new Vector3(0f, INIT_POS, 0f);
		nextMode = MODE.NONE;
		nextCallback = null;

		SoundManager soundManager = SingletonMonoBehaviour<GameController>.Instance.soundManager;
		soundManager.PlaySEByType(SoundManager.SE_TYPE.SWING);
		SoundManager.LIMIT_VOICE_TYPE voice = SoundManager.LIMIT_VOICE_TYPE.NONE;
		switch(mode) {
			case MODE.DESIRE:
				image.sprite = sprites[(int)SPRITE.SURPRISE];
				text.text = "ムラムラする…";
				voice = SoundManager.LIMIT_VOICE_TYPE.DESIRE;
				break;
			case MODE.THIRST:
				image.sprite = sprites[(int)SPRITE.SAD];
				text.text = "のど乾いた…";
				voice = SoundManager.LIMIT_VOICE_TYPE.THIRST;
				break;
			case MODE.HUNGRY:
				image.sprite = sprites[(int)SPRITE.SAD];
				text.text = "お腹すいた…";
				voice = SoundManager.LIMIT_VOICE_TYPE.HUNGRY;
				break;
			case MODE.DEFECATE:
				image.sprite = sprites[(int)SPRITE.CRY];
				text.text = "トイレ行きたい…";
				voice = SoundManager.LIMIT_VOICE_TYPE.DEFECATE;
				break;
			case MODE.SLEEPINESS:
				image.sprite = sprites[(int)SPRITE.SLEEP];
				text.text = "眠い…";
				voice = SoundManager.LIMIT_VOICE_TYPE.SLEEPINESS;
				break;
			case MODE.BOREDOM:
				image.sprite = sprites[(int)SPRITE.SAD];
				text.text = "退屈だ…";
				voice = SoundManager.LIMIT_VOICE_TYPE.BOREDOM;
				break;
			case MODE.STRESS:
				image.sprite = sprites[(int)SPRITE.SURPRISE];
				text.text = "ストレスが限界だ…";
				break;
			case MODE.STOMACHACHE:
				image.sprite = sprites[(int)SPRITE.CRY];
				text.text = "お腹壊した…";
				break;
			case MODE.NO_FOOD:
				image.sprite = sprites[(int)SPRITE.SAD];
				text.text = "食べる物がない…";
				break;
			case MODE.NO_DRINK:
				image.sprite = sprites[(int)SPRITE.SAD];
				text.text = "飲む物がない…";
				break;
		}

		gameObject.SetActive(true);
		animator.SetTrigger("Appear");
		// Only the modes that set a limit voice play one, 0.7 seconds after the appear trigger;
		// the others stay silent apart from the swing sound.
		if (voice != SoundManager.LIMIT_VOICE_TYPE.NONE) {
			StartCoroutine(Utility.DelayCoroutine(0.7f, new GeneralCallback(()=> {
				soundManager.PlayLimitVoice(voice);
			})));
		}
		state = STATE.APPEARING;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		transform.localPosition = new Vector3(0f, INIT_POS, 0f);
		animator.StopPlayback();
		// Resetting to NONE here lets OnAnimationEnd start a queued Show; called while busy, Show
		// would only queue again.
		state = STATE.NONE;
	}

	public void OnAnimationHalfEnd()
	{
		SoundManager.PlaySE(SoundManager.SE_TYPE.SWING);
		state = STATE.HIDING;
		// The caller is notified at this midpoint rather than at the end of the animation.
		callback();
	}

	public void OnAnimationEnd()
	{
		// Hide runs before the queued Show so the state is NONE and the pending request actually
		// plays.
		Hide();
		if (nextMode != MODE.NONE) {
			Show(nextMode, nextCallback);
		}
	}
}
