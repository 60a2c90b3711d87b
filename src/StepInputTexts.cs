/*
 * Shows the hint text that matches the player's current input device (mouse, joypad or keyboard).
 * While enabled, it stays in sync by listening to UIController's input-type change event.
 */
using UnityEngine;

// -----------------------------------------------------------------------------
//
// StepInputTexts - 07/03/2017
//
// -----------------------------------------------------------------------------

public class StepInputTexts : MonoBehaviour
{

    public GameObject  textMouse;
    public GameObject  textJoypad;
    public GameObject  textKeyboard;

    // -------------------------------------------------------------------------
    // Unity
    // -------------------------------------------------------------------------

    private void OnEnable()
    {
        // Exactly one of the three objects is active for those three input types; any other value
        // hides all three.
        textMouse.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Mouse);
        textJoypad.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Joypad);
        textKeyboard.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Keyboard);

        // The handler is added in OnEnable and removed in OnDisable, so a hidden step part stops
        // reacting and no handler stays registered after the object goes inactive.
        Singleton<UIController>.Get.onChangeInputType += OnChangeInputType;
    }

    // -------------------------------------------------------------------------

    private void OnDisable()
    {
        Singleton<UIController>.Get.onChangeInputType -= OnChangeInputType;
    }

    // -------------------------------------------------------------------------

    private void OnChangeInputType(UIController.InputType type)
    {
        // The event's argument is ignored and inputType is read again from UIController.
        textMouse.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Mouse);
        textJoypad.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Joypad);
        textKeyboard.SetActive(Singleton<UIController>.Get.inputType == UIController.InputType.Keyboard);
    }
}
