/*
 * Panel base: Init hides it, Open shows it, and Close hides it and then raises onClose; subclasses
 * may override each step.
 */
using UnityEngine;

public class TPanel : MonoBehaviour
{
	public delegate void OnClose();
	public OnClose onClose;

	public virtual void Init()
	{
		gameObject.SetActive(false);
	}

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);

		if (onClose != null)
		{
			onClose();
		}
	}
}
