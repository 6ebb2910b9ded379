using UnityEngine;
using Xunit;

public class BillTests : GameTest
{
    private Behavior Toilet => gc.behaviorManager.GetBehavior(Behavior.TYPE.TOILET);

    // Lets the life scene run into the next day, playing the first-time scenarios that come up.
    private void RunToNextDay()
    {
        int day = gc.totalDay;
        for (int i = 0; i < 60 && gc.totalDay == day; i++)
        {
            Engine.Run(1f);
            if (gc.IsScenarioOngoing()) PlayScenario();
        }
        Engine.Run(1f);
    }

    // Sets the clock to the last hour of a day in month I (counted from 0).
    private void LastHourOfDay(int day)
    {
        gc.totalDay = gc.curDayInMonth = day;
        gc.curTime = 46;
        gc.totalTime = day * GameController.TIMECELLS_IN_DAY + 46;
    }

    // The day before the first pay day announces the water bill; on the 10th it is paid.
    [Fact]
    public void BillIsAnnouncedTheDayBeforeAndPaidOnItsPayDay()
    {
        NewGame();
        // The first milestone would complete on the way; it is not what this test is about.
        gc.curMilestone = null;
        LastHourOfDay(7);
        RunToNextDay();
        Assert.True(gc.variableManager.GetFlagValueByName("FirstBillFinished"));
        Assert.Contains("billPanel/textBill: 10日の支払い予定 / 水道代 ￥3,000", Screen());

        LastHourOfDay(8);
        RunToNextDay();
        Assert.Contains("MoneyWindow/textTitle: 水道代", Screen());
        Run("call MoneyWindow OnOk\nwait 1");
        Assert.Equal(2013, gc.curMoney);
        Assert.Equal(Bill.PAYMENT_STATE.PAYED, gc.billInfos[2].state);
        Assert.DoesNotContain("textBill", Screen());
    }

    // Water (pay day 10, one month of grace) was never paid: when the 10th of month II ends,
    // the water is cut until the bill is paid from the calendar.
    [Fact]
    public void UnpaidBillPastItsGraceCutsItsUtilityUntilPaid()
    {
        NewGame();
        // Only the month fields move: the demo ends once totalDay reaches 30.
        gc.curMonth = 1;
        gc.curDayInMonth = 9;
        gc.curTime = 46;
        gc.totalTime = 46;
        gc.curMoney = 10000;
        RunToNextDay();
        Assert.Equal(Bill.PAYMENT_STATE.EXPIRED_DAY, gc.billInfos[2].state);
        Assert.Contains("水道代の延滞期限が切れました / 支払うまで水道の利用が出来ません", Screen());
        Assert.Equal(BehaviorManager.BEHAVIOR_CONDITION.NO_WATER, gc.behaviorManager.IsBehaviorAvailable(Toilet));

        Run("call MessageWindow OnOk\nwait 1\ncall LifeUI OnCalender\nwait 1\ncall CalendarUI OnBillIconClicked 2\nwait 1");
        Assert.Contains("水道代 ￥3,000を支払いますか？", Screen());
        Run("call YesNoWindow OnYes\nwait 2");
        Assert.Contains("textAmount: -￥3,000", Screen());
        Run("call MoneyWindow OnOk\nwait 1");
        Assert.Equal(7000, gc.curMoney);
        Assert.Equal(Bill.PAYMENT_STATE.DELAYED, gc.billInfos[2].state);
        Assert.True(gc.IsInfraAvailable(Infra.TYPE.WATER_SUPPLY));
        Assert.Equal(BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE, gc.behaviorManager.IsBehaviorAvailable(Toilet));
        Run("call CalendarUI OnClose\nwait 1");
        Assert.Empty(Engine.Errors);
    }

    // Sets the date (day of the month from 1) and the water bill's paid months, then updates.
    private BillInfo Water(int month, int day, int lastPayedMonth)
    {
        gc.curMonth = month;
        gc.curDayInMonth = day - 1;
        gc.totalDay = month * GameController.DAYS_IN_MONTH + day - 1;
        BillInfo info = gc.billInfos[(int)Bill.TYPE.WATER_SUPPLY];
        info.lastPayedMonth = lastPayedMonth;
        gc.UpdateBills();
        return info;
    }

