// Stand-in for the game engine: the frame loop and scene access for the host and tests
// (not an engine API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FrameRate = 30;

        // Runs ceil(seconds * 30) frames.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * FrameRate - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Runs frames until the condition holds (checked before each frame) or maxSeconds pass;
        // returns whether it holds.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds * FrameRate);
            for (int i = 0; i < frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        // One frame: Start, Update, coroutines, animation events, audio, then deferred
        // destroys and a pending scene load.
        public static void Step()
        {
            EngineCore.Step();
        }

        // Destroys everything (no game code runs) and clears the engine's static state, so a test
        // can build a fresh game in the same process. Resources.RootPath is kept.
        public static void Reset()
        {
            EngineCore.Reset();
        }

        // Live scene root objects, in order.
        // Every live scene object, depth first in hierarchy order (activeOnly: skip inactive subtrees).
        public static IReadOnlyList<GameObject> AllObjects(bool activeOnly)
        {
            return EngineCore.AllObjects(activeOnly);
        }

        // A new object outside the scene (as a prefab asset is): never active in the hierarchy, so
        // its components get no Awake or Update; Instantiate gives a live copy.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        // Logs an exception that game code threw in a handler the host called, and goes on, as
        // the engine does.
        public static void Report(Exception e, object target, string what)
        {
            EngineCore.ReportException(e, target, what);
        }

        // Exceptions thrown by game code that the engine caught and logged (message and stack).
        public static IReadOnlyList<string> Errors
        {
            get { return EngineCore.errors; }
        }
    }
}
