/*
 * Edits one colour swatch with a colour picker. Show remembers the swatch's Image and loads its
 * colour into the picker. OK sends the picked colour to the swatch's parent through SetColor, and
 * Cancel closes without change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelColors : MonoBehaviour
{
    public static PanelColors Get;

    private ColorPicker picker;
    private Image image;

    private void Awake()
    {
        Get = this;

        picker = GetComponent<ColorPicker>();

        gameObject.SetActive(false);
    }

    public void Show(Image image)
    {
        gameObject.SetActive(true);

        this.image = image;

        picker.CurrentColor = image.color;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickOK()
    {
        if (image != null)
        {
            image.transform.parent.SendMessage("SetColor", picker.CurrentColor);
            // Cleared so that a later OK without a new Show sends nothing.
            image = null;
        }

        gameObject.SetActive(false);
    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }
}
