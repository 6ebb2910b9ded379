/*
 * A scenario component holding a function ID and its string arguments; the constructor tags it
 * PROCEDUE.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定型文（4桁のIDで ScenarioManager の Func_* を呼ぶ）
/// </summary>
[System.Serializable]
public class Procedue : ScenarioComponent
{
    public string functionID;
    public List<string> arguments = new List<string>();

    public Procedue()
    {
        type = COMPONENT_TYPE.PROCEDUE;
    }

    public string[] GetArgumentArray()
    {
        // A null list gives null, not an empty array.
        if (arguments == null) return null;
        return arguments.ToArray();
    }
}
