/*
 * Appends lines to a UI Text or empties it; Start stores the instance in static Get for global
 * access.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugLog : MonoBehaviour
{
    public Text label;

    public static DebugLog Get;

    public void Start()
    {
        Get = this;
    }

    public void Log(string text)
    {
        label.text += text + "\n";
    }

    public void Clear()
    {
        label.text = string.Empty;
    }
}
