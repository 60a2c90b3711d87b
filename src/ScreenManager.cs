/*
 * Holds the screen list. Awake saves the instance and deactivates every screen, so the static
 * calls need it to have run first. Open and Close find screens by GameObject name.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {

	public static ScreenManager instance;

	public TScreen[] screens;
	[HideInInspector]
	public TScreen currentScreen;
	[HideInInspector]
	public TScreen previousScreen;

	public void Awake () {
		instance = this;

		for( int i=0; i < instance.screens.Length; i++ )
            instance.screens[i].gameObject.SetActive ( false );
    }

	public static void Open ( string screenName ) {
		for( int i=0; i < instance.screens.Length; i++ ) {
			// Every screen with that name is opened, and currentScreen ends on the last match; an
			// unknown name does nothing.
			if (instance.screens[i].name == screenName) {
				instance.currentScreen = instance.screens[i];
				instance.screens[i].Open ();
			}
		}
	}

	public static void Close ( string screenName ) {
		for( int i=0; i < instance.screens.Length; i++ ) {
			if (instance.screens[i].name == screenName)
				instance.screens[i].Close ();
		}
		instance.currentScreen = null;
	}

	public static T GetScreen<T>() {
		T component = default(T);
		for( int i=0; i < instance.screens.Length; i++ ) {
			// Returns the first screen carrying a T component, or default(T) when none does.
			component = instance.screens[i].GetComponent<T>();
			if(component != null)
				break;
		}
		return component;
	}
}
