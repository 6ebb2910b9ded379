/*
 * Declares the callback delegate types used across the scripts and holds stateless helpers: random
 * IDs drawn from digits and lowercase letters, shuffles of integer arrays, a coroutine that calls
 * back after a delay, and easing curves that clamp t to 0..1.
 */
using System.Collections;
using UnityEngine;

public delegate void GeneralCallback();
public delegate void ResultCallback(bool result);
public delegate void ListCallback(int result);
public delegate void ScheduleCallback(ScheduleItem item, ScheduleItem[] removed);
public delegate void LifeSceneCallback(LifeScene lifeScene);

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class Utility
{
    private static readonly string ID_CHARS = "0123456789abcdefghijklmnopqrstuvwxyz";
    // Called from ScriptableObject constructors, so it uses System.Random, not the engine's.
    private static System.Random idRandom = new System.Random();

    public static string GetRandomIDNative(int len)
    {
        char[] chars = new char[len];
        // System.Random is not thread-safe, so the one shared instance is locked while drawing;
        // len 0 yields an empty string.
        lock (idRandom)
        {
            for (int i = 0; i < len; ++i)
            {
                chars[i] = ID_CHARS[idRandom.Next(ID_CHARS.Length)];
            }
        }
        return new string(chars);
    }

    // min..max inclusive, shuffled
    public static int[] RandomNumbersInRange(int min, int max)
    {
        // Example: min 3, max 5 gives length 3 holding 3, 4, 5 before the shuffle; max = min - 1
        // gives an empty array.
        int[] numbers = new int[max - min + 1];
        for (int i = 0; i < numbers.Length; ++i)
        {
            numbers[i] = min + i;
        }
        return RandomizeNumbers(numbers);
    }

    // a shuffled copy
    public static int[] RandomizeNumbers(int[] numbers)
    {
        int[] result = (int[])numbers.Clone();
        // Fisher–Yates on the clone: slot i swaps with a random slot 0..i (the int Random.Range
        // excludes its upper bound, hence i + 1), so each ordering is equally likely and the input
        // stays untouched.
        for (int i = result.Length - 1; i > 0; --i)
        {
            int j = Random.Range(0, i + 1);
            int tmp = result[i];
            result[i] = result[j];
            result[j] = tmp;
        }
        return result;
    }

    public static IEnumerator DelayCoroutine(float sec, GeneralCallback callback)
    {
        yield return new WaitForSeconds(sec);
        callback();
    }

    public static float EaseOut(float t)
    {
        t = Mathf.Clamp01(t);
        // Cubic ease-out: t = 0.5 gives 1 - 0.125 = 0.875.
        return 1.0f - (1.0f - t) * (1.0f - t) * (1.0f - t);
    }

    public static float EaseOut2(float t)
    {
        t = Mathf.Clamp01(t);
        return 1.0f - (1.0f - t) * (1.0f - t);
    }

    public static float EaseIn2(float t)
    {
        t = Mathf.Clamp01(t);
        return t * t;
    }
}
