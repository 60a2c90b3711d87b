/*
 * Runs a two-layer pixel editor. The picture layer stores colors and the puzzle layer stores
 * values, both in Main.Get.currentWork, and each layer is shown in its own EditorGrid with a
 * shared preview. Tool toggles set the active grid's mode. OnClickCell applies that mode to the
 * clicked cell, and Update ends a stroke on mouse release by pushing one snapshot into the
 * ActionManager for undo and redo. Menu file actions give PanelBrowser a callback, which it later
 * calls with the chosen folder and file name. Open must run after currentWork is set, with Clean
 * before it whenever the work is replaced.
 */
using DG.Tweening;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelEdit : MonoBehaviour
{
  /// <summary>
  /// Set in Awake so other panels can reach this one; if a second instance wakes, it replaces the
  /// first.
  /// </summary>
  public static PanelEdit Get;

  public PanelTest panelTest;
  public PanelPalette panelPalette;
  public Preview preview;
  public UIGroup uiPicture;
  public UIGroup uiPuzzle;
  public InputField inputPuzzleName;
  public InputField inputPuzzleTheme;
  public Image colorTheme;
  public Text textNbColumns;
  public Text textNbRows;
  public Slider sliderColumns;
  public Slider sliderRows;
  public Text labelGrid;
  public Text labelPreview;
  public Dropdown menu;
  public Toggle toggleLayerPicture;
  public Toggle toggleLayerPuzzle;

  /// <summary>
  /// Holds one layer's grid, tool panel, last chosen tool toggle and two colors; uiPicture and
  /// uiPuzzle each hold one, so each layer remembers its own tool and colors.
  /// </summary>
  [System.Serializable]
  public class UIGroup
  {
    public EditorGrid grid;
    public Transform panel;
    public Toggle lastToggle;
    public SelectedColor primaryColor;
    public SelectedColor secondaryColor;
  }

  /// <summary>
  /// Points at uiPicture or uiPuzzle and is set only by the two layer switch handlers; most edit
  /// handlers read it, so a layer toggle must have turned on first.
  /// </summary>
  public UIGroup activeUI { get; private set; }
  public string dirpath { get; private set; }
  public string workFilename { get; private set; }

  /// <summary>
  /// Kept false while Open assigns slider limits and values, so the resize handlers ignore the
  /// change events those assignments raise.
  /// </summary>
  private bool slidersEnabled;
  public int minColumns = 5;
  public int maxColumns = 30;
  public int minRows = 5;
  public int maxRows = 30;
  /// <summary>
  /// Alpha the inactive grid fades to when the layers are switched, over gridFadeDuration seconds.
  /// </summary>
  public float gridFadeValue = 0.25f;
  public float gridFadeDuration = 1f;

  /// <summary>
  /// Move-drag state: set by the first cell click in Move mode and cleared in Update when the left
  /// button is released.
  /// </summary>
  private bool mouseMovePicture;
  private Vector2 startMousePosition;
  private SVector2 startPictureOffset;
  private string puzzleFilename;

  /// <summary>
  /// Set by every edit and cleared by a completed save, load or import; New, Load, Import PNG and
  /// Quit ask for confirmation only while it is true.
  /// </summary>
  private bool newChangesSinceLastSave;
  private bool fileSaved;

  /// <summary>
  /// Main theme color captured at Start; it is used as the theme whenever a work has no background
  /// color, and after New.
  /// </summary>
  private Color previousColor;

  /// <summary>
  /// True from a Draw, Erase or Fill click until the button is released, so Update pushes one undo
  /// snapshot per stroke rather than one per cell.
  /// </summary>
  private bool actionStarted;
  private ActionManager actionManager;

  /// <summary>
  /// Dropdown labels; OnClickMenuOption dispatches on these exact strings, so renaming an entry
  /// needs the matching switch case changed too.
  /// </summary>
  private string[] menuOptions = new string[] {
      "NEW",
      "LOAD",
      "SAVE",
      "IMPORT PNG",
      "EXPORT PNG",
      "CHECK",
      "PLAY",
      "PUBLISH",
      "OPTIONS",
      "QUIT"
  };

  private void Awake()
  {
    Get = this;
  }

  public void Start()
  {
    previousColor = ColorManager.Get.mainColor;
    InitPath();
  }

  public void Open()
  {
    fileSaved = false;
    newChangesSinceLastSave = false;
    // A fresh history starts with the current values and colors as its base state, so undo cannot
    // step back past the work as it was opened.
    actionManager = new ActionManager();
    actionManager.Add(Main.Get.currentWork.values, Main.Get.currentWork.colors);
    uiPicture.grid.Init(maxColumns, maxRows, Main.Get.currentWork, OnClickCell);
    uiPicture.grid.SetCursor(CursorType.Pencil);
    uiPuzzle.grid.Init(maxColumns, maxRows, Main.Get.currentWork, OnClickCell, uiPuzzle.primaryColor.image.color);
    uiPuzzle.grid.SetCursor(CursorType.Pencil);
    preview.Init(minColumns, minRows);

    inputPuzzleName.text = Main.Get.currentWork.title;
    // A loaded work may carry a null tag; the input field gets an empty string instead.
    inputPuzzleTheme.text = Main.Get.currentWork.tag == null ? string.Empty : Main.Get.currentWork.tag;
    colorTheme.color = Main.Get.currentWork.backgroundColor != null ? Main.Get.currentWork.backgroundColor.Get() : previousColor;
    // Turning the toggle off and then on makes it report a change to on even when it was already
    // on, so its listeners run again on every Open.
    toggleLayerPicture.isOn = false;
    toggleLayerPicture.isOn = true;
    slidersEnabled = false;
    // The limits are set before the value, because Slider clamps value into the current range; a
    // gridWidth of 40 would show as 30.
    sliderColumns.maxValue = maxColumns;
    sliderColumns.minValue = minColumns;
    sliderColumns.value = Main.Get.currentWork.gridWidth;
    textNbColumns.text = sliderColumns.value + " cols";
    sliderRows.maxValue = maxRows;
    sliderRows.minValue = minRows;
    sliderRows.value = Main.Get.currentWork.gridHeight;
    textNbRows.text = sliderRows.value + " rows";
    slidersEnabled = true;
    InitMenu();
    // Turning on the layer's remembered tool toggle brings back its tool when the editor reopens.
    uiPicture.lastToggle.isOn = true;
  }

  public void Close()
  {
    Clean();
  }

  /// <summary>
  /// Destroys both grids and the preview and resets the history; Open must follow before either
  /// grid is used again.
  /// </summary>
  public void Clean()
  {
    actionManager = new ActionManager();
    actionManager.Add(Main.Get.currentWork.values, Main.Get.currentWork.colors);
    uiPicture.grid.Destroy();
    uiPuzzle.grid.Destroy();
    preview.Destroy();
  }

  public void OnEditTitle()
  {
    Main.Get.currentWork.title = inputPuzzleName.text;
  }

  public void OnEditTag()
  {
    Main.Get.currentWork.tag = inputPuzzleTheme.text;
  }

  /// <summary>
  /// Clearing the UI selection takes keyboard focus off the slider. Both grids get the same size so
  /// the layers stay aligned, and the cast truncates the value (12.7 becomes 12).
  /// </summary>
  public void OnNbColumnsChanged()
  {
    if (!slidersEnabled) { return; }
    EventSystem.current.SetSelectedGameObject(null);
    textNbColumns.text = sliderColumns.value + " cols";
    uiPicture.grid.SetNbColumns((int)sliderColumns.value);
    uiPuzzle.grid.SetNbColumns((int)sliderColumns.value);
    preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
  }

  public void OnNbRowsChanged()
  {
    if (!slidersEnabled) { return; }
    EventSystem.current.SetSelectedGameObject(null);
    textNbRows.text = sliderRows.value + " rows";
    uiPicture.grid.SetNbRows((int)sliderRows.value);
    uiPuzzle.grid.SetNbRows((int)sliderRows.value);
    preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
  }

  /// <summary>
  /// Left button (0) uses the primary color and any other button uses the secondary one. The
  /// picture layer writes colors with SetGridColor and the puzzle layer writes values with
  /// SetGridValue. Draw and Erase only raise actionStarted here, and Update pushes the snapshot
  /// when the button is released.
  /// </summary>
  public void OnClickCell(EditorCell cell, int mouseButton)
  {
    newChangesSinceLastSave = true;

    if (activeUI.grid.mode == Mode.Draw)
    {
      if (mouseButton == 0)
      {
        actionStarted = true;
        if (activeUI == uiPicture) { Main.Get.currentWork.SetGridColor(cell.x, cell.y, activeUI.primaryColor.image.color); }
        else { Main.Get.currentWork.SetGridValue(cell.x, cell.y, activeUI.primaryColor.image.color); }
        cell.Paint(activeUI.primaryColor.image.color);
        preview.SetPixel(cell.x, cell.y, cell.paintColor);
      }
      else
      {
        actionStarted = true;
        if (activeUI == uiPicture) { Main.Get.currentWork.SetGridColor(cell.x, cell.y, activeUI.secondaryColor.image.color); }
        else { Main.Get.currentWork.SetGridValue(cell.x, cell.y, activeUI.secondaryColor.image.color); }
        cell.Paint(activeUI.secondaryColor.image.color);
        preview.SetPixel(cell.x, cell.y, cell.paintColor);
      }
    }
    else
    if (activeUI.grid.mode == Mode.Erase)
    {
      // Erase reacts only to the left button, which is also the only release Update checks in
      // Erase mode.
      if (mouseButton == 0)
      {
        actionStarted = true;
        if (activeUI == uiPicture) { Main.Get.currentWork.SetGridColor(cell.x, cell.y, Color.clear); }
        else { Main.Get.currentWork.SetGridValue(cell.x, cell.y, Color.clear); }
        cell.Paint(Color.clear);
        preview.SetPixel(cell.x, cell.y, cell.paintColor);
      }
    }
    else
    if (activeUI.grid.mode == Mode.Fill)
    {
      if (mouseButton == 0)
      {
        // Fill starts from the clicked cell's current color and finishes within this call, so its
        // snapshot is pushed right away and holds only the edited layer's array.
        actionStarted = true;
        Fill(cell, cell.paintColor, activeUI.primaryColor.image.color);
        if (activeUI == uiPicture) { actionManager.Add(Main.Get.currentWork.colors); } else { actionManager.Add(Main.Get.currentWork.values); }
      }
      else
      {
        actionStarted = true;
        Fill(cell, cell.paintColor, activeUI.secondaryColor.image.color);
        if (activeUI == uiPicture) { actionManager.Add(Main.Get.currentWork.colors); } else { actionManager.Add(Main.Get.currentWork.values); }
      }
    }
    else
    if (activeUI.grid.mode == Mode.PickColor)
    {
      // Picking copies the cell's painted color into primary or secondary, then turns the layer's
      // last tool toggle on again and resets the mouse cursor.
      if (mouseButton == 0)
      {
        activeUI.primaryColor.SetColor(cell.paintColor);
      }
      else
      {
        activeUI.secondaryColor.SetColor(cell.paintColor);
      }
      activeUI.lastToggle.isOn = true;
      MouseManager.Get.SetCursor(activeUI.grid.GetCursor());
    }
    else
    if (activeUI.grid.mode == Mode.Move)
    {
      // Only the first click of a drag records its start; later clicks during the same drag are
      // ignored until Update sees the release.
      if (!mouseMovePicture)
      {
        mouseMovePicture = true;
        startMousePosition = cell.transform.position;
        startPictureOffset = new SVector2(Main.Get.currentWork.pictureOffset);
      }
    }
  }

  private void Update()
  {
    // Either Control key works, and GetKeyDown fires once per press, so holding Ctrl+Z does not
    // repeat the undo.
    if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.Z)) { OnClickToolUndo(); }
    else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.Y)) { OnClickToolRedo(); }

    if (activeUI != null)
    {
      if (activeUI.grid.mode == Mode.Move)
      {
        if (mouseMovePicture)
        {
          if (Input.GetMouseButtonUp(0))
          {
            mouseMovePicture = false;
          }
          else
          {
            // The offset is measured from the drag start rather than from the last frame, so
            // rounding never builds up. Pixels are divided by cellSize and rounded half away from
            // zero before the cast truncates: with cellSize 20, +35 px gives 1.75+0.5=2.25, so 2
            // cells, and -25 px gives -1.25-0.5=-1.75, so -1 cell.
            Vector2 m = (Vector2)Input.mousePosition - startMousePosition;
            Vector2 v = m / activeUI.grid.cellSize;
            v.x += v.x > 0 ? 0.5f : -0.5f;
            v.y += v.y > 0 ? 0.5f : -0.5f;
            Main.Get.currentWork.pictureOffset.x = startPictureOffset.x + (int)v.x;
            // Y is subtracted, so dragging upward lowers pictureOffset.y.
            Main.Get.currentWork.pictureOffset.y = startPictureOffset.y - (int)v.y;
            UpdateViews();
          }
        }
      }
      else
      if (activeUI.grid.mode == Mode.Draw)
      {
        if (actionStarted)
        {
          // A Draw stroke can be made with either button, so it ends on the release of either one.
          if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
          {
            actionStarted = false;
            if (activeUI == uiPicture) { actionManager.Add(Main.Get.currentWork.colors); } else { actionManager.Add(Main.Get.currentWork.values); }
          }
        }
      }
      else
      if (activeUI.grid.mode == Mode.Erase)
      {
        if (actionStarted)
        {
          if (Input.GetMouseButtonUp(0))
          {
            actionStarted = false;
            if (activeUI == uiPicture) { actionManager.Add(Main.Get.currentWork.colors); } else { actionManager.Add(Main.Get.currentWork.values); }
          }
        }
      }
    }
  }

  /// <summary>
  /// Both grids are redrawn from the work data, while the preview follows only the active grid.
  /// </summary>
  private void UpdateViews()
  {
    uiPicture.grid.UpdateView(Main.Get.currentWork);
    uiPuzzle.grid.UpdateView(Main.Get.currentWork);
    preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
  }

  /// <summary>
  /// The image colors are always swapped. The button links are swapped only where they exist, so a
  /// side whose partner has no buttonColor keeps its own link.
  /// </summary>
  public void OnClickSwapColors()
  {
    Color c = activeUI.primaryColor.image.color;
    ButtonColor bc = activeUI.primaryColor.buttonColor;
    activeUI.primaryColor.image.color = activeUI.secondaryColor.image.color;
    if (activeUI.secondaryColor.buttonColor != null) { activeUI.primaryColor.SetButtonColor(activeUI.secondaryColor.buttonColor); }
    activeUI.secondaryColor.image.color = c;
    if (bc != null) { activeUI.secondaryColor.SetButtonColor(bc); }
  }

  public void OnClickResetColors()
  {
    activeUI.primaryColor.SetColor(Color.black);
    activeUI.secondaryColor.SetColor(Color.white);
  }

  /// <summary>
  /// The tool handlers act only when a toggle turns on, so the off event from the previously
  /// selected toggle does nothing. lastToggle is stored per layer.
  /// </summary>
  public void OnClickToolPencil(Toggle toggle)
  {
    if (toggle != null && toggle.isOn)
    {
      activeUI.lastToggle = toggle;
      activeUI.grid.mode = Mode.Draw;
      activeUI.grid.SetCursor(CursorType.Pencil);
    }
  }

  public void OnClickToolEraser(Toggle toggle)
  {
    if (toggle != null && toggle.isOn)
    {
      activeUI.lastToggle = toggle;
      activeUI.grid.mode = Mode.Erase;
      activeUI.grid.SetCursor(CursorType.Eraser);
    }
  }

  public void OnClickToolFill(Toggle toggle)
  {
    if (toggle != null && toggle.isOn)
    {
      activeUI.lastToggle = toggle;
      activeUI.grid.mode = Mode.Fill;
      activeUI.grid.SetCursor(CursorType.Fill);
    }
  }

  /// <summary>
  /// The picker does not change lastToggle, so OnClickCell can go back to the previous tool after
  /// one pick.
  /// </summary>
  public void OnClickToolPickColor()
  {
    activeUI.grid.mode = Mode.PickColor;
    activeUI.grid.SetCursor(CursorType.PickColor);
  }

  public void OnClickToolMove(Toggle toggle)
  {
    if (toggle != null && toggle.isOn)
    {
      activeUI.lastToggle = toggle;
      activeUI.grid.mode = Mode.Move;
      activeUI.grid.SetCursor(CursorType.Move);
    }
  }

  public void OnClickToolUndo()
  {
    // The snapshot is copied into the existing work arrays in place, using the snapshot's own
    // length. Both grids are then redrawn because the snapshot holds both arrays.
    Action a = actionManager.Undo();
    if (a != null)
    {
      Array.Copy(a.values, Main.Get.currentWork.values, a.values.Length);
      Array.Copy(a.colors, Main.Get.currentWork.colors, a.colors.Length);
      uiPuzzle.grid.UpdateView(Main.Get.currentWork);
      uiPicture.grid.UpdateView(Main.Get.currentWork);
      if (activeUI == uiPuzzle)
      {
        preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
      }
      else
      {
        preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
      }
    }
  }

  public void OnClickToolRedo()
  {
    // Redo copies only the arrays that the returned action holds, refreshes the matching grid, and
    // redraws the preview only when that layer is active.
    Action a = actionManager.Redo();
    if (a != null)
    {
      if (a.values != null)
      {
        Array.Copy(a.values, Main.Get.currentWork.values, a.values.Length);
        uiPuzzle.grid.UpdateView(Main.Get.currentWork);
        if (activeUI == uiPuzzle) { preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells); }
      }
      if (a.colors != null)
      {
        Array.Copy(a.colors, Main.Get.currentWork.colors, a.colors.Length);
        uiPicture.grid.UpdateView(Main.Get.currentWork);
        if (activeUI == uiPicture) { preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells); }
      }
    }
  }

  public void OnClickClearPicture()
  {
    // The clear happens only after YES. Its snapshot of the colors is pushed so the clear can be
    // undone.
    PanelMessage.Get.Open("Do you want to clear the picture?", "Confirm clear ", "YES", "NO", () =>
    {
      newChangesSinceLastSave = true;
      Main.Get.currentWork.ResetColors();
      actionManager.Add(Main.Get.currentWork.colors);
      uiPicture.grid.Paint(Color.clear);
      if (activeUI == uiPicture) { preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells); }
    });
  }
  
  public void OnClickClearPuzzle()
  {
    PanelMessage.Get.Open("Do you want to clear the puzzle?", "Confirm clear", "YES", "NO", () =>
    {
      newChangesSinceLastSave = true;
      Main.Get.currentWork.ResetValues();
      actionManager.Add(Main.Get.currentWork.values);
      uiPuzzle.grid.Paint(Color.clear);
      if (activeUI == uiPuzzle) { preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells); }
    });
  }

  public void OnClickSwitchPicture(Toggle toggle)
  {
    // The handler acts only when the toggle turns on, because switching layers also raises an off
    // event from the other toggle.
    if (toggle.isOn)
    {
      activeUI = uiPicture;
      // Moving this grid into the other grid's sibling slot pushes the other one down, so the
      // active grid draws on top. If it is already above, nothing changes.
      if (uiPicture.grid.transform.GetSiblingIndex() < uiPuzzle.grid.transform.GetSiblingIndex()) { uiPicture.grid.transform.SetSiblingIndex(uiPuzzle.grid.transform.GetSiblingIndex()); }
      uiPicture.grid.Fade(1f, gridFadeDuration);
      uiPuzzle.grid.Fade(gridFadeValue, gridFadeDuration);
      uiPicture.panel.gameObject.SetActive(true);
      uiPuzzle.panel.gameObject.SetActive(false);
      labelGrid.text = "Picture";
      labelPreview.text = "PICTURE PREVIEW";
      preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
    }
  }

  public void OnClickSwitchPuzzle(Toggle toggle)
  {
    if (toggle.isOn)
    {
      activeUI = uiPuzzle;
      if (uiPuzzle.grid.transform.GetSiblingIndex() < uiPicture.grid.transform.GetSiblingIndex()) { uiPuzzle.grid.transform.SetSiblingIndex(uiPicture.grid.transform.GetSiblingIndex()); }
      uiPuzzle.grid.Fade(1f, gridFadeDuration);
      uiPicture.grid.Fade(gridFadeValue, gridFadeDuration);
      uiPuzzle.panel.gameObject.SetActive(true);
      uiPicture.panel.gameObject.SetActive(false);
      labelGrid.text = "Puzzle";
      labelPreview.text = "PUZZLE PREVIEW";
      preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
    }
  }

  /// <summary>
  /// Each visible cell is found by a linear search of the cell list. Painted cells turn clear and
  /// clear cells take the primary color, then the stored values are reversed with ReverseGridValues
  /// and pushed as one snapshot.
  /// </summary>
  public void OnClickToolInvert()
  {
    newChangesSinceLastSave = true;
    for (int y = 0; y < activeUI.grid.nbVisibleRows; y++)
    {
      for (int x = 0; x < activeUI.grid.nbVisibleCols; x++)
      {
        EditorCell cell = activeUI.grid.cells.Find(c => c.x == x && c.y == y);
        if (cell.cellPainted.color != Color.clear) { cell.Paint(Color.clear); } else { cell.Paint(activeUI.primaryColor.image.color); }
      }
    }
    preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
    Main.Get.currentWork.ReverseGridValues();
    actionManager.Add(Main.Get.currentWork.values);
  }

  public void OnClickCheck()
  {
    // Turning on the puzzle toggle switches layers before the check runs; the check always
    // receives the puzzle grid.
    if (activeUI != uiPuzzle)
    {
      toggleLayerPuzzle.isOn = true;
    }
    PanelChecking.Get.Show(uiPuzzle.grid);
  }

  public void OnClickTest()
  {
    // The puzzle is exported from the work, but its title and tag come from the input fields and
    // the theme color is written back into the work. This panel is hidden before the test panel
    // opens.
    PuzzleManager.currentPuzzle = Main.Get.currentWork.ExportPuzzle();
    PuzzleManager.currentPuzzle.title = inputPuzzleName.text;
    PuzzleManager.currentPuzzle.tag = inputPuzzleTheme.text;
    Main.Get.currentWork.backgroundColor = new SColor(colorTheme.color);
    gameObject.SetActive(false);
    panelTest.gameObject.SetActive(true);
    panelTest.Open();
  }

  /// <summary>
  /// Sets the default file names and a subfolder of the user's documents folder.
  /// Directory.CreateDirectory does nothing if the folder already exists.
  /// </summary>
  public void InitPath()
  {
    workFilename = "new project.ppw";
    puzzleFilename = "new puzzle.ppp";
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      dirpath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
    else
    {
      dirpath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
    dirpath = dirpath + "\\Pictopix";

    Directory.CreateDirectory(dirpath);
  }

  public void OnClickSave()
  {
    PanelBrowser.Get.caption.text = "Save puzzle";
    PanelBrowser.Get.actionName = "SAVE";
    PanelBrowser.Get.fileExtension = ".ppw";
    PanelBrowser.Get.executeFile = SaveWork;
    PanelBrowser.Get.Open(dirpath, workFilename);
  }

  /// <summary>
  /// Returns false in every branch; the browser is closed here after a completed write instead.
  /// When the file exists, nothing is written until YES, and NO leaves the browser open. The folder
  /// and name are remembered as the defaults for the next save.
  /// </summary>
  private bool SaveWork(string dirpath, string filename)
  {
    string filepath = dirpath + "/" + filename;
    if (File.Exists(filepath))
    {
      PanelMessage.Get.Open("File \"" + filename + "\" already exists.\n\nDo you want to overwrite it?", "Confirm save", "YES", "NO", () =>
      {
        DataManager.SaveWork(Main.Get.currentWork, filepath);
        PanelBrowser.Get.executeFile = null;
        PanelBrowser.Get.Close();
        this.dirpath = dirpath;
        workFilename = filename;
        fileSaved = true;
        newChangesSinceLastSave = false;
      });
    }
    else
    {
      DataManager.SaveWork(Main.Get.currentWork, filepath);
      PanelBrowser.Get.executeFile = null;
      PanelBrowser.Get.Close();
      this.dirpath = dirpath;
      workFilename = filename;
      fileSaved = true;
      newChangesSinceLastSave = false;
    }
    return false;
  }

  /// <summary>
  /// Confirmation is asked only while there are unsaved changes. The new work has the minimum size.
  /// Clean must come before Open, because Open reads currentWork and builds the grids again.
  /// </summary>
  public void OnClickNew()
  {
    if (newChangesSinceLastSave)
    {
      PanelMessage.Get.Open("Do you want to create a new puzzle?\n\nThe last changes will be lost if you don't save them.", "Confirm new puzzle", "YES", "NO", () =>
      {
        fileSaved = false;
        newChangesSinceLastSave = false;
        Main.Get.currentWork = new WorkData("Untitled", "Unthemed", "Sample Studio", minColumns, minRows);
        Clean();
        Open();
        ResetData();
        uiPicture.grid.Paint(Color.clear);
        uiPuzzle.grid.Paint(Color.clear);
        preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells); 
      });
    }
    else
    {
      fileSaved = false;
      Main.Get.currentWork = new WorkData("Untitled", "Unthemed", "Sample Studio", minColumns, minRows);
      Clean();
      Open();
      ResetData();
      uiPicture.grid.Paint(Color.clear);
      uiPuzzle.grid.Paint(Color.clear);
      preview.SetPixels(activeUI.grid.nbVisibleCols, activeUI.grid.nbVisibleRows, activeUI.grid.cells);
    }
  }

  /// <summary>
  /// The new work has no background color, so the theme falls back to previousColor. slidersEnabled
  /// is true here, so setting the sliders also resizes the grids.
  /// </summary>
  private void ResetData()
  {
    inputPuzzleName.text = Main.Get.currentWork.title;
    inputPuzzleTheme.text = Main.Get.currentWork.tag;
    colorTheme.color = previousColor;
    sliderColumns.value = Main.Get.currentWork.gridWidth;
    textNbColumns.text = sliderColumns.value + " cols";
    sliderRows.value = Main.Get.currentWork.gridHeight;
    textNbRows.text = sliderRows.value + " rows";
  }

  public void OnClickLoad()
  {
    if (newChangesSinceLastSave)
    {
      PanelMessage.Get.Open("Do you want to load a puzzle?\n\nThe last changes will be lost if you don't save them.", "Confirm load", "YES", "NO", () =>
      {
        PanelBrowser.Get.caption.text = "Load puzzle";
        PanelBrowser.Get.actionName = "LOAD";
        PanelBrowser.Get.fileExtension = ".ppw";
        PanelBrowser.Get.executeFile = LoadWork;
        PanelBrowser.Get.Open(dirpath, string.Empty);
      });
    }
    else
    {
      PanelBrowser.Get.caption.text = "Load puzzle";
      PanelBrowser.Get.actionName = "LOAD";
      PanelBrowser.Get.fileExtension = ".ppw";
      PanelBrowser.Get.executeFile = LoadWork;
      PanelBrowser.Get.Open(dirpath, string.Empty);
    }
  }

  /// <summary>
  /// Returns true only when the file exists and DataManager.LoadWork gives a non-null work; a
  /// missing file or a null result leaves the current work untouched. A missing background color is
  /// filled in after Open, which already showed previousColor for it.
  /// </summary>
  private bool LoadWork(string dirpath, string filename)
  {
    string filepath = dirpath + "/" + filename;
    if (File.Exists(filepath))
    {
      WorkData w = DataManager.LoadWork(filepath);
      if (w != null)
      {
        Main.Get.currentWork = w;
        Clean();
        Open();
        this.dirpath = dirpath;
        workFilename = filename;
        if (Main.Get.currentWork.backgroundColor == null)
        {
          Main.Get.currentWork.backgroundColor = new SColor(previousColor);
        }
        fileSaved = true;
        newChangesSinceLastSave = false;
        return true;
      }
    }
    return false;
  }

  public void OnClickExportPuzzle()
  {
    // The PUBLISH menu entry shows only this message, with one button.
    PanelMessage.Get.Open("The Workshop will be available soon.\n\nWatch for upcoming announcements on the store page.", "Publish puzzle", "OK", null, null, null, false);
  }

  public void ShowExportBrowser()
  {
    PanelBrowser.Get.caption.text = "Publish puzzle";
    PanelBrowser.Get.actionName = "PUBLISH";
    PanelBrowser.Get.fileExtension = ".ppp";
    PanelBrowser.Get.executeFile = ExportPuzzle;
    PanelBrowser.Get.Open(dirpath, puzzleFilename);
  }

  /// <summary>
  /// Writes PuzzleManager.currentPuzzle, which OnClickTest sets, and keeps the folder and puzzle
  /// name for the next publish. It returns false and closes the browser and settings panel itself
  /// after writing.
  /// </summary>
  public bool ExportPuzzle(string dirpath, string filename)
  {
    string filepath = dirpath + "/" + filename;
    if (File.Exists(filepath))
    {
      PanelMessage.Get.Open("File \"" + filename + "\" already exists.\n\nDo you want to overwrite it?", "Confirm publish", "YES", "NO", () =>
      {
        PuzzleData.Save(PuzzleManager.currentPuzzle, filepath);
        PanelBrowser.Get.executeFile = null;
        PanelBrowser.Get.Close();
        PanelPublishSettings.Get.Hide();
        this.dirpath = dirpath;
        puzzleFilename = filename;
      });
    }
    else
    {
      PuzzleData.Save(PuzzleManager.currentPuzzle, filepath);
      PanelBrowser.Get.executeFile = null;
      PanelBrowser.Get.Close();
      PanelPublishSettings.Get.Hide();
      this.dirpath = dirpath;
      puzzleFilename = filename;
    }
    return false;
  }

  public void OnClickImportPng()
  {
    if (newChangesSinceLastSave)
    {
      PanelMessage.Get.Open("Do you want to import a png?\n\nThe last changes will be lost if you don't save them.", "Confirm import", "YES", "NO", () =>
      {
        PanelBrowser.Get.caption.text = "Import PNG";
        PanelBrowser.Get.actionName = "IMPORT";
        PanelBrowser.Get.fileExtension = ".png";
        PanelBrowser.Get.executeFile = ImportPng;
        PanelBrowser.Get.Open(dirpath, string.Empty);
      });
    }
    else
    {
      PanelBrowser.Get.caption.text = "Import PNG";
      PanelBrowser.Get.actionName = "IMPORT";
      PanelBrowser.Get.fileExtension = ".png";
      PanelBrowser.Get.executeFile = ImportPng;
      PanelBrowser.Get.Open(dirpath, string.Empty);
    }
  }

  private bool ImportPng(string dirpath, string filename)
  {
    string filepath = dirpath + "/" + filename;
    if (File.Exists(filepath))
    {
      Texture2D png = null;
      byte[] fileData = File.ReadAllBytes(filepath);
      // The 2x2 size is only a starting size; LoadImage resizes the texture to the PNG's own
      // dimensions.
      png = new Texture2D(2, 2);
      png.LoadImage(fileData);
      // Images wider than maxColumns or taller than maxRows are rejected, and the texture is
      // destroyed before returning false.
      if (png.width > maxColumns || png.height > maxRows)
      {
        PanelMessage.Get.Open("The image is too big.\n\nThe size can not exceed 25 x 25 pixels.", "Import PNG", "OK", null, null, null, false);
        Destroy(png);
        return false;
      }
      else
      {
        Main.Get.currentWork.ResetColors();
        Main.Get.currentWork.gridWidth = png.width;
        Main.Get.currentWork.gridHeight = png.height;
        // GetPixels is row-major starting from the bottom row, so y is flipped to put the top
        // image row in grid row 0; with height 10, texture row 0 goes to grid row 9. Fully
        // transparent pixels become Color.clear, so their RGB does not count as paint.
        Color[] colors = png.GetPixels();
        for (int y = 0; y < png.height; y++)
        {
          for (int x = 0; x < png.width; x++)
          {
            Color c = colors[y * png.width + x];
            if (c.a == 0) { c = Color.clear; }
            Main.Get.currentWork.SetGridColor(x, (png.height - 1 - y), c);
          }
        }
        Destroy(png);
        png = null;
        // Clean and Open rebuild the grids at the imported size. The PNG's name becomes
        // workFilename, so the next save offers it as the default.
        Clean();
        Open();
        this.dirpath = dirpath;
        workFilename = filename;
        newChangesSinceLastSave = false;
        return true;
      }
    }
    else
    {
      return false;
    }
  }

  public void OnClickExportPng()
  {
    PanelBrowser.Get.caption.text = "Export PNG";
    PanelBrowser.Get.actionName = "EXPORT";
    PanelBrowser.Get.fileExtension = ".png";
    PanelBrowser.Get.executeFile = ExportPng;
    PanelBrowser.Get.Open(dirpath, "image.png");
  }

  /// <summary>
  /// Mirrors the import: grid row h-1-y becomes texture row y. The texture is RGBA32 without
  /// mipmaps, Apply runs before EncodeToPNG, and the texture is destroyed before the bytes are
  /// written. It always returns false and closes the browser itself.
  /// </summary>
  private bool ExportPng(string dirpath, string filename)
  {
    string filepath = dirpath + "/" + filename;
    if (File.Exists(filepath))
    {
      PanelMessage.Get.Open("File \"" + filename + "\" already exists.\n\nDo you want to overwrite it?", "Confirm export", "YES", "NO", () =>
      {
        int w = Main.Get.currentWork.gridWidth;
        int h = Main.Get.currentWork.gridHeight;
        Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
        for (int y = 0; y < h; y++)
        {
          for (int x = 0; x < w; x++)
          {
            Color c = Main.Get.currentWork.GetGridColor(x, h - 1 - y);
            tex.SetPixel(x, y, c);
          }
        }
        tex.Apply();
        byte[] b = tex.EncodeToPNG();
        Destroy(tex);
        File.WriteAllBytes(filepath, b);
        PanelBrowser.Get.executeFile = null;
        PanelBrowser.Get.Close();
        this.dirpath = dirpath;
      });
    }
    else
    {
      int w = Main.Get.currentWork.gridWidth;
      int h = Main.Get.currentWork.gridHeight;
      Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
      for (int y = 0; y < h; y++)
      {
        for (int x = 0; x < w; x++)
        {
          Color c = Main.Get.currentWork.GetGridColor(x, h - 1 - y);
          tex.SetPixel(x, y, c);
        }
      }
      tex.Apply();
      byte[] b = tex.EncodeToPNG();
      Destroy(tex);
      File.WriteAllBytes(filepath, b);
      PanelBrowser.Get.executeFile = null;
      PanelBrowser.Get.Close();
      this.dirpath = dirpath;
    }
    return false;
  }

  /// <summary>
  /// Recursive four-neighbor flood fill that compares paintColor. Each cell is painted before the
  /// recursion, so it no longer matches fromColor and is never visited twice. The early return
  /// stops endless recursion when both colors are equal. For a clear row x=0..2 filled red from
  /// x=0, it paints 0, then 1, then 2.
  /// </summary>
  private void Fill(EditorCell cell, Color fromColor, Color toColor)
  {
    if (fromColor == toColor) { return; }

    if (activeUI == uiPicture) { Main.Get.currentWork.SetGridColor(cell.x, cell.y, toColor); }
    else { Main.Get.currentWork.SetGridValue(cell.x, cell.y, toColor); }
    cell.Paint(toColor);
    preview.SetPixel(cell.x, cell.y, cell.paintColor);

    // Right and down neighbors are checked against the visible size. Left and up neighbors rely on
    // Find returning null for x or y of -1.
    if (cell.x + 1 < activeUI.grid.nbVisibleCols)
    {
      EditorCell cellNext = activeUI.grid.cells.Find(c => c.x == cell.x + 1 && c.y == cell.y);
      if (cellNext != null && cellNext.paintColor == fromColor)
      {
        Fill(cellNext, fromColor, toColor);
      }
    }

    if (cell.y + 1 < activeUI.grid.nbVisibleRows)
    {
      EditorCell cellNext = activeUI.grid.cells.Find(c => c.x == cell.x && c.y == cell.y + 1);
      if (cellNext != null && cellNext.paintColor == fromColor)
      {
        Fill(cellNext, fromColor, toColor);
      }
    }

    EditorCell cell1 = activeUI.grid.cells.Find(c => c.x == cell.x - 1 && c.y == cell.y);
    if (cell1 != null && cell1.paintColor == fromColor)
    {
      Fill(cell1, fromColor, toColor);
    }

    EditorCell cell2 = activeUI.grid.cells.Find(c => c.x == cell.x && c.y == cell.y - 1);
    if (cell2 != null && cell2.paintColor == fromColor)
    {
      Fill(cell2, fromColor, toColor);
    }
  }

  /// <summary>
  /// Confirmation is asked only while there are unsaved changes; otherwise the editor leaves at
  /// once.
  /// </summary>
  public void OnClickBack()
  {
    if (newChangesSinceLastSave)
    {
      PanelMessage.Get.Open("Do you want to quit the editor?\n\nThe last changes will be lost if you don't save them.", "Confirm quit", "YES", "NO", () =>
      {
        ScreenEditor.Get.OnClickBack();
      });
    }
    else
    {
      ScreenEditor.Get.OnClickBack();
    }
  }

  private void OnClickSettings()
  {
    PanelGeneral.Get.Open();
  }

  public void InitMenu()
  {
    menu.Hide();

    menu.ClearOptions();
    menu.AddOptions(menuOptions.ToList());
    // Removing the listener before adding it stops repeated Open calls from registering
    // OnClickMenuOption more than once.
    menu.onValueChanged.RemoveListener(OnClickMenuOption);
    menu.onValueChanged.AddListener(OnClickMenuOption);
  }

  public void OnClickMenuOption(int value)
  {
    // The listener is taken off while the dropdown is reset, so the reset does not call this
    // method again. A blank option at index menuOptions.Length (10) is added, selected and
    // removed, which leaves value past the real entries; picking any entry next, including the
    // same one, then counts as a change. The dispatch below still indexes the real entries,
    // because the removed option was last.
    menu.onValueChanged.RemoveListener(OnClickMenuOption);
    menu.options.Add(new Dropdown.OptionData() { text = string.Empty });
    menu.value = menuOptions.Length;
    menu.options.RemoveAt(menuOptions.Length);
    menu.onValueChanged.AddListener(OnClickMenuOption);

    if (value > -1)
    {
      switch (menu.options[value].text)
      {
        case "NEW":
          OnClickNew();
          break;

        case "LOAD":
          OnClickLoad();
          break;

        case "SAVE":
          OnClickSave();
          break;

        case "IMPORT PNG":
          OnClickImportPng();
          break;

        case "EXPORT PNG":
          OnClickExportPng();
          break;

        case "CHECK":
          OnClickCheck();
          break;

        case "PLAY":
          // PLAY and QUIT run after 0.3 seconds through DOTween, with the delay independent of
          // timeScale.
          DOVirtual.DelayedCall(0.3f, OnClickTest, true);
          break;

        case "PUBLISH":
          OnClickExportPuzzle();
          break;

        case "OPTIONS":
          OnClickSettings();
          break;

        case "QUIT":
          DOVirtual.DelayedCall(0.3f, OnClickBack, true);
          break;
      }
    }
  }
}
