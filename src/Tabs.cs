/*
 * Serializable pair of a tab's toggle button and its TTab panel, editable in the inspector.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class Tabs
{
    public PToggleTab button;
    public TTab panel;
}
