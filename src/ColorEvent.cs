/*
 * UnityEvent carrying a Color, serializable so listeners can be set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ColorEvent : UnityEvent<Color> {}
