/*
 * The two strings that Variable stores and compares for flag values.
 */
using UnityEngine;

/// <summary>
/// フラグ変数の値の文字列
/// </summary>
public class VariableFlag
{
    public const string ON_TEXT = "ON";
    public const string OFF_TEXT = "OFF";
}
