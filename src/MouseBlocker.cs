using UnityEngine;
using UnityEngine.UI;

public class MouseBlocker : MonoBehaviour
{
    public Image image;

    // Update is called once per frame
    public void Update()
    {
        if (image != null)
        {
            image.raycastTarget = !GameCell.interactive;
        }
    }
}
