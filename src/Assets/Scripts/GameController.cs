using UnityEngine;
using System.Collections;

/// <summary>
/// Level state machine: None → Start → FirstSpawn → Game → Complete. Dead leads to Complete so that
/// Repeat and Start keep working.
/// </summary>
public class GameController : MonoBehaviour {
    [HideInInspector]
    public static GameController singleton;

    private CamShake shakeScript;

    private enum StateCondition { None, Start, FirstSpawn, Game, Dead, Complete };
    public int numOfWorms;      //Current number of present worms
    public int totalSpawnedWorms;   //Current number of spawned worms

    public GUIText text;
    public GameState[] states;  //Current current level states
    public Transform wormsParent;   //Where to put worms
    public float spawnDelay = 3f;   //How long to wait til spawn new wave
    public GameObject wormPrefab;   //Worm prefab
    public float leftBorder = -50f; //Border where worms spawn in X axis from
    public float rightBorder = 50f; //Border where worms spawn in X axis to
    public float spawnY = -18f;      //In which height to spawn worms
    public Health healthScript;     //Player health script
    public string deadText; //What to say when player is dead

    public GameObject spearObject;  //The object that gives spear

    private int currentState;   //Current level state
    private StateCondition stateCondition;

    void Awake () {
        // Set in Awake so that other scripts' Start can already reach it.
        singleton = this;
    }
	
	void Start () {
        shakeScript = Camera.main.GetComponent<CamShake>();
        text.pixelOffset = new Vector2(Screen.width * 0.5f, Screen.height * 0.95f);
	}
	
	void Update () {
        //World is ne silent while worms die
        if (numOfWorms == 0)
            shakeScript.minAudioVolume = 0f;
        else
            shakeScript.minAudioVolume = GameSettings.singleton.minShakeVolume;

        //Check if any states left
        if (currentState >= states.Length)
            return;

        switch (stateCondition)
        {
            case StateCondition.None:
                InitState();

                // Waits here for "Start" with the level's intro text shown.
                stateCondition = StateCondition.Start;
                text.text = states[currentState].startText;
                text.enabled = true;
                spearObject.SetActive(states[currentState].giveSpear);
                break;

            case StateCondition.Start:
                if (Input.GetButtonDown("Start"))
                {
                    stateCondition = StateCondition.FirstSpawn;
                    text.enabled = false;
                    StartCoroutine(FirstSpawn());
                }
                break;

            // When fewer than minWormsPresent remain, this refills up to maxWormsPresent, capped
            // by totalWormsToSpawn. With min 2, max 4 and 1 present, it spawns 3.
            case StateCondition.Game:
                //Spawn new worms if needed to
                if(numOfWorms < states[currentState].minWormsPresent && totalSpawnedWorms < states[currentState].totalWormsToSpawn)
                    for(int i = numOfWorms; i < states[currentState].maxWormsPresent && totalSpawnedWorms < states[currentState].totalWormsToSpawn; i++)
                        SpawnWorm();

                //State completed - enough worms killed
                if (numOfWorms == 0 && totalSpawnedWorms >= states[currentState].totalWormsToSpawn) {
                    // Reached only once every worm for the level has been spawned and none remain.
                    text.text = states[currentState].completeText;
                    text.enabled = true;
                    stateCondition = StateCondition.Complete;
                }
                break;

            case StateCondition.Complete:
                //Repeat level
                if (Input.GetButtonDown("Repeat")) {
                    // Restarts the same state from scratch.
                    InitState();
                    stateCondition = StateCondition.FirstSpawn;
                    text.enabled = false;
                    StartCoroutine(FirstSpawn());
                }
                //Go next level
                if (Input.GetButtonDown("Start") && currentState < states.Length - 1)
                {
                    // Advances only if another state exists. The last state stays Complete.
                    currentState++;
                    stateCondition = StateCondition.None;
                }
                break;

            case StateCondition.Dead:
                // Shows the death text once, then hands over to Complete.
                text.text = deadText;
                text.enabled = true;
                stateCondition = StateCondition.Complete;
                break;

        }
	}

    private IEnumerator FirstSpawn()
    {
        // During this wait the condition is FirstSpawn, which Update ignores, so no input is
        // handled.
        yield return new WaitForSeconds(spawnDelay);

        //Spawns first wave of worms
        for(int i = 0; i < states[currentState].maxWormsPresent; i++)
            SpawnWorm();

        stateCondition = StateCondition.Game;
    }

    //Spawns a worm
    private void SpawnWorm()
    {
        Vector3 randomPos = new Vector3(Random.Range(leftBorder, rightBorder), spawnY, 0);
        GameObject wormObject = Instantiate(wormPrefab, randomPos, Quaternion.identity) as GameObject;
        wormObject.transform.parent = wormsParent;

        //Randomize parameters
        WormHead wormScript = wormObject.GetComponent<WormHead>();
        wormScript.speed = Random.Range(states[currentState].minWormSpeed, states[currentState].maxWormSpeed);
        // The int overload of Random.Range excludes its upper bound, hence +1 to include
        // maxNumSegments.
        wormScript.numSegments = Random.Range(states[currentState].minNumSegments, states[currentState].maxNumSegments + 1);
        // One health point per three segments, rounded down. 10 segments give 3, and 3 to 5
        // segments give 1.
        wormScript.health = Mathf.Floor(wormScript.numSegments / 3f);

        wormScript.minDelayTime = states[currentState].minWormWaitTime;
        wormScript.maxDelayTime = states[currentState].maxWormWaitTime;
        wormScript.chanceOfHealth = states[currentState].chanceOfHealth;

        // Both counters are raised only here. numOfWorms counts worms present, totalSpawnedWorms
        // counts all spawned this attempt.
        numOfWorms++;
        totalSpawnedWorms++;
    }

    //Resets state to initial values
    private void InitState()
    {
        numOfWorms = 0;
        totalSpawnedWorms = 0;
        text.enabled = false;
        healthScript.health = healthScript.max_health;

        shakeScript.ResetWorms();
        shakeScript.shakeMultiplicator = 0;

        // Worms below are cleared with DestroyImmediate, since a deferred Destroy would leave
        // childCount unchanged and the loop would never end.
        PlayerControl.singleton.Reset();

        //Clear all remaining worms
        while (wormsParent.childCount > 0)
            DestroyImmediate(wormsParent.GetChild(0).gameObject);
    }

    //Called when player dies
    public void Die()
    {
        // Only switches the state. Update shows the death text on the next frame.
        stateCondition = StateCondition.Dead;
    }
}
