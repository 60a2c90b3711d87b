// Stand-in for Steamworks.NET's SteamManager script: starts the Steam stand-in and pumps its callbacks each frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	public static bool Initialized { get { return s_instance != null && s_instance.m_bInitialized; } }

	void Awake()
	{
		s_instance = this;
		m_bInitialized = SteamAPI.Init();
	}

	void Update()
	{
		if (m_bInitialized) SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (s_instance != this) return;
		s_instance = null;
		if (m_bInitialized) SteamAPI.Shutdown();
	}
}
