/*
 * Runs a uniqueness and logical-solvability check of the edited grid on a background thread, and
 * shows both verdicts before publishing is allowed. Show opens the panel with a spinner and a
 * disabled publish button, then a coroutine waits one second before it starts the checker thread.
 * Update polls the checker's done flag every frame, copies the two results onto the current work
 * and the labels, and enables publishing. Closing cancels and tears down the thread, the coroutine
 * and the checker, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using DG.Tweening;

public class PanelPublishSettings : MonoBehaviour
{
    public static PanelPublishSettings Get;

    public GameObject     progress;
    public GameObject     info;

    public Preview        preview;

    public Text           inputSize;
    public Text           inputTitle;
    public Image          inputColor;
    public Text           inputTheme;
    public Text           inputAuthor;
    public Text           inputLogicallySolvable;
    public Text           inputUniqueSolution;

    public PButton        buttonPublish;
    public WorkshopPreview workshopPreview;

    EditorGrid            grid;
    Thread                threadChecker;
    GridChecker           gridChecker;
    Coroutine             checkerRoutine;

    void Awake()
    {
        Get = this;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // The result is read here rather than on the checker thread, so the labels and the work
        // are only touched from Unity's main thread.
        if (gridChecker != null && gridChecker.done)
        {
            // Clearing the flag makes this block run once per finished check instead of on every
            // later frame.
            gridChecker.done = false;

            Main.Get.currentWork.logicallySolvable = gridChecker.result.logicallyResolvable;
            Main.Get.currentWork.uniqueSolution    = gridChecker.result.uniqueSolution;

            progress.SetActive(false);
            info.SetActive(true);

            inputLogicallySolvable.text = gridChecker.result.logicallyResolvable ? "Yes" : "No";
            inputUniqueSolution.text    = gridChecker.result.uniqueSolution    ? "Yes" : "No";

            buttonPublish.button.interactable = true;
        }
    }

    public void Show(EditorGrid grid)
    {
        this.grid = grid;

        gameObject.SetActive(true);
        progress.SetActive(true);
        info.SetActive(false);

        // Stays disabled until Update sees the check finish, so a publish always follows a
        // verdict.
        buttonPublish.button.interactable = false;

        checkerRoutine = StartCoroutine(RunChecker());
    }

    public System.Collections.IEnumerator RunChecker()
    {
        yield return new WaitForSeconds(1);

        gridChecker   = new GridChecker(grid.nbVisibleCols, grid.nbVisibleRows, grid.cells);
        threadChecker = new Thread(gridChecker.Check);
        threadChecker.Start();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickPublish()
    {
        PanelUpload.Get.Show();
    }

    public void OnClickClose()
    {
        // The cancel request is raised before the abort, so a check that watches this flag can end
        // by itself.
        if(gridChecker != null && gridChecker.running)
        {
            gridChecker.cancel = true;
        }

        if(threadChecker != null)
        {
            threadChecker.Abort();
            threadChecker.Join();
            threadChecker = null;
        }

        // Stopping the coroutine covers a close within the first second, before any checker or
        // thread exists.
        if(checkerRoutine != null)
        {
            StopCoroutine(checkerRoutine);
            checkerRoutine = null;
        }
        if(gridChecker != null)
        {
            gridChecker.Clear();
        }
        gridChecker = null;

        GC.Collect();

        gameObject.SetActive(false);
    }
}
