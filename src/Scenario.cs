/*
 * Holds a scenario's components as a flat list joined by linkTo IDs; lookups scan the list in
 * order, and the entry point is found by checking incoming links.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1本のシナリオ（Resources/Scenario/&lt;name&gt;.json）。JsonReader.ReadScenario が作る。
/// </summary>
public class Scenario
{
    public List<ScenarioComponent> components = new List<ScenarioComponent>();

    /// <summary>
    /// 開始位置：どこからもリンクされていない最初のコンポーネント、なければ先頭
    /// </summary>
    public ScenarioComponent FindEntryPoint()
    {
        foreach (ScenarioComponent component in components)
        {
            // IsLinked scans every component for each candidate, so the search grows with the
            // square of the list length.
            if (!IsLinked(component.ID)) return component;
        }
        // Reached when every component is some link's target, for example when the links form a
        // loop.
        if (components.Count > 0) return components[0];
        return null;
    }

    public ScenarioComponent GetComponentByID(string ID)
    {
        foreach (ScenarioComponent component in components)
        {
            // With duplicate IDs the first in list order wins.
            if (component.ID == ID) return component;
        }
        return null;
    }

    /// <summary>
    /// srcComponent.linkTo が指すコンポーネント、リンクがなければnull（=終わり）
    /// </summary>
    public ScenarioComponent GetComponentLinkFrom(ScenarioComponent srcComponent)
    {
        if (srcComponent == null || string.IsNullOrEmpty(srcComponent.linkTo)) return null;
        return GetComponentByID(srcComponent.linkTo);
    }

    // コンポーネントか、選択肢・分岐の項目からリンクされているか
    private bool IsLinked(string ID)
    {
        foreach (ScenarioComponent component in components)
        {
            if (component.linkTo == ID) return true;

            List<BranchOption> options = null;
            // Only Selections and Branch options are checked; other component types count through
            // linkTo alone.
            if (component is Selections) options = ((Selections)component).options;
            else if (component is Branch) options = ((Branch)component).options;
            if (options == null) continue;

            foreach (BranchOption option in options)
            {
                if (option.linkTo == ID) return true;
            }
        }
        return false;
    }
}
