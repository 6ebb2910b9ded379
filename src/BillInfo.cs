/*
 * Serializable payment record for one bill; CopyFrom overwrites all four fields from src one by
 * one.
 */
using UnityEngine;

[System.Serializable]
public class BillInfo  {
    public Bill.TYPE billType;
    public Bill.PAYMENT_STATE state;
    public int lastPayedMonth;
    public int dayPayed;

    public void CopyFrom( BillInfo src ) {
        billType = src.billType;
        state = src.state;
        lastPayedMonth = src.lastPayedMonth;
        dayPayed = src.dayPayed;
    }
}
