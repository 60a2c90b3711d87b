/*
 * Holds one achievement's serializable progress; the constructor sets only id, so value starts at
 * 0 and completed at false.
 */
using System;


[Serializable]
public class AchievementProgress {

	public string id;
	public float value;
	public bool completed;

	public AchievementProgress (string id) {
		this.id = id;
	}

	/// <summary>
	/// Returns three labelled lines joined by newlines, with no trailing newline.
	/// </summary>
	public override string ToString () {
		return "id : " + id + "\n" +
			"value : " + value + "\n" +
			"complete : " + completed;
	}
}
