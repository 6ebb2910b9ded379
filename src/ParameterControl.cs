/*
 * Serializable effect of an item, behavior or job on one parameter; Behavior.IsGoodForParameter
 * reads the sign of value.
 */
using UnityEngine;

[System.Serializable]
public class ParameterControl {
    public enum COST_TYPE {
        BY_TIME,			// 時間経過で
        ONCE,				// 1回あたり
        RESET				// 状態リセット
    }
    public COST_TYPE costType;
    public Parameter.TYPE paramType;
    public int value;
    public bool external;
}
