/*
 * Loads scenarios and variable lists from JSON text assets in Resources. ReadScenario parses the
 * file into flat records with JsonUtility. CreateComponent then turns each record into the
 * subclass its type names, copying only that subclass's fields plus ID and linkTo. ReadVariable
 * overwrites the given VariableManager's fields in place, creating one on a new GameObject when
 * the reference is null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオと変数リストの読み込み（Resources/&lt;path&gt;.json）
/// </summary>
public static class JsonReader
{
    /// <summary>
    /// ファイルがなければnull。JsonUtilityは派生クラスを作れないので、平たいレコードとして読んでから
    /// type に応じたコンポーネントを作る。
    /// </summary>
    public static Scenario ReadScenario(string path)
    {
        // Resources.Load takes the path under a Resources folder without the .json extension, and
        // yields null when no such asset exists.
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null) return null;

        ScenarioRecord record = JsonUtility.FromJson<ScenarioRecord>(asset.text);
        Scenario scenario = new Scenario();
        // Components are added in the order of the JSON array, so the scenario's list order
        // matches the file.
        foreach (ComponentRecord r in record.components)
        {
            scenario.components.Add(CreateComponent(r));
        }
        return scenario;
    }

    /// <summary>
    /// 渡された VariableManager にそのまま読み込む（ScenarioManager も同じものを持っている）
    /// </summary>
    public static void ReadVariable(string path, ref VariableManager variableManager)
    {
        // The manager is created before the asset check, so through ref the caller gets an empty
        // manager even when the file is missing.
        if (variableManager == null)
        {
            variableManager = new GameObject("VariableManager").AddComponent<VariableManager>();
        }

        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null) return;

        // Fields absent from the JSON keep their current values rather than being reset.
        JsonUtility.FromJsonOverwrite(asset.text, variableManager);
    }

    private static ScenarioComponent CreateComponent(ComponentRecord r)
    {
        ScenarioComponent component;
        switch (r.type)
        {
            case ScenarioComponent.COMPONENT_TYPE.DESCRIPTION:
                component = new Description { text = r.text };
                break;
            case ScenarioComponent.COMPONENT_TYPE.DIALOG:
                component = new Dialog { chara = r.chara, text = r.text };
                break;
            case ScenarioComponent.COMPONENT_TYPE.SELECTION:
                component = new Selections { options = r.options };
                break;
            case ScenarioComponent.COMPONENT_TYPE.PROCEDUE:
                component = new Procedue { functionID = r.functionID, arguments = r.arguments };
                break;
            case ScenarioComponent.COMPONENT_TYPE.JUMP:
                component = new Jump { destination = r.destination };
                break;
            case ScenarioComponent.COMPONENT_TYPE.BRANCH:
                component = new Branch { source = r.source, variableID = r.variableID, arguments = r.arguments, options = r.options };
                break;
            case ScenarioComponent.COMPONENT_TYPE.EVENT:
                component = new Event { variableID = r.variableID, value = r.value };
                break;
            // Any other type becomes a base component carrying only its type, so the entry still
            // holds its place with its ID and link.
            default:
                component = new ScenarioComponent { type = r.type };
                break;
        }
        // Shared fields are set after the switch so every subclass receives them.
        component.ID = r.ID;
        component.linkTo = r.linkTo;
        return component;
    }

    [System.Serializable]
    private class ScenarioRecord
    {
        public List<ComponentRecord> components = new List<ComponentRecord>();
    }

    // 全コンポーネントの項目を合わせた平たいレコード
    [System.Serializable]
    private class ComponentRecord
    {
        public string ID;
        public ScenarioComponent.COMPONENT_TYPE type;
        public string linkTo;
        public string text;                 // Description, Dialog
        public CharaParam.TYPE chara;       // Dialog
        public string functionID;           // Procedue
        public List<string> arguments = new List<string>();         // Procedue, Branch
        public string destination;          // Jump
        public int source;                  // Branch
        public string variableID;           // Branch, Event
        public string value;                // Event
        public List<BranchOption> options = new List<BranchOption>(); // Selections, Branch
    }
}
