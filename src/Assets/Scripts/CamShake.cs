/*
 * Shakes the camera by moving its local position toward random offsets, and fades its audio with
 * the shake strength. A coroutine picks a new offset every shakeRate seconds. Other scripts raise
 * the strength through SetAmount, which starts the coroutine from zero, and count shakers with
 * StartShake and StopShake. The last StopShake, or ResetWorms, stops it and recenters. The "b" key
 * toggles shaking by hand.
 */
using UnityEngine;
using System.Collections;

public class CamShake : MonoBehaviour {
    private Vector3 pos = Vector3.zero;
    public float shakeMultiplicator;
    private float shakeSpeed = 1f;
    public float shakeRate = 0.2f;
    public float maxShake = 0.35f;

    private bool shaking;
    public float maxAudioVolume = 0.8f;
    public float minAudioVolume = 0.05f;
    public float volumeChangeSpeed = 1f;

    private int worms;

	void Start () {
	
	}
	
	void Update () {
        if (Input.GetKeyDown("b")) {
            if (shaking) {
                shaking = false;
                StopCoroutine("Shake");
                pos = Vector3.zero;
            }
            else {
                shaking = true;
                StartCoroutine("Shake");
            }
        }
        transform.localPosition = Vector3.Slerp(
                                transform.localPosition,
                                pos,
                                shakeSpeed * Time.deltaTime
                            );

        // The target volume scales with strength, for example 0.5 * 0.8 = 0.4, and never drops
        // below minAudioVolume.
        float targetAudioVol = Mathf.Max(minAudioVolume, shakeMultiplicator * maxAudioVolume);
        audio.volume = Mathf.Lerp(audio.volume, targetAudioVol, volumeChangeSpeed * Time.deltaTime);

	}

    //Shakes the camera
    IEnumerator Shake()
    {
        while (true)
        {
            pos = (Vector3)Random.insideUnitCircle * maxShake * shakeMultiplicator;
            // Speed is distance divided by shakeRate, so the Slerp in Update roughly reaches one
            // offset before the next is picked.
            shakeSpeed = Vector3.Distance(transform.localPosition, pos) / shakeRate;

            yield return new WaitForSeconds(shakeRate);
        }
    }

    //Starts shaking
    public void StartShake() {
        worms++;
    }

    //Stops shaking
    public void StopShake()
    {
        worms--;
        // Uses <= so calls that push the count below zero still stop the shake.
        if (worms <= 0)
        {
            StopCoroutine("Shake");
            pos = Vector3.zero;
            shakeMultiplicator = 0f;
        }
    }

    //Sets the amount of shake
    public void SetAmount(float multiplicator) {
        // The strength only rises; lower values are ignored, and the coroutine starts only when
        // the strength was zero.
        if (multiplicator > shakeMultiplicator)
        {
            float wasValue = shakeMultiplicator;
            shakeMultiplicator = multiplicator;

            //Start shaking if wasn't before
            if (wasValue == 0)
                StartCoroutine("Shake");

        }
    }

    //Resets the shake herp
    public void ResetWorms()
    {
        worms = 0;
        StopCoroutine("Shake");
        pos = Vector3.zero;
        shakeMultiplicator = 0f;
    }
}
