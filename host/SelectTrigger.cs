// The scene's EventTrigger on select: calls a handler of the target when the object is selected.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectTrigger : MonoBehaviour, ISelectHandler
{
    public MonoBehaviour target;
    public string method;

    public void OnSelect(BaseEventData data)
    {
        MethodInfo m = target.GetType().GetMethod(method);
        m.Invoke(target, m.GetParameters().Length == 0 ? new object[0] : new object[] { data });
    }
}
