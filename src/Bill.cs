using UnityEngine;

/// <summary>
/// A recurring utility bill whose non-payment can shut off the linked infrastructure.
/// </summary>
[CreateAssetMenu(fileName = "Bill", menuName = "CreateBill")]
public class Bill : Component {
    /// <summary>
    /// The states run in order from paid, through payday and overdue, to shut off.
    /// </summary>
    public enum PAYMENT_STATE {
        PAYED, // 遅滞なし
        PAYDAY, // 支払日当日、
        DELAYED, // 遅滞中
        EXPIRED_DAY, // 支払日の翌日（ライフライン遮断確定）
        EXPIRED // ライフライン遮断中
    };
    public enum TYPE {
        ELECTRICAL, // 電気
        GAS, // ガス
        WATER_SUPPLY, // 水道
        INTERNET, // ネット
    };

    public TYPE type;
    public int fee; // 料金
    public int payDay; // 支払日
    /// <summary>
    /// Despite the name, the comment gives this as the overdue count before service stops.
    /// </summary>
    public int delayMonth; // 利用停止の遅延日数
    public Infra infra; // どんなインフラが停止するか

	public Bill() {
        compoType = COMPONENT_TYPE.BILL;
    }
}
