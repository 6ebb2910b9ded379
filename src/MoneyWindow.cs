using TMPro;
using UnityEngine;

/// <summary>
/// Shows an amount earned or paid, titled by MODE, while the wallet counts from the old sum to the
/// new one. The callback runs after OK closes it.
/// </summary>
public class MoneyWindow : MonoBehaviour
{
    /// <summary>
    /// INCOME and BONUS add to the wallet, the others are payments. Indexes TITLES.
    /// </summary>
    public enum MODE
    {
        INCOME,
        BONUS,
        MEDICAL,
        ELECTRICAL,
        GAS,
        WATER_SUPPLY,
        INTERNET
    }

    private static readonly string[] TITLES = { "給料", "ボーナス", "医療費", "電気代", "ガス代", "水道代", "インターネット代" };
    private readonly float COUNT_DURATION = 1f;

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private TMP_Text textAmount;

    [SerializeField]
    private TMP_Text textMoney;

    private GeneralCallback callback;
    private int prevMoney;
    private int curMoney;
    private float countTimer;

    // The wallet counts up or down while the window is open.
    void Update()
    {
        if (countTimer >= COUNT_DURATION) return;

        countTimer += Time.deltaTime;
        float ratio = Mathf.Clamp01(countTimer / COUNT_DURATION);
        ShowMoney(Mathf.RoundToInt(Mathf.Lerp(prevMoney, curMoney, ratio)));
    }

    public void Show(MODE mode, int amount, int prevMoney_, int curMoney_, GeneralCallback callback_)
    {
        callback = callback_;
        prevMoney = prevMoney_;
        curMoney = curMoney_;
        countTimer = 0f;

        popupWindow.SetHidden();

        textTitle.text = TITLES[(int)mode];
        bool isIncome = mode == MODE.INCOME || mode == MODE.BONUS;
        textAmount.text = string.Format("{0}￥{1:#,0}", isIncome ? "+" : "-", amount);
        ShowMoney(prevMoney);

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    private void ShowMoney(int money)
    {
        textMoney.text = string.Format("所持金 ￥{0:#,0}", money);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnOk()
    {
        GeneralCallback cb = callback;
        callback = null;
        if (cb == null) return;

        SoundManager.PlayPushButtonSE();
        ShowMoney(curMoney);
        countTimer = COUNT_DURATION;
        popupWindow.Hide(delegate {
            Hide();
            cb();
        });
    }
}
