using UnityEngine;

/// <summary>
/// The component's log, handed on to Unity's Debug.
/// </summary>
public static class BribeviaDebug
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
