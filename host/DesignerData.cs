// Host, a stand-in for the engine's designer assets: the engine keeps them as asset files wired
// into the scenes; here each asset class has one file, Resources/Data/<Class>.json, an array of objects
// with the class's serialized fields. A field that refers to another asset holds its ID (an array
// of IDs for an array field), resolved once every file is loaded. A Sprite field holds a
// Resources path (a blank placeholder is loaded); a GameObject field (a mini-game, the travel
// animation) names a prefab the host lays out in Prefabs, and stays null where no art ships (the
// other animations).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static class DesignerData
{
    // The asset files, loaded in this order (IDs are unique across all of them).
    private static readonly Type[] AssetTypes =
    {
        typeof(Parameter), typeof(Abnormal), typeof(Behavior),
        typeof(Food), typeof(Drink), typeof(Ingredient), typeof(Dish),
        typeof(SexToy), typeof(Cosmetic), typeof(Clothing), typeof(AnimeGoods),
        typeof(Skill), typeof(Ability), typeof(Job), typeof(Shop), typeof(Destination),
        typeof(Achievement), typeof(Milestone), typeof(ScenarioEvent),
        typeof(Bill), typeof(Infra), typeof(CharaParam)
    };

    // A reference field waiting for every asset to be loaded.
    private class Reference
    {
        public ScriptableObject asset;
        public FieldInfo field;
        public JsonElement value;
    }

    // Prefabs the host lays out, by the name the data gives them.
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    private static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
    private static readonly Dictionary<string, ScriptableObject> assetsByID = new Dictionary<string, ScriptableObject>();

    /// <summary>
    /// Loads every file and fills the managers' arrays, as the engine's scene holds them.
    /// </summary>
    public static void LoadInto(GameController gameController)
    {
        assets.Clear();
        assetsByID.Clear();
        List<Reference> references = new List<Reference>();
        foreach (Type type in AssetTypes)
        {
            using (JsonDocument doc = JsonDocument.Parse(ReadText(type.Name)))
            {
                foreach (JsonElement element in doc.RootElement.EnumerateArray())
                {
                    ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type);
                    Fill(asset, element, references);
                    assets.Add(asset);
                    assetsByID.Add((string)type.GetField("ID").GetValue(asset), asset);
                }
            }
        }
        foreach (Reference reference in references)
        {
            reference.field.SetValue(reference.asset, Resolve(reference.value, reference.field.FieldType));
        }

        ParameterManager parameterManager = gameController.parameterManager;
        parameterManager.parameters = All<Parameter>();
        parameterManager.abnormals = All<Abnormal>();
        parameterManager.naturalControls = ReadPlain<ParameterControl>("NaturalControl");

        gameController.itemManager.items = All<Item>();

        // The manager holds the top level; sub-items are reached through their parent.
        List<Behavior> behaviors = new List<Behavior>(All<Behavior>());
        foreach (Behavior behavior in All<Behavior>())
        {
            foreach (Behavior subItem in behavior.subItems)
            {
                behaviors.Remove(subItem);
            }
        }
        gameController.behaviorManager.behaviors = behaviors.ToArray();

        SkillManager skillManager = gameController.skillManager;
        skillManager.skills = All<Skill>();
        skillManager.abilities = All<Ability>();
        // Indexed by Ability.TYPE.
        skillManager.abilityOpened = new bool[Enum.GetValues(typeof(Ability.TYPE)).Length];

        gameController.jobManager.jobs = All<Job>();
        gameController.shopManager.shops = All<Shop>();
        gameController.destinationManager.destinations = All<Destination>();
        gameController.achievementManager.achievements = All<Achievement>();
        gameController.milestoneManager.milestones = All<Milestone>();
        gameController.eventManager.events = All<ScenarioEvent>();
        gameController.charaManager.charaParams = All<CharaParam>();

        // bills, billInfos and infraAvailable are indexed by Bill.TYPE.
        gameController.infras = All<Infra>();
        Bill[] bills = All<Bill>();
        Array.Sort(bills, (a, b) => a.type.CompareTo(b.type));
        gameController.bills = bills;
        gameController.billInfos = new BillInfo[bills.Length];
        for (int i = 0; i < bills.Length; i++)
        {
            gameController.billInfos[i] = new BillInfo();
            gameController.billInfos[i].billType = bills[i].type;
            gameController.billInfos[i].state = Bill.PAYMENT_STATE.PAYED;
        }
    }

    private static string ReadText(string name)
    {
        return Resources.Load<TextAsset>("Data/" + name).text;
    }

    // Every loaded asset of the type (subclasses included), in file order.
    private static T[] All<T>() where T : ScriptableObject
    {
        List<T> list = new List<T>();
        foreach (ScriptableObject asset in assets)
        {
            if (asset is T t)
            {
                list.Add(t);
            }
        }
        return list.ToArray();
    }

    // A file of plain [Serializable] objects (no asset references).
    private static T[] ReadPlain<T>(string name) where T : new()
    {
        List<T> list = new List<T>();
        using (JsonDocument doc = JsonDocument.Parse(ReadText(name)))
        {
            foreach (JsonElement element in doc.RootElement.EnumerateArray())
            {
                T item = new T();
                JsonUtility.FromJsonOverwrite(element.GetRawText(), item);
                list.Add(item);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Plain fields come from JsonUtility; engine-object fields are kept for Resolve. As the
    /// engine's asset loading does, a serialized string, array or [Serializable] class is never
    /// left null.
    /// </summary>
    private static void Fill(ScriptableObject asset, JsonElement element, List<Reference> references)
    {
        JsonUtility.FromJsonOverwrite(element.GetRawText(), asset);
        foreach (FieldInfo field in SerializedFields(asset.GetType()))
        {
            Type type = field.FieldType;
            Type elementType = type.IsArray ? type.GetElementType() : type;
            if (typeof(UnityEngine.Object).IsAssignableFrom(elementType))
            {
                if (element.TryGetProperty(field.Name, out JsonElement value) && value.ValueKind != JsonValueKind.Null)
                {
                    references.Add(new Reference { asset = asset, field = field, value = value.Clone() });
                }
                else if (type.IsArray)
                {
                    field.SetValue(asset, Array.CreateInstance(elementType, 0));
                }
            }
            else if (field.GetValue(asset) == null)
            {
                if (type == typeof(string))
                {
                    field.SetValue(asset, "");
                }
                else if (type.IsArray)
                {
                    field.SetValue(asset, Array.CreateInstance(elementType, 0));
                }
                else if (type.IsClass && type.IsSerializable)
                {
                    field.SetValue(asset, Activator.CreateInstance(type));
                }
            }
        }
    }

    // An ID (or an array of IDs) of a loaded asset, a Resources path for a Sprite, or a prefab name.
    private static object Resolve(JsonElement value, Type type)
    {
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            Array array = Array.CreateInstance(elementType, value.GetArrayLength());
            int i = 0;
            foreach (JsonElement item in value.EnumerateArray())
            {
                array.SetValue(Resolve(item, elementType), i++);
            }
            return array;
        }
        string id = value.GetString();
        if (type == typeof(Sprite))
        {
            return Resources.Load<Sprite>(id);
        }
        if (type == typeof(GameObject))
        {
            return Prefabs[id];
        }
        if (!assetsByID.TryGetValue(id, out ScriptableObject asset) || !type.IsInstanceOfType(asset))
        {
            throw new InvalidOperationException("Designer data: no " + type.Name + " with ID " + id);
        }
        return asset;
    }

    // Public and [SerializeField] instance fields, as the engine serializes them.
    private static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != typeof(ScriptableObject); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                {
                    yield return field;
                }
            }
        }
    }
}
