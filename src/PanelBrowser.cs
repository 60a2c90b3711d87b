/*
 * Drives a file browser panel for opening or saving files. Open shows the panel at a path.
 * UpdatePath turns that path into a DirectoryInfo, and PopulateFiles fills the content list with
 * one BrowserElement per visible subdirectory and per file matching fileExtension. Clicks, double
 * clicks and the action button act on the chosen element: a row whose fileSystemInfo is null is a
 * drive and goes to DoOpenDirectory, as does a directory, while a file goes to DoExecuteFile.
 * Going up from a root clears directoryInfo and lists logical drives instead. The panel hides
 * itself after a file action only when the executeFile callback returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class PanelBrowser : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static PanelBrowser Get;

    public enum Mode { Open, Save }

    public Transform box;
    public Text caption;
    public Button buttonLevelUp;
    public InputField inputDirPath;
    public Transform content;
    public InputField inputFileName;
    public PButton buttonAction;
    public GameObject prefabElement;
    public ExecuteFile executeFile;
    /// <summary>
    /// Open copies this into the action button, so set it before calling Open.
    /// </summary>
    public string actionName { get; set; }
    /// <summary>
    /// Used both as the GetFiles pattern suffix and by CheckExtension, so it should include any
    /// leading dot.
    /// </summary>
    public string fileExtension { get; set; }

    string dirpath;
    ToggleGroup toggleGroup;
    /// <summary>
    /// Null while the drive list is shown, which disables level-up and typed-name actions.
    /// </summary>
    DirectoryInfo directoryInfo;
    /// <summary>
    /// Tracks every instantiated row so Clean can destroy them all.
    /// </summary>
    List<BrowserElement> elements;

    void Awake()
    {
        Get = this;
        gameObject.SetActive(false);
        // Rows join this group so only one can be selected at a time.
        toggleGroup = GetComponentInChildren<ToggleGroup>();
        elements = new List<BrowserElement>();
    }

    public void Open(string dirpath, string filename = "")
    {
        // Earlier rows are removed because UpdatePath repopulates, and PopulateFiles calls Clean
        // first.
        gameObject.SetActive(true);
        box.localPosition = Vector2.zero;
        this.dirpath = dirpath;
        buttonAction.GetComponentInChildren<Text>().text = actionName;
        UpdatePath();
        inputFileName.text = filename;
        inputFileName.Select();
    }

    void UpdatePath()
    {
        inputDirPath.text = dirpath;
        // FileInfo is only used to read attributes: if the path names a file, its containing
        // directory is listed, e.g. "C:/a/b.txt" lists "C:/a".
        FileInfo f = new FileInfo(dirpath);
        if ((f.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
        {
            directoryInfo = new DirectoryInfo(dirpath);
        }
        else
        {
            directoryInfo = f.Directory;
        }
        PopulateFiles();
    }

    void PopulateFiles()
    {
        Clean();
        DirectoryInfo[] directories = directoryInfo.GetDirectories();
        for (int i = 0; i < directories.Length; i++)
        {
            // Hidden directories are skipped, but files are not filtered by the hidden attribute.
            if ((directories[i].Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
            {
                BrowserElement e = Instantiate(prefabElement).GetComponent<BrowserElement>();
                e.text.text = directories[i].Name;
                e.fileSystemInfo = directories[i];
                e.UpdateIcon();
                e.panelBrowser = this;
                e.GetComponent<Toggle>().group = toggleGroup;
                e.transform.SetParent(content);
                elements.Add(e);
            }
        }
        // Directories are added before files, so they appear first in the list.
        FileInfo[] files = directoryInfo.GetFiles("*" + fileExtension);
        for (int i = 0; i < files.Length; i++)
        {
            BrowserElement e = Instantiate(prefabElement).GetComponent<BrowserElement>();
            e.text.text = files[i].Name;
            e.fileSystemInfo = files[i];
            e.UpdateIcon();
            e.panelBrowser = this;
            e.GetComponent<Toggle>().group = toggleGroup;
            e.transform.SetParent(content);
            elements.Add(e);
        }
        // Each row is 20 units tall, e.g. 3 folders and 5 files give a height of 160. Resetting
        // the position scrolls back to the top.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20 * elements.Count);
        content.GetComponent<RectTransform>().localPosition = Vector2.zero;
    }

    void PopulateDrives()
    {
        Clean();
        string[] drives = Directory.GetLogicalDrives();
        for (int i = 0; i < drives.Length; i++)
        {
            FileInfo f = new FileInfo(drives[i]);
            // Only drives whose attributes read as a positive value get a row.
            if (f.Attributes > 0)
            {
                BrowserElement e = Instantiate(prefabElement).GetComponent<BrowserElement>();
                e.text.text = drives[i];
                // A null fileSystemInfo is how the click handlers recognise a drive row.
                e.fileSystemInfo = null;
                e.UpdateIcon();
                e.panelBrowser = this;
                e.GetComponent<Toggle>().group = toggleGroup;
                e.transform.SetParent(content);
                elements.Add(e);
            }
        }
    }

    public void Close()
    {
        Clean();
        gameObject.SetActive(false);
    }

    public void OnClickLevelUp()
    {
        if (directoryInfo != null)
        {
            // At a root, Parent is null, so the browser switches to the drive list instead.
            if (directoryInfo.Parent != null)
            {
                directoryInfo = directoryInfo.Parent;
                dirpath = directoryInfo.FullName;
                UpdatePath();
            }
            else
            {
                dirpath = string.Empty;
                directoryInfo = null;
                inputDirPath.text = dirpath;
                PopulateDrives();
            }
        }
    }

    /// <summary>
    /// Selecting a drive or directory relabels the button "OPEN" so the action navigates. Selecting
    /// a file copies its name into the input and restores actionName.
    /// </summary>
    public void OnClickElement(BrowserElement element)
    {
        FileSystemInfo f = element.fileSystemInfo;
        if (f == null)//驱动器
        {
            buttonAction.GetComponentInChildren<Text>().text = "OPEN";
        }
        else if ((f.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
        {
            buttonAction.GetComponentInChildren<Text>().text = "OPEN";
        }
        else
        {
            inputFileName.text = f.Name;
            buttonAction.GetComponentInChildren<Text>().text = actionName;
        }
    }

    /// <summary>
    /// Acts immediately, like clicking the action button after selecting the row.
    /// </summary>
    public void OnDoubleClickElement(BrowserElement element)
    {
        FileSystemInfo f = element.fileSystemInfo;
        if (f == null)//驱动器
        {
            DoOpenDirectory(element.text.text);
        }
        else if ((f.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
        {
            DoOpenDirectory(f.FullName);
        }
        else
        {
            DoExecuteFile(dirpath, f.Name);
        }
    }

    public void OnClickAction()
    {
        // A selected row takes priority. The typed name is used only when no row is selected and a
        // real directory is listed.
        Toggle activeToggle = toggleGroup.ActiveToggles().FirstOrDefault();
        if (activeToggle != null)
        {
            BrowserElement element = activeToggle.GetComponent<BrowserElement>();
            FileSystemInfo f = element.fileSystemInfo;
            if (f == null)//驱动器
            {
                DoOpenDirectory(element.text.text);
            }
            else if ((f.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                DoOpenDirectory(f.FullName);
            }
            else if (directoryInfo != null)
            {
                DoExecuteFile(dirpath, f.Name);
            }
        }
        else if (directoryInfo != null && inputFileName.text != string.Empty)
        {
            string filename = inputFileName.text;
            // Appends the extension before executing, and writes the result back so the field
            // shows the final name.
            CheckExtension(ref filename);
            inputFileName.text = filename;
            DoExecuteFile(directoryInfo.FullName, filename);
        }
    }

    public void OnClickClose()
    {
        Clean();
        gameObject.SetActive(false);
    }

    public void OnFocusInput()
    {
        Toggle activeToggle = toggleGroup.ActiveToggles().FirstOrDefault();
        if (activeToggle != null)
        {
            // Deselecting here makes the next action use the typed file name.
            activeToggle.isOn = false;
        }
        buttonAction.GetComponentInChildren<Text>().text = actionName;
    }


    public void DoOpenDirectory(string dirpath)
    {
        this.dirpath = dirpath;
        UpdatePath();
        buttonAction.GetComponentInChildren<Text>().text = actionName;
    }

    /// <summary>
    /// With ".txt", "level" becomes "level.txt", and "level.txt" is left unchanged.
    /// </summary>
    void CheckExtension(ref string filename)
    {
        if (!filename.EndsWith(fileExtension))
        {
            filename += fileExtension;
        }
    }

    /// <summary>
    /// The callback decides success. On false the panel stays open with its rows, and a null
    /// callback does nothing.
    /// </summary>
    public void DoExecuteFile(string dirpath, string filename)
    {
        if (executeFile != null)
        {
            if (executeFile.Invoke(dirpath, filename))
            {
                Clean();
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys the row GameObjects and empties the list. It runs before every repopulation and on
    /// every close.
    /// </summary>
    public void Clean()
    {
        foreach (var item in elements)
        {
            Destroy(item.gameObject);
        }
        elements.Clear();
    }
}
