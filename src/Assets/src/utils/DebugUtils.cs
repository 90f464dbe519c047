/*
 * Thin static wrappers that forward messages to Unity's Debug log.
 */
using UnityEngine;

public static class DebugUtils
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
