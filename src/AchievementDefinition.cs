/*
 * Asset holding one achievement's fixed data: its key, texts, sprites, secrecy flag, value type
 * and completion threshold.
 */
using UnityEngine;

public class AchievementDefinition : ScriptableObject
{
	public enum Type
	{
		Bool,
		Int,
		Float
	}

	public string id = string.Empty;
	public string title = string.Empty;
	public string description = string.Empty;
	public Sprite image;
	public Sprite mask;
	public bool hidden = false;
	public Type type = Type.Bool;
	public float endValue = 1.0f;
}
