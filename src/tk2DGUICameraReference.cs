/*
 * Puts this object's tk2dCamera in a static field during Awake; a later Awake on another instance
 * overwrites it.
 */
using UnityEngine;

public class tk2DGUICameraReference : MonoBehaviour {
    public static tk2dCamera cameraInstance;

    void Awake() {
        cameraInstance = GetComponent<tk2dCamera> ();
    }
}
