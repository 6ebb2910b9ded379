/*
 * Applies a pose by activating every partsOn object, then deactivating every partsOff object, so
 * an object listed in both ends up hidden.
 */
using UnityEngine;

[System.Serializable]
public class PoseSet
{
    [SerializeField]
    private GameObject[] partsOn;
    [SerializeField]
    private GameObject[] partsOff;

    public void Show()
    {
        if (partsOn.Length > 0)
        {
            foreach (GameObject parts in partsOn)
            {
                parts.SetActive(true);
            }
        }

        if (partsOff.Length > 0)
        {
            foreach (GameObject parts in partsOff)
            {
                parts.SetActive(false);
            }
        }
    }
}
