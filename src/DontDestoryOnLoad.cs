/*
 * Keeps this object alive across scene loads unless destroyOnLoad is set.
 */
using UnityEngine;

public class DontDestoryOnLoad : MonoBehaviour {

    public bool destroyOnLoad;

	void Start () {
        if (!destroyOnLoad) {
            DontDestroyOnLoad (gameObject);
        }
	}
}
