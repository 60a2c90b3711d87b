using System;
using System.Reflection;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DebugHelper
{
    public static void ClearLog()
    {
#if UNITY_EDITOR
        var logEntries = Type.GetType("UnityEditor.LogEntries, UnityEditor.dll");
        logEntries.GetMethod("Clear", BindingFlags.Static | BindingFlags.Public).Invoke(null, null);
#endif
    }
}
