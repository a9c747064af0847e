/*
 * Finds the scene's T on first access and caches it, looking it up again once the cached object is
 * destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType<T> ();
			}
			return _instance;
		}
	}
	
    private static T _instance;
    private static bool applicationIsQuitting = false;
 
    public void OnDestroy()
    {   
        applicationIsQuitting = true;
    }
}
