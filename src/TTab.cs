/*
 * A base tab panel. Init is a hook for setup, and Open focuses the first control of the tab's
 * NavigationGroup when one is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class TTab : MonoBehaviour
{
    private NavigationGroup navGroup;

    public void Awake()
    {
        navGroup = GetComponent<NavigationGroup>();
    }

    public virtual void Init()
    {
        
    }

    public virtual void Open()
    {
        if (navGroup != null) navGroup.SelectFirst();
    }
}
