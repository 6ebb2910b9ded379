/*
 * Lets the player pick a behavior through sliding windows. The base window holds category buttons
 * and the recent history. The select window lists a category's behaviors and, one level deeper, a
 * behavior's sub-items. curLevel tracks that depth so the back button knows which slide to
 * reverse. A finished choice closes the UI and passes the behavior type as an int to the stored
 * callback, or -1 on cancel. Separately, ShowList opens a BehaviorList for a parameter. Tutorial
 * steps matching the current tutorialFlagIndex are masked before an animation and cleared after it
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BehaviorUI : MonoBehaviour
{
	[SerializeField]
	private SlideWindow baseWindow;
	[SerializeField]
	private SlideWindow selectWindow;
	[SerializeField]
	private BehaviorList behaviorList;
	[SerializeField]
	private Image[] categoryIcons;
	/// <summary>
	/// A fixed pool of buttons reused for both the category level and the sub-item level; entries
	/// past the current item count are deactivated.
	/// </summary>
	[SerializeField]
	private IconButton[] buttons;
	[SerializeField]
	private Button jobButton;

	[SerializeField]
	private TMP_Text behaviorTitle;
	[SerializeField]
	private Image behaviorIcon;
	[SerializeField]
	private BehaviorDescription description;
	[SerializeField]
	private GameObject historyItemPrefab;
	[SerializeField]
	private Transform historyBase;

	/// <summary>
	/// 0 means the base window, 1 a category's behaviors and 2 a behavior's sub-items. It is
	/// assigned only inside slide-completion callbacks.
	/// </summary>
	private int curLevel;
	/// <summary>
	/// When true, every listed behavior is selectable regardless of its current availability.
	/// </summary>
	private bool forSchedule;
	/// <summary>
	/// The behaviors the pool buttons currently show; a button index maps directly into this array.
	/// </summary>
	private Behavior[] curBehaviors;
	private Behavior selectedBehavior; 
	/// <summary>
	/// Receives the chosen behavior type cast to int, or -1 when the window is cancelled.
	/// </summary>
	private ListCallback callback;
	private Behavior.CATEGORY curCategory;
	private void Awake()
	{
		// Tints icons by array position, so categoryIcons must be ordered like categoryColors.
		for (int i = 0; i < categoryIcons.Length; i++)
		{
			categoryIcons[i].color = GameController.categoryColors[i];
		}
	}

	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	/// <summary>
	/// Resets to level 0 each time: no selection, base window hidden at the origin ready to animate
	/// in, select window and list closed. The history is rebuilt and the job button is enabled only
	/// once that behavior is opened.
	/// </summary>
	public void Show(bool forSchedule_, ListCallback callback_)
	{
		callback = callback_;
		forSchedule = forSchedule_;
		selectedBehavior = null;
		baseWindow.SetHidden();
		baseWindow.transform.localPosition = Vector3.zero;
		selectWindow.gameObject.SetActive(false);
		gameObject.SetActive(true);
		behaviorList.Hide();
		ShowHistory();
		description.Hide(false);
		GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
		jobButton.interactable = gameController.behaviorManager.IsBehaviorOpened(Behavior.TYPE.JOB);
		baseWindow.Show(new GeneralCallback(() => {
			// Only after the base window has finished showing is a matching tutorial step cleared;
			// one of the listed steps also brings up the mask panel.
			if (gameController.isTutorial)
			{
				if (gameController.tutorialFlagIndex == 20)
				{
					gameController.ClearTutorialFlag(20);
				}
				else if (gameController.tutorialFlagIndex == 36)
				{
					gameController.ClearTutorialFlag(36);
				}
				else if (gameController.tutorialFlagIndex == 54)
				{
					gameController.ClearTutorialFlag(54);
					gameController.uiManager.ShowMaskPanel();
				}
			}
		}));
    }

	/// <summary>
	/// スケジュールのデイリー設定を行っていることを意味するフラグ付きのShow
	/// </summary>
	/// <param name="callback_"></param>
	public void ShowForDaily(ListCallback callback_)
	{
		// Schedule mode makes behaviors selectable even when they are not currently available.
		Show(true, callback_);
	}

	public void ShowList(Parameter parameter, Behavior[] behaviors, string title, ListCallback callback_)
	{
		callback = callback_;
		selectedBehavior = null;
		baseWindow.SetHidden();
		selectWindow.gameObject.SetActive(false);
		gameObject.SetActive(true);
		// The wrapper deactivates this UI before forwarding the result, so the caller always sees
		// the window closed when it is called back.
		behaviorList.Show(parameter, behaviors, title, new ListCallback((int result) => {
			gameObject.SetActive(false);
			callback(result);
		}));
	}

	public void ShowList(Parameter parameter, ListCallback callback_)
	{
		Behavior[] behaviors = ParameterManager.GetBehaviorsForParameter(parameter, false);
		string title;
		// The title says "actions to lower" for a negative parameter and "actions to raise"
		// otherwise.
		if (parameter.isNegative)
		{
			title = parameter.name + "を下げるための行動";
		}
		else
		{
			title = parameter.name + "を上げるための行動";
		}
		ShowList(parameter, behaviors, title, callback_);
	}

	/// <summary>
	/// ParameterのUI表示からリストを開いた際のコールバック
	/// </summary>
	/// <param name="paramType"></param>
	public void OnParameterClick(Parameter.TYPE paramType)
	{
		Parameter parameter = SingletonMonoBehaviour<GameController>.Instance.parameterManager.GetParameter(paramType);
		SoundManager.PlayClickSE();
		// The currently open popup is closed first. The new list reuses the existing callback, so
		// the original caller still receives the final choice.
		behaviorList.ClosePopup(new GeneralCallback(() => {
			ShowList(parameter, callback);
		}));
	}

	/// <summary>
	/// 行動の履歴を表示する
	/// </summary>
	private void ShowHistory()
	{
		// Clearing first keeps repeated Show calls from stacking entries. One item is then created
		// per history entry, in list order, repeats included.
		ClearHistory();
		List<Behavior.TYPE> history = SingletonMonoBehaviour<GameController>.Instance.behaviorHistory;
		if (history.Count <= 0)
		{
			return;
		}
		foreach (Behavior.TYPE type in history)
		{
			Behavior behavior = SingletonMonoBehaviour<GameController>.Instance.behaviorManager.GetBehavior(type);
			GameObject item = Instantiate<GameObject>(historyItemPrefab);
			item.transform.SetParent(historyBase, false);
			item.GetComponent<HistoryItem>().Show(behavior, this);
		}
	}

	/// <summary>
	/// 行動履歴の表示を、表示からすべて削除する
	/// </summary>
	private void ClearHistory()
	{
		// Each child is detached before Destroy because Destroy only takes effect at the end of
		// the frame. Left attached, childCount would never drop and the loop would not end.
		while (historyBase.childCount > 0)
		{
			Transform child = historyBase.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
    }

	public void OnCancel()
	{
		SoundManager.PlayNegativeSE();
		// The -1 result is sent only after the hide animation, and only if a callback was
		// supplied.
		baseWindow.Hide(new GeneralCallback(() => {
			Hide();
			if (callback != null)
			{
				callback(-1);
			}
		}));
	}


	public void SelectCategory(Behavior.CATEGORY cat)
	{
    }

	public void SelectCategory(int index)
	{
		SoundManager.PlaySelectButtonSE();
		// The job category skips the list entirely and returns the job behavior directly. Without
		// a callback it only records the selection.
		if (index == (int)Behavior.CATEGORY.JOB)
		{
			selectedBehavior = SingletonMonoBehaviour<GameController>.Instance.behaviorManager.GetBehavior(Behavior.TYPE.JOB);
			if (callback != null)
			{
				baseWindow.Hide(new GeneralCallback(() => {
					Hide();
					callback((int)selectedBehavior.type);
				}));
			}
			return;
		}

		GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
		if (gameController.isTutorial)
		{
			// Each listed tutorial step hides the UI mask and shows the mask panel before the
			// slide. The matching flag is cleared only after the select window has arrived.
			if (gameController.tutorialFlagIndex == 21)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 23)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 37)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 55)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
		}

		// The base window slides out left, the category is filled in while hidden, and the select
		// window slides in from the right. Only then does curLevel become 1.
		baseWindow.HideSlideL(new GeneralCallback(() => {
			ShowCategory((Behavior.CATEGORY)index);
			selectWindow.ShowSlideR(new GeneralCallback(() => {
				curLevel = 1;
				if (gameController.isTutorial)
				{
					if (gameController.tutorialFlagIndex == 21)
					{
						gameController.ClearTutorialFlag(21);
					}
					else if (gameController.tutorialFlagIndex == 23)
					{
						gameController.ClearTutorialFlag(23);
					}
					else if (gameController.tutorialFlagIndex == 37)
					{
						gameController.ClearTutorialFlag(37);
					}
					else if (gameController.tutorialFlagIndex == 55)
					{
						gameController.ClearTutorialFlag(55);
					}
				}
			}));
		}));
	}

	public void SelectBehaviour(int index)
    {
        // Indices at or beyond the shown count are ignored.
        if (index < curBehaviors.Length)
        {
			SelectBehaviour(curBehaviors[index]);
        }
    }

	public void SelectBehaviour(Behavior behavior)
	{
		selectedBehavior = behavior;
		SoundManager.PlaySelectButtonSE();
		GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
		if (gameController.isTutorial)
		{
			if (gameController.tutorialFlagIndex == 23)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 24)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 37)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
			else if (gameController.tutorialFlagIndex == 56)
			{
				gameController.uiManager.HideUIMask();
				gameController.uiManager.ShowMaskPanel();
			}
		}

		// A behavior with sub-items opens another level instead of finishing. The buttons are
		// repopulated while the window is out of view, and no callback is made.
		if (selectedBehavior.HasSubItems())
		{
			selectWindow.HideSlideL(new GeneralCallback(() => {
				ShowSubItems(selectedBehavior.subItems);
				selectWindow.ShowSlideR(new GeneralCallback(() => {
					curLevel = 2;
				}));
			}));
			return;
		}

		// A leaf behavior ends the selection. The tutorial flag for one listed step is cleared
		// just before the type is reported.
		if (callback != null)
		{
			baseWindow.Hide(new GeneralCallback(() => {
				Hide();
				if (gameController.isTutorial && gameController.tutorialFlagIndex == 56)
				{
					gameController.ClearTutorialFlag(56);
				}
				callback((int)selectedBehavior.type);
			}));
		}
	}

	public void ShowDescription(int index)
	{
		// Nothing is described before a category has been shown, for indices past the list, or for
		// entries that only group sub-items.
		if (curBehaviors == null || index >= curBehaviors.Length)
		{
			return;
		}
		Behavior behavior = curBehaviors[index];
		if (behavior.HasSubItems())
		{
			return;
		}
		description.Show(behavior);
	}

	public void HideDescription(int index)
	{
		description.Hide(true);
	}

	/// <summary>
	/// Also used when returning from sub-items to rebuild the category level. For an empty category
	/// it returns after updating curBehaviors, so the title and buttons keep their previous
	/// content.
	/// </summary>
	private void ShowCategory(Behavior.CATEGORY category)
	{
		BehaviorManager behaviorManager = SingletonMonoBehaviour<GameController>.Instance.behaviorManager;
		curCategory = category;
		curBehaviors = behaviorManager.GetBehaviorsByCategory(curCategory, false, false);
		if (curBehaviors.Length == 0)
		{
			return;
		}
		behaviorTitle.text = behaviorManager.GetCategoryName(curCategory);
		behaviorIcon.sprite = behaviorManager.GetCategorySprite(curCategory);
		behaviorIcon.color = GameController.categoryColors[(int)category];
		for (int i = 0; i < buttons.Length; i++)
		{
			if (i < curBehaviors.Length)
			{
				Behavior behavior = curBehaviors[i];
				IconButton button = buttons[i];
				button.Show(behavior.name, behavior.icon, behavior.HasSubItems());
				button.SetIconColor(GameController.categoryColors[(int)category]);
				button.gameObject.SetActive(true);
				if (forSchedule)
				{
					button.SetInteractable(true);
				}
				else
				{
					// Outside schedule mode a button is enabled only when the manager reports
					// AVAILABLE; any other condition disables it.
					button.SetInteractable(behaviorManager.IsBehaviorAvailable(behavior) == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE);
				}
			}
			else
			{
				buttons[i].gameObject.SetActive(false);
			}
		}
	}

	private void ShowSubItems(Behavior[] subItems)
	{
		curBehaviors = subItems;
		if (curBehaviors.Length == 0)
		{
			return;
		}
		// The header shows the parent behavior. Each sub-item icon uses its own category colour,
		// which may differ from the parent's.
		behaviorTitle.text = selectedBehavior.name;
		behaviorIcon.sprite = selectedBehavior.icon;
		for (int i = 0; i < buttons.Length; i++)
		{
			if (i < curBehaviors.Length)
			{
				buttons[i].Show(curBehaviors[i].name, curBehaviors[i].icon, false);
				buttons[i].SetIconColor(GameController.categoryColors[(int)curBehaviors[i].category]);
				buttons[i].gameObject.SetActive(true);
				buttons[i].SetInteractable(forSchedule || SingletonMonoBehaviour<GameController>.Instance.behaviorManager
					.IsBehaviorAvailable(curBehaviors[i]) == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE);
			}
			else
			{
				buttons[i].gameObject.SetActive(false);
			}
		}
	}
	public void OnUpperLevel()
	{
		SoundManager.PlayPushButtonSE();
		GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
		// Level 1 slides back to the base window. Level 2 rebuilds the category list because
		// ShowSubItems overwrote curBehaviors and the buttons. At level 0 only the sound plays.
		// curLevel changes only after the slide completes, so a second press mid-animation still
		// acts on the old level.
		switch (curLevel)
		{
			case 1:
				if (gameController.isTutorial && gameController.tutorialFlagIndex == 22)
				{
					gameController.uiManager.HideUIMask();
					gameController.uiManager.ShowMaskPanel();
				}
				selectWindow.HideSlideR(new GeneralCallback(() => {
					baseWindow.ShowSlideL(new GeneralCallback(() => {
						curLevel = 0;
						if (gameController.isTutorial && gameController.tutorialFlagIndex == 22)
						{
							gameController.ClearTutorialFlag(22);
						}
					}));
				}));
				break;
			case 2:
				selectWindow.HideSlideR(new GeneralCallback(() => {
					ShowCategory(curCategory);
					selectWindow.ShowSlideL(new GeneralCallback(() => {
						curLevel = 1;
					}));
				}));
				break;
		}
	}
}
