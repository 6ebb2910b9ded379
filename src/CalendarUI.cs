/*
 * Shows a one-month calendar grid that can step between months, mark today with a cursor, and
 * place bill icons on their pay days. Show opens the popup on the game's current month. ShowMonth
 * lays out the day cells and records startWeekDay, which OnDayClicked later uses to turn a cell
 * index back into a zero-based day. A picked day, or -1 on close, goes to the optional callback
 * after the popup hides.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CalendarUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;
    [SerializeField]
    private SlideWindow slideWindow;
    [SerializeField]
    private GameObject buttonPrev;
    [SerializeField]
    private GameObject buttonNext;
    [SerializeField]
    private TMP_Text textMonth;
    [SerializeField]
    private TMP_Text textPrev;
    [SerializeField]
    private TMP_Text textNext;
    [SerializeField]
    private Button[] dayButtons;
    [SerializeField]
    private TMP_Text[] dayTexts;
    [SerializeField]
    private Image[] dots;
    [SerializeField]
    private Color dotColor;
    [SerializeField]
    private Transform cursor;
    [SerializeField]
    private Transform[] bills;

    /// <summary>
    /// Called with the chosen zero-based total day, or -1 when closed.
    /// </summary>
    private ListCallback callback;
    private int curMonth;
    /// <summary>
    /// Total-day offset of the shown month's first day; the weekday column is derived from it.
    /// </summary>
    private int startDay;
    /// <summary>
    /// Grid index of the month's last day; later cells count next-month days from it.
    /// </summary>
    private int endIndex;
    private int startWeekDay;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void Show(ListCallback callback_ = null)
    {
        callback = callback_;
        // The popup starts hidden and the inner slide window shown, so only the popup animates in.
        // The matching tutorial step is cleared once that animation ends.
        popupWindow.SetHidden();
        slideWindow.SetShown();
        ShowMonth(SingletonMonoBehaviour<GameController>.Instance.curMonth);
        gameObject.SetActive(true);
        popupWindow.Show(new GeneralCallback(() => {
            GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
            if (gameController.isTutorial && gameController.tutorialFlagIndex == 61)
            {
                gameController.ClearTutorialFlag(61);
            }
        }));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowMonth(int month)
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        curMonth = month;
        startDay = GameController.MonthDayToDays(curMonth, 0);
        // Cells before startWeekDay are blank, so the month begins in the column of its first day.
        startWeekDay = startDay % 7;
        // For example, with startWeekDay 2 and a 30-day month, endIndex is 31 and cell 32 shows
        // next month's 1.
        endIndex = startWeekDay + GameController.DAYS_IN_MONTH - 1;
        textMonth.text = GameController.GetMonthName(month);

        for (int i = 0; i < GameController.MAX_MONTH; i++)
        {
            dots[i].color = i == curMonth ? dotColor : Color.white;
        }
        cursor.gameObject.SetActive(curMonth == gameController.curMonth);

        bool showNextMonthDays = true;
        int day = 1;
        for (int i = 0; i < dayButtons.Length; i++)
        {
            Image buttonImage = dayButtons[i].gameObject.GetComponent<Image>();
            if (i < startWeekDay)
            {
                buttonImage.color = Color.clear;
                dayTexts[i].gameObject.SetActive(false);
                dayButtons[i].gameObject.SetActive(true);
                continue;
            }

            // Trailing cells in the last week row show next month's days in grey. Once a new row
            // begins (i % 7 == 0), those cells and all remaining ones are hidden.
            if (day > GameController.DAYS_IN_MONTH)
            {
                if (showNextMonthDays && i % 7 == 0)
                {
                    showNextMonthDays = false;
                }
                if (showNextMonthDays)
                {
                    dayTexts[i].text = string.Format("{0}", i - endIndex);
                    dayTexts[i].color = Color.gray;
                    dayTexts[i].gameObject.SetActive(true);
                    buttonImage.color = Color.white;
                    dayButtons[i].gameObject.SetActive(true);
                }
                else
                {
                    dayButtons[i].gameObject.SetActive(false);
                }
            }
            else
            {
                dayTexts[i].text = string.Format("{0}", day);
                // The seventh column is drawn in red.
                dayTexts[i].color = i % 7 == 6 ? Color.red : Color.black;
                dayTexts[i].gameObject.SetActive(true);
                buttonImage.color = Color.white;
                dayButtons[i].gameObject.SetActive(true);
                // curDayInMonth is compared with day - 1, so it is zero-based while the printed
                // day starts at 1.
                if (curMonth == gameController.curMonth && day - 1 == gameController.curDayInMonth)
                {
                    cursor.SetParent(dayButtons[i].transform, false);
                }
                for (int j = 0; j < gameController.bills.Length; j++)
                {
                    // A bill icon is moved onto the cell whose 1-based day equals its payDay. An
                    // icon whose payDay never matches keeps its previous position.
                    if (gameController.bills[j].payDay == day)
                    {
                        bills[j].position = dayButtons[i].transform.position;
                    }
                }
            }
            day++;
        }

        if (month > 0)
        {
            buttonPrev.SetActive(true);
            textPrev.text = GameController.GetMonthName(month - 1);
        }
        else
        {
            buttonPrev.SetActive(false);
        }
        if (month + 1 < GameController.MAX_MONTH)
        {
            buttonNext.SetActive(true);
            textNext.text = GameController.GetMonthName(month + 1);
        }
        else
        {
            buttonNext.SetActive(false);
        }
    }

    public void OnDayClicked(int index)
    {
        if (index < startWeekDay)
        {
            return;
        }
        // The result is zero-based and counts from the start of the first month. Grey next-month
        // cells continue past the month end: with a 30-day month in month 2, index endIndex + 1
        // yields 90, the first day of month 3. Anything at or past MAX_TOTAL_DAY is ignored.
        int day = curMonth * GameController.DAYS_IN_MONTH + (index - startWeekDay);
        if (day >= GameController.MAX_TOTAL_DAY)
        {
            return;
        }
        SoundManager.PlaySelectButtonSE();
        popupWindow.Hide(new GeneralCallback(() => {
            Hide();
            if (callback != null)
            {
                callback(day);
            }
        }));
    }

    public void OnPrev()
    {
        if (curMonth <= 0)
        {
            return;
        }
        SoundManager.PlayPushButtonSE();
        // The current page slides out to the right and the earlier month enters from the left;
        // OnNext mirrors this.
        slideWindow.HideSlideR(new GeneralCallback(() => {
            ShowMonth(curMonth - 1);
            slideWindow.ShowSlideL(new GeneralCallback(() => { }));
        }));
    }

    public void OnNext()
    {
        if (curMonth + 1 >= GameController.MAX_MONTH)
        {
            return;
        }
        SoundManager.PlayPushButtonSE();
        slideWindow.HideSlideL(new GeneralCallback(() => {
            ShowMonth(curMonth + 1);
            slideWindow.ShowSlideR(new GeneralCallback(() => { }));
        }));
    }

    public void OnClose()
    {
        SoundManager.PlayNegativeSE();
        popupWindow.Hide(new GeneralCallback(() => {
            Hide();
            if (callback != null)
            {
                callback(-1);
            }
        }));
    }

	public void OnBillIconClicked(int index)
	{
		SoundManager.PlayPushButtonSE();
		GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
		Bill bill = gameController.bills[index];
		// Already-paid bills do nothing. Otherwise the player confirms the name and fee, and a
		// result of 1 triggers payment.
		if (gameController.billInfos[index].state == Bill.PAYMENT_STATE.PAYED)
		{
			return;
		}
		gameController.uiManager.yesNoWindow.Show(string.Format("{0} ￥{1:#,0}を支払いますか？", bill.name, bill.fee), new ListCallback((int result) => {
			if (result == 1)
			{
				gameController.PayBill(bill.type, new ResultCallback((bool res) => { }));
			}
		}));
	}
}
