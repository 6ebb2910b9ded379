/*
 * Turns a serialized group of GameObjects on with Show or off with Hide; an empty group returns
 * early from both.
 */
using UnityEngine;

[System.Serializable]
public class ClothSet
{
    [SerializeField]
    private GameObject[] parts;

    public void Show()
    {
        if (parts.Length == 0)
        {
            return;
        }

        foreach (GameObject obj in parts)
        {
            obj.SetActive(true);
        }
    }

    public void Hide()
    {
        if (parts.Length == 0)
        {
            return;
        }

        foreach (GameObject obj in parts)
        {
            obj.SetActive(false);
        }
    }
}
