/*
 * Holds one scenario variable whose value field is a string whatever its type; typed accessors
 * convert it: flags compare against the VariableFlag texts, numbers go through int.Parse and
 * ToString, text passes through unchanged.
 */
using UnityEngine;

/// <summary>
/// シナリオ変数（Resources/Scenario/variable.json の1項目）。値は文字列で持つ。
/// </summary>
[System.Serializable]
public class Variable
{
    public enum VALUE_TYPE
    {
        FLAG,       // "ON" / "OFF"
        NUMBER,     // 整数
        TEXT        // 文字列
    }

    public string ID;
    public string name;
    public VALUE_TYPE type;
    public string value;

    public bool GetFlagValue()
    {
        // Any value other than exactly "ON", including null or "OFF", reads false.
        return value == VariableFlag.ON_TEXT;
    }

    public void SetFlagValue(bool flag)
    {
        value = flag ? VariableFlag.ON_TEXT : VariableFlag.OFF_TEXT;
    }

    public int GetNumberValue()
    {
        // Throws when the value is not an integer, for example a flag's "ON".
        return int.Parse(value);
    }

    public void SetNumberValue(int number)
    {
        value = number.ToString();
    }

    public string GetTextValue()
    {
        return value;
    }

    public void SetTextValue(string text)
    {
        value = text;
    }

    public override string ToString()
    {
        return name + "(" + ID + ", " + type + ") = " + value;
    }
}
