/*
 * Shows or hides the whole particle container, or one effect by its index in particles.
 */
using UnityEngine;

public class ParticlesManager : Singleton<ParticlesManager>
{
	public GameObject[] particles;

	public void Enable(bool on)
	{
		gameObject.SetActive(on);
	}

	public void SetParticles(int index, bool on)
	{
		particles[index].SetActive(on);
	}
}
