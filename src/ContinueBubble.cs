/*
 * Shows a speech bubble with a random line and counts overlapping shows. The callback from the
 * latest Show runs only once every started animation has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ContinueBubble : MonoBehaviour
{
    private string[] comments = {
		"もうちょっと…", "あと５分だけ…", "延長で！", "まだ足りない…", "ずっとこうしていたい…"
	};
	[SerializeField]
	private TMP_Text text;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private Animator animator;

	private int liveCount;
	private GeneralCallback callback;
	// Start is called before the first frame update
	void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

	public void Show(GeneralCallback callback_)
	{
		callback = callback_;
		text.text = comments[Random.Range(0, comments.Length)];
		// Alpha starts at zero when the Show trigger fires.
		canvasGroup.alpha = 0f;
		gameObject.SetActive(true);
		animator.SetTrigger("Show");
		liveCount++;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnAnimationEnded()
	{
		Hide();
		liveCount--;
		// With two overlapping shows, the first ending takes liveCount from 2 to 1 and runs no
		// callback; the second ending runs it.
		if (liveCount <= 0) {
			callback();
		}
	}
}
