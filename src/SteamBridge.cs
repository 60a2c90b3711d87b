/*
 * Forwards Steam overlay open and close events to the onSteamOverlay delegate and, for one Steam
 * account, resets all stats and achievements on Ctrl+Delete. OnEnable registers the overlay
 * callback and reads the user's ID only when Steam is initialized, so otherwise neither feature
 * runs.
 */
using UnityEngine;
using Steamworks;

public class SteamBridge : MonoBehaviour {
	public static SteamBridge Get;

    public OnSteamEvent onSteamOverlay;

    protected Steamworks.Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    private string steamId;

    public void Start () {
		Get = this;
    }

    private void OnEnable () {
        if (SteamManager.Initialized) {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            steamId = SteamUser.GetSteamID().ToString();
        }
    }

    private void OnGameOverlayActivated (GameOverlayActivated_t pCallback) {
        if (pCallback.m_bActive != 0) {
            if (onSteamOverlay != null)
                onSteamOverlay(true);
        } else {
            if (onSteamOverlay != null)
                onSteamOverlay(false);
        }
    }

	private void Update() {
        // reset stats only for my steam account (ctrl + delete)
        if (steamId == "YOUR_STEAM_ID" && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {
            if (Input.GetKeyDown(KeyCode.Delete)) {
                // Passing true also clears achievements; the request that follows makes Steam send
                // the stats again so listeners reload them.
                SteamUserStats.ResetAllStats(true);
                SteamUserStats.RequestCurrentStats();
            }
        }
    }
}
