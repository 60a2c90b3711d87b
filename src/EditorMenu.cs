/*
 * Requires a Dropdown on its GameObject; its Awake and option handler have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class EditorMenu : MonoBehaviour
{
    private Dropdown menu;

    private void Awake()
    {

    }

    public void OnClickOption()
    {
       
    }
}
