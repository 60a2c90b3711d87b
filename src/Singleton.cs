/*
 * Gives each subclass one shared instance: the first to wake claims it, and Get falls back to a
 * scene search while none has.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
	private static T _instance;
	
	public static T Get {
		get {
			if (_instance==null) {
				_instance=(T) FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}
	
	public virtual void Awake() {
		if (_instance==null) {
			_instance = this as T;
		}
	} 
}
