/*
 * Runs a solvability check on the puzzle away from the main thread and reports the result. Show
 * opens the panel and starts a coroutine that waits one second, then hands the visible grid to a
 * checker running on its own thread. Update polls the checker's done flag every frame and turns
 * its result into an icon and a message. The toggle paints the checker's solved cells onto the
 * editor grid. Closing cancels the thread and restores the puzzle view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using DG.Tweening;

public class PanelChecking : MonoBehaviour
{
    public static PanelChecking Get;

    public PButton buttonToggle;
    public GameObject progress, result;
    public Image iconBad, iconGood;
    public Text textResult;

    private EditorGrid grid;
    private Thread threadChecker;
    /// <summary>
    /// The worker thread and the main thread share this object: the main thread reads done and
    /// result, and it writes cancel.
    /// </summary>
    private GridChecker gridChecker;
    /// <summary>
    /// True while the editor grid shows the checker's cells instead of the puzzle. Only
    /// OnClickClose resets it.
    /// </summary>
    private bool toggleGrid;

    private void Awake()
    {
        Get = this;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (gridChecker != null && gridChecker.done)
        {
            // Cleared at once so the result is applied one time, not on every frame after the
            // check ends.
            gridChecker.done = false;

            Main.Get.currentWork.logicallySolvable = gridChecker.result.logicallyResolvable;
            Main.Get.currentWork.uniqueSolution = gridChecker.result.uniqueSolution;

            progress.SetActive(false);
            result.SetActive(true);
            iconBad.gameObject.SetActive(false);
            iconGood.gameObject.SetActive(false);
            textResult.gameObject.SetActive(false);

            Image icon;

            // Cases are tested in order: an aborted search first, then no logical solution, then
            // several solutions. Only the middle two cases show the toggle button.
            if (gridChecker.result.tooManyCombinations)
            {
                textResult.text = "The check is stopped because there are too many combinations."
                    + "\n\nThe the puzzle is probably not solvable. Reduce the number of groups of filled cells.";
                icon = iconBad;
            }
            else if (!gridChecker.result.logicallyResolvable)
            {
                textResult.text = "The puzzle is not logically solvable."
                    + "\n\nFill or erase more cells to fix the puzzle. Click on the \"Toggle grid\" button to see how far the puzzle is completed.";
                icon = iconBad;
                buttonToggle.gameObject.SetActive(true);
            }
            else if (!gridChecker.result.uniqueSolution)
            {
                textResult.text = "The puzzle is logically solvable but it has more than one solution."
                    + "\n\nFill or erase more cells to fix the puzzle. Click on the \"Toggle grid\" button to see the differences.";
                icon = iconBad;
                buttonToggle.gameObject.SetActive(true);
            }
            else
            {
                textResult.text = "Good job!"
                    + "\n\nThe puzzle is logically solvable and it has unique solution. Play it to ensure it's fun to solve !";
                icon = iconGood;
            }

            icon.gameObject.SetActive(true);
            // From() makes the icon grow from scale 0 to its current scale over 0.8 seconds,
            // overshooting with OutBack. The text appears only when that tween completes.
            icon.transform.DOScale(0, 0.8f).From().SetEase(Ease.OutBack).OnComplete(() =>
            {
                textResult.gameObject.SetActive(true);
            });
        }
    }

    public void Show(EditorGrid grid)
    {
        this.grid = grid;

        gameObject.SetActive(true);
        buttonToggle.gameObject.SetActive(false);
        progress.SetActive(true);
        result.SetActive(false);

        StartCoroutine(RunChecker());
    }

    public System.Collections.IEnumerator RunChecker()
    {
        // After the wait, the checker takes the visible size and cells and runs Check on a
        // separate thread, so frames keep updating while it works.
        yield return new WaitForSeconds(1);

        gridChecker = new GridChecker(grid.nbVisibleCols, grid.nbVisibleRows, grid.cells);

        threadChecker = new Thread(gridChecker.Check);
        threadChecker.Start();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickToggle()
    {
        toggleGrid = !toggleGrid;

        if (toggleGrid)
        {
            // vcells is read in row-major order: with 5 visible columns, index 7 maps to x = 7 % 5
            // = 2 and y = 7 / 5 = 1.
            int count = gridChecker.vcells.Count;

            for (int i = 0; i < count; i++)
            {
                VCell vcell = gridChecker.vcells[i];

                // Colored cells get the primary colour, and every other state gets the secondary
                // colour.
                Color color = (vcell.state == CellState.Colored) ? PanelEdit.Get.uiPuzzle.primaryColor.image.color : PanelEdit.Get.uiPuzzle.secondaryColor.image.color;

                int x = i % grid.nbVisibleCols;
                int y = i / grid.nbVisibleCols;

                // This is a linear search through the editor cells, done once for each index.
                EditorCell cell = PanelEdit.Get.uiPuzzle.grid.cells.Find(c => c.x == x && c.y == y);

                cell.Paint(color);
            }

            PanelEdit.Get.labelGrid.text = "Solution";
        }
        else
        {
            // Turning the toggle off repaints the grid from the stored work.
            PanelEdit.Get.uiPuzzle.grid.UpdateView(Main.Get.currentWork);
            PanelEdit.Get.labelGrid.text = "Puzzle";
        }
    }

    public void OnClickClose()
    {
        // The cancel flag asks the checker to stop. Join then waits until the worker has ended,
        // before the checker's data is cleared.
        if (gridChecker != null && gridChecker.running)
        {
            gridChecker.cancel = true;
        }

        if (threadChecker != null)
        {
            threadChecker.Abort();
            threadChecker.Join();
            threadChecker = null;
        }

        StopCoroutine(RunChecker());
        if (gridChecker != null)
        {
            gridChecker.Clear();
            gridChecker = null;
        }
        System.GC.Collect();

        // If the solution is still shown, this restores the puzzle view, so the next opening
        // starts from the puzzle.
        if (toggleGrid)
        {
            PanelEdit.Get.uiPuzzle.grid.UpdateView(Main.Get.currentWork);
            PanelEdit.Get.labelGrid.text = "Puzzle";
            toggleGrid = false;
        }

        gameObject.SetActive(false);
    }
}
