/*
 * Holds global settings reachable through singleton and derives unitsToPixel from pixelsToUnit. It
 * also starts the audio after musicDelay and toggles it with "m". When takeScreenshots is set, "q"
 * toggles periodic screen captures.
 */
using UnityEngine;
using System.Collections;

public class GameSettings : MonoBehaviour {
    [HideInInspector]
    public static GameSettings singleton;
    public float pixelsToUnit;
    [HideInInspector]
    public float unitsToPixel;

    public bool takeScreenshots = false;
    private int screenshotsSaved = 0;
    private bool takingScreenhots = false;

    public int cameraMultiplicator = 1; //For bigger screenshoots
    public string deadWormLayer = "IgnoreEverything"; //Layer to which dead worms will be changed (for player to go through them)
    public float minShakeVolume = 0.05f;   //Min ammount of shake volume
    public float captureRate = 0.2f;    //How often to capture screeenshots
    public float musicDelay = 1f;

    void Awake () {
        // Set in Awake so other scripts can read singleton and unitsToPixel in their Start;
        // pixelsToUnit must be nonzero.
        unitsToPixel = 1f / pixelsToUnit;
        singleton = this;
	}
	
	void Start () {
        StartCoroutine(DelayedMusicStart());
	}
	
	void Update () {
        if (Input.GetKeyDown("m"))
        {
            audio.enabled = !audio.enabled;
        }

        if (takeScreenshots && Input.GetKeyDown("q"))
        {
            // The flag records whether the capture coroutine is running; it is started by name so
            // StopCoroutine can stop it by name.
            if (!takingScreenhots)
            {
                takingScreenhots = true;
                StartCoroutine("TakeScreenshots");
            }
            else
            {
                takingScreenhots = false;
                StopCoroutine("TakeScreenshots");
            }
        }
	}

    private IEnumerator TakeScreenshots()
    {
        while (true)
        {
            // The counter rises before each capture, so every capture in a session gets a new file
            // name.
            screenshotsSaved++;
            Application.CaptureScreenshot("C:\\screen\\s" + screenshotsSaved + ".png");
            yield return new WaitForSeconds(captureRate);
        }
    }

    private IEnumerator DelayedMusicStart()
    {
        yield return new WaitForSeconds(musicDelay);
        audio.enabled = true;
    }
}
