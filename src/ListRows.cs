using TMPro;
using UnityEngine;

/// <summary>
/// Rows of the list windows (jobs, skills, recipes, shop, routines, timeline): instantiated from a
/// prefab under a base transform and named with a D2 index, so scripted steps can find them.
/// </summary>
public static class ListRows
{
    public static GameObject Add(GameObject prefab, Transform listBase, string name)
    {
        GameObject row = Object.Instantiate(prefab);
        row.transform.SetParent(listBase, false);
        row.name = name;
        row.SetActive(true);
        return row;
    }

    /// <summary>
    /// A row that is one text line; the prefab holds a TMP_Text on itself or a child.
    /// </summary>
    public static void AddText(GameObject prefab, Transform listBase, string name, string text)
    {
        Add(prefab, listBase, name).GetComponentInChildren<TMP_Text>(true).text = text;
    }

    public static void Clear(Transform listBase)
    {
        while (listBase.childCount > 0)
        {
            Transform child = listBase.GetChild(0);
            // Detached first: Destroy takes effect only at the end of the frame, so childCount
            // would not fall inside this loop.
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }
}
