/*
 * Shows the title screen. When opened with animation, it hides the text labels, plays the logo,
 * and after six seconds moves the logo into place and reveals the labels and menu buttons.
 * EndAnimation skips the wait and does the same move at once. Init fills the labels and hides the
 * demo label and every menu button until the move finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelLogo : TPanel 
{
	public static PanelLogo Get;

	public Logo logo;

	public Text labelCopyright;
	public Text labelVersion;
	public Text labelDemo;

	public Transform[] buttons;

	public AudioClip sound;

	private Coroutine logoDisplayed;

	public override void Init()
	{
		Get = this;

		base.Init();

		labelVersion.text = "version 1.0.2";
		labelCopyright.text = "Copyright © 2017, Sam Rivers";

		labelDemo.enabled = false;

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}
	}

	public void Open(bool animateLogo)
	{
		base.Open();
		if (animateLogo)
		{
			labelCopyright.enabled = false;
			labelVersion.enabled = false;
			logo.gameObject.SetActive(true);

			logo.Show(animateLogo);

			// The handle is kept so EndAnimation can stop the pending wait and keep MoveLogo from
			// running a second time.
			logoDisplayed = StartCoroutine(LogoDisplayed());
		}
	}

	public IEnumerator LogoDisplayed()
	{
		yield return new WaitForSeconds(6);

		MoveLogo();
	}

	private void MoveLogo()
	{
		logo.HideGrid();

		// Tweens the logo to local y 0 over one second; the buttons appear only when the tween
		// completes, not when it starts.
		logo.transform.DOLocalMoveY(0, 1).SetEase(Ease.InOutQuad).OnComplete(() =>
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].gameObject.SetActive(true);
			}
		});

		Singleton<ParticlesManager>.Get.SetParticles(0, true);

		labelCopyright.enabled = true;
		labelVersion.enabled = true;
	}

	/// <summary>
	/// Expects Open(true) to have started the coroutine first, because it stops the stored handle.
	/// </summary>
	public void EndAnimation()
	{
		StopCoroutine(logoDisplayed);
		logo.EndAnimation();
		MoveLogo();
	}
}
