/*
 * A serializable pair of a y position and a scale.
 */
using UnityEngine;

[System.Serializable]
public class PosScale
{
    public float posY;
    public float scale;
}
