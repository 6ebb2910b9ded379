/*
 * Extends the base description panel with the payment state of one bill. The state is read from
 * gameController.billInfos at the bill's type index, and the limit line appears only when there is
 * a day count to show.
 */
using UnityEngine;
using TMPro;

public class BillDescription : DescriptionPanel
{
    [SerializeField]
    private TMP_Text textState;
    [SerializeField]
    private TMP_Text textLimit;
    [SerializeField]
    private Bill bill;

    public override void Show()
    {
        base.Show();
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        // DELAYED and EXPIRED_DAY share the overdue label and both count down to expiry. PAYDAY
        // and EXPIRED hide the limit line. Any other state leaves both texts as they were.
        switch (gameController.billInfos[(int)bill.type].state)
        {
            case Bill.PAYMENT_STATE.PAYED:
                textState.text = "支払い済み";
                textLimit.text = string.Format("次の支払いまで{0}日", gameController.GetRamainDaysToPay(bill.type));
                textLimit.gameObject.SetActive(true);
                break;
            case Bill.PAYMENT_STATE.PAYDAY:
                textState.text = "支払日";
                textLimit.gameObject.SetActive(false);
                break;
            case Bill.PAYMENT_STATE.DELAYED:
            case Bill.PAYMENT_STATE.EXPIRED_DAY:
                textState.text = "延滞中";
                textLimit.text = string.Format("延滞期限まで{0}日", gameController.GetRamainDaysToExpire(bill.type));
                textLimit.gameObject.SetActive(true);
                break;
            case Bill.PAYMENT_STATE.EXPIRED:
                textState.text = "延滞期限切れ";
                textLimit.gameObject.SetActive(false);
                break;
        }
    }
}
