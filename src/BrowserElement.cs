/*
 * A row in a file browser list that shows a FileSystemInfo with either a folder or a document icon
 * and forwards clicks to its PanelBrowser. OnClick tells a single click from a double click by the
 * time since the previous click.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BrowserElement : MonoBehaviour
{
    public Text text;
    public GameObject iconDirectory;
    public GameObject iconDocument;

    public FileSystemInfo fileSystemInfo;
    public PanelBrowser panelBrowser;

    private float lastClickTime = 0;

    public void UpdateIcon()
    {
        // A null entry gets the directory icon.
        if (fileSystemInfo == null)
        {
            iconDirectory.gameObject.SetActive(true);
            iconDocument.gameObject.SetActive(false);
        }
        else
        {
            if((fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                iconDirectory.gameObject.SetActive(true);
                iconDocument.gameObject.SetActive(false);
            }
            else
            {
                iconDirectory.gameObject.SetActive(false);
                iconDocument.gameObject.SetActive(true);
            }
        }
    }

    public void OnClick()
    {
        // Clicks more than 0.25 s apart count as single clicks. A second click within 0.25 s is a
        // double click, and because that click also resets the timer, a quick third click is
        // another double click.
        if(Time.time - lastClickTime > 0.25f)
        {
            if (panelBrowser != null) panelBrowser.OnClickElement(this);
        }
        else
        {
            if (panelBrowser != null) panelBrowser.OnDoubleClickElement(this);
        }

        lastClickTime = Time.time;
    }
}
