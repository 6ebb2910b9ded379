// Host, a stand-in for a player's clicks and for watching the screen: the typed commands
//   call <Class>[#n] <Method> [args...]   calls a public method on the n-th active <Class>
//   wait <seconds>                          runs frames for that many seconds
//   screen                                  prints the texts on screen and the On... handlers
//   quit                                    ends the program
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Commands
{
    // Runs one command line and returns what it prints; null for quit.
    public static string Execute(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        switch (words[0])
        {
            case "call":
                return Call(words);
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return Screen();
            case "quit":
                return null;
        }
        return "unknown command: " + words[0] + "\n";
    }

    // Words split at spaces; "double quotes" keep spaces in one word.
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                word = word ?? new StringBuilder();
            }
            else if (c == ' ' && !quoted)
            {
                if (word != null) words.Add(word.ToString());
                word = null;
            }
            else
            {
                (word = word ?? new StringBuilder()).Append(c);
            }
        }
        if (word != null) words.Add(word.ToString());
        return words;
    }

    // Active game components in hierarchy order, toggles (a click on one: Toggle#n Click) and
    // hover areas (EventTrigger#n OnPointerEnter Left, OnPointerExit Left).
    private static List<MonoBehaviour> ActiveComponents()
    {
        List<MonoBehaviour> list = new List<MonoBehaviour>();
        foreach (GameObject go in Engine.AllObjects(true))
        {
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
            {
                if (c.enabled && (c.GetType().Assembly == typeof(GameController).Assembly || c is UnityEngine.UI.Toggle || c is EventTrigger))
                {
                    list.Add(c);
                }
            }
        }
        return list;
    }

    private static string Call(List<string> words)
    {
        string[] target = words[1].Split('#');
        int n = target.Length > 1 ? int.Parse(target[1]) : 0;
        MonoBehaviour component = ActiveComponents().Where(c => IsA(c.GetType(), target[0])).ElementAtOrDefault(n);
        if (component == null)
        {
            return "no active " + words[1] + "\n";
        }
        string[] args = words.Skip(3).ToArray();
        // Plain parameter types are tried before enums and objects, so SelectCategory(int) wins.
        foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == words[2] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            .OrderBy(m => m.GetParameters().Count(p => p.ParameterType.IsEnum || !p.ParameterType.IsPrimitive)))
        {
            object[] values;
            if (TryConvert(method.GetParameters(), args, out values))
            {
                try
                {
                    method.Invoke(component, values);
                }
                catch (TargetInvocationException e)
                {
                    // The engine logs a handler's exception and goes on.
                    Engine.Report(e.InnerException ?? e, component, words[2]);
                }
                return "";
            }
        }
        return "no method " + words[2] + " on " + words[1] + " taking (" + string.Join(", ", args) + ")\n";
    }

    private static bool IsA(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            if (t.Name == name) return true;
        }
        return false;
    }

    private static bool TryConvert(ParameterInfo[] parameters, string[] args, out object[] values)
    {
        values = new object[parameters.Length];
        try
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (i >= args.Length) values[i] = parameters[i].DefaultValue;
                else if (type.IsEnum) values[i] = Enum.Parse(type, args[i]);
                else if (type == typeof(BaseEventData) || type == typeof(PointerEventData))
                {
                    values[i] = new PointerEventData(null) { button = (PointerEventData.InputButton)Enum.Parse(typeof(PointerEventData.InputButton), args[i]) };
                }
                else values[i] = Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    // Each active object's non-empty text with its path, then each active component's public
    // On... handlers as Class#n.Method(parameter types), each toggle with its state and each hover
    // area.
    private static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in Engine.AllObjects(true))
        {
            TMP_Text text = go.GetComponent<TMP_Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                sb.Append(Path(go.transform)).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
            }
        }
        Dictionary<string, int> counts = new Dictionary<string, int>();
        foreach (MonoBehaviour c in ActiveComponents())
        {
            string name = c.GetType().Name;
            int n;
            counts.TryGetValue(name, out n);
            counts[name] = n + 1;
            if (c is UnityEngine.UI.Toggle toggle)
            {
                sb.Append(name).Append('#').Append(n).Append(".Click() ").Append(Path(c.transform)).Append(toggle.isOn ? " on\n" : " off\n");
            }
            if (c is EventTrigger)
            {
                sb.Append(name).Append('#').Append(n).Append(".OnPointerEnter(PointerEventData) / OnPointerExit(PointerEventData) ").Append(Path(c.transform)).Append('\n');
            }
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name.StartsWith("On") && m.Name.Length > 2 && char.IsUpper(m.Name[2]) && m.DeclaringType.Assembly == typeof(GameController).Assembly
                    && m.GetParameters().All(p => Typeable(p.ParameterType)))
                {
                    sb.Append(name).Append('#').Append(n).Append('.').Append(m.Name).Append('(')
                      .Append(string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name))).Append(")\n");
                }
            }
        }
        return sb.ToString();
    }

    // A parameter a typed command can give.
    private static bool Typeable(Type type)
    {
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(BaseEventData).IsAssignableFrom(type);
    }

    private static string Path(Transform t)
    {
        return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
    }
}
