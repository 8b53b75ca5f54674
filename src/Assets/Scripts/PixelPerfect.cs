/*
 * Sets the orthographic size so one world unit spans pixelsToUnit * cameraMultiplicator screen
 * pixels, and recomputes it whenever the screen height changes.
 */
using UnityEngine;

//For bigger screenshots. Changes camera so that 1 unit = pixelsToUnit * multiplicator pixels
public class PixelPerfect : MonoBehaviour {
    private int screenHeight;

	void Start () {
        screenHeight = Screen.height;
        SetSize();
	}
	
	void Update () {
	}

    void LateUpdate() {
        if (screenHeight != Screen.height)
        {
            screenHeight = Screen.height;
            SetSize();
        }
    }

    private void SetSize()
    {
        // For a height of 600, pixelsToUnit 32 and multiplier 1: 600 / 2 / 32 = 9.375 units. This
        // needs GameSettings.singleton, which is set in its Awake.
        camera.orthographicSize = screenHeight / 2f / (GameSettings.singleton.pixelsToUnit * GameSettings.singleton.cameraMultiplicator);
    }
}
