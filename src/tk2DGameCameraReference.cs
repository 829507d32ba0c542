/*
 * Stores this object's tk2dCamera statically in Awake, apart from the GUI reference; the last
 * instance to wake wins.
 */
using UnityEngine;

public class tk2DGameCameraReference : MonoBehaviour {
    public static tk2dCamera cameraInstance;

    void Awake() {
        cameraInstance = GetComponent<tk2dCamera> ();
    }
}
