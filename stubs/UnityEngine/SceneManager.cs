// Stand-in for the game engine: scenes are built by builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // The host's builder for a scene name: creates the scene's root objects.
        public static void RegisterBuilder(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        // At the end of the current frame: destroys every root object not kept by
        // DontDestroyOnLoad, then runs the scene's builder.
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder registered");
                return;
            }
            EngineCore.pendingScene = sceneName;
        }

        internal static void Load(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out Action builder))
            {
                return;
            }
            EngineCore.UnloadScene();
            try
            {
                builder();
            }
            catch (Exception e)
            {
                EngineCore.ReportException(e, null, "scene builder '" + sceneName + "'");
            }
        }

        internal static void Reset()
        {
            builders.Clear();
        }
    }
}
