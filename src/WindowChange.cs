/*
 * Relays Unity's rect-dimension changes to one resize delegate. The delegate is reached through
 * the static instance, which Awake sets, so the last component to wake wins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void OnWindowResize();

public class WindowChange : UIBehaviour
{
    public OnWindowResize windowResizeEvent;

    public static WindowChange instance = null;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        if (windowResizeEvent != null)
        {
            windowResizeEvent();
        }
    }
}
