/*
 * Minimum parameter level; Job reads value as a percentage threshold.
 */
using UnityEngine;

[System.Serializable]
public class ParameterRequirement {
    public Parameter.TYPE paramType;
    public int value;
}
