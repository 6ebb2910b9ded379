/*
 * A serializable asset that gives a character its ID, kind, display name, and background and frame
 * colors.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharaParam", menuName = "CreateCharaParam")]
[System.Serializable]
public class CharaParam : ScriptableObject
{
    public enum TYPE
    {
        /// <summary>
        /// NONE is set to -1, so CHIRORI is 0 and each later kind counts up by one.
        /// </summary>
        NONE=-1,
        CHIRORI=0,
        TANPOPO,
        TENCHO,
        GIRL_A,
        GIRL_B,
        CUSTOMER_A,
        CUSTOMER_B,
        GOD,
        KUROKIGI,
        OFFICELADY,
        PARTYCUST_A,
        PARTYCUST_B,
        CROWD,
        SHIMOBE,
        ARUJI
    }

    public string ID;
    public TYPE type;
    public string name;
    public Color bgColor;
    public Color frameColor;
}