    // Water: pay day 10, one month of grace. Days left to pay and, while delayed, to expiry.
    [Theory]
    [InlineData(0, 9, 0, Bill.PAYMENT_STATE.PAYED, true, 1, -1)]
    [InlineData(0, 10, 0, Bill.PAYMENT_STATE.PAYDAY, true, 0, -1)]
    [InlineData(0, 10, 1, Bill.PAYMENT_STATE.PAYED, true, 30, -1)]
    [InlineData(0, 11, 0, Bill.PAYMENT_STATE.DELAYED, true, 29, 29)]
    [InlineData(1, 11, 0, Bill.PAYMENT_STATE.EXPIRED_DAY, false, 29, -1)]
    [InlineData(1, 12, 0, Bill.PAYMENT_STATE.EXPIRED, false, 28, -1)]
    [InlineData(2, 11, 0, Bill.PAYMENT_STATE.EXPIRED, false, 29, -1)]
    public void UpdateBillsSetsStateAndUtilityFromTheDate(int month, int day, int paid, Bill.PAYMENT_STATE state, bool water, int toPay, int toExpire)
    {
        Assert.Equal(state, Water(month, day, paid).state);
        Assert.Equal(water, gc.IsInfraAvailable(Infra.TYPE.WATER_SUPPLY));
        Assert.Equal(toPay, gc.GetRamainDaysToPay(Bill.TYPE.WATER_SUPPLY));
        Assert.Equal(toExpire, gc.GetRamainDaysToExpire(Bill.TYPE.WATER_SUPPLY));
    }

    // One payment covers one month: paying all that is due sets it paid, paying back into the
    // grace restores the water.
    [Theory]
    [InlineData(0, 10, Bill.PAYMENT_STATE.PAYED, true)]      // from pay day
    [InlineData(1, 5, Bill.PAYMENT_STATE.PAYED, true)]       // from delayed
    [InlineData(1, 11, Bill.PAYMENT_STATE.DELAYED, true)]    // from expired day
    [InlineData(1, 12, Bill.PAYMENT_STATE.DELAYED, true)]    // from expired
    [InlineData(2, 12, Bill.PAYMENT_STATE.EXPIRED, false)]   // two months past the grace
    public void PayBillPaysOneMonth(int month, int day, Bill.PAYMENT_STATE state, bool water)
    {
        BillInfo info = Water(month, day, 0);
        gc.curMoney = 10000;
        bool? result = null;
        gc.PayBill(Bill.TYPE.WATER_SUPPLY, r => result = r);
        Assert.Equal(state, info.state);
        Assert.Equal(water, gc.IsInfraAvailable(Infra.TYPE.WATER_SUPPLY));
        Assert.Equal(1, info.lastPayedMonth);
        Assert.Equal(7000, gc.curMoney);
        Run("wait 1");
        Assert.Contains("MoneyWindow/textTitle: 水道代", Screen());
        Run("call MoneyWindow OnOk\nwait 1");
        Assert.True(result);
    }

    [Fact]
    public void PayBillRefusesAPaidBillAndAShortWallet()
    {
        bool? result = null;
        gc.PayBill(Bill.TYPE.WATER_SUPPLY, r => result = r);
        Assert.False(result);

        BillInfo info = Water(0, 10, 0);
        gc.curMoney = 2999;
        result = null;
        gc.PayBill(Bill.TYPE.WATER_SUPPLY, r => result = r);
        Run("wait 1");
        Assert.Contains("所持金不足で / 水道代の支払いが出来ませんでした", Screen());
        Run("call MessageWindow OnOk\nwait 1");
        Assert.False(result);
        Assert.Equal(Bill.PAYMENT_STATE.DELAYED, info.state);
        Assert.Equal(0, info.lastPayedMonth);
        Assert.Equal(2999, gc.curMoney);
    }

    [Fact]
    public void CalendarMovesThroughTheFiveMonths()
    {
        NewGame();
        Run("call LifeUI OnCalender\nwait 1");
        for (int i = 0; i < 5; i++)
        {
            Run("call CalendarUI OnNext\nwait 1");
        }
        Assert.Contains("textMonth: V月", Screen());
        Run("call CalendarUI OnPrev\nwait 1");
        Assert.Contains("textMonth: IV月", Screen());
    }

    // The pointer on a bill's icon in the calendar shows its state.
    [Fact]
    public void BillIconShowsTheBillsStateWhileThePointerIsOnIt()
    {
        NewGame();
        Water(0, 11, 0);
        Run("call LifeUI OnCalender\nwait 1\ncall EventTrigger#2 OnPointerEnter Left\nwait 1");
        Assert.Contains("bills[2]/BillDescription/textState: 延滞中", Screen());
        Assert.Contains("bills[2]/BillDescription/textLimit: 延滞期限まで29日", Screen());
        Run("call EventTrigger#2 OnPointerExit Left\nwait 1");
        Assert.DoesNotContain("BillDescription", Screen());
    }
}
