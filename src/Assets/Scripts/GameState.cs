using UnityEngine;

/// <summary>
/// One level's settings, read by GameController through its states array.
/// </summary>
public class GameState : MonoBehaviour {

    public string startText;
    public string completeText;

    public int totalWormsToSpawn = 1;    //Total number of worms to spawn on level
    public int maxWormsPresent = 1;      //How many worms maximum must be present at a time
    /// <summary>
    /// A refill happens only below this count and fills up to maxWormsPresent.
    /// </summary>
    public int minWormsPresent = 1;      //When to spawn new wave of worms

    public float minWormSpeed = 5f;      //Min worm speed
    public float maxWormSpeed = 5f;      //Max worn speed
    public int minNumSegments = 3;       //Min number segments of a worm
    /// <summary>
    /// Inclusive: GameController adds 1 for the exclusive int Random.Range.
    /// </summary>
    public int maxNumSegments = 10;      //Max number of segments of a worm
    public float minWormWaitTime = 2f;   //Min time for worm to wait after Y change
    public float maxWormWaitTime = 6f;   //Max time to wait
    public float chanceOfHealth;         //Chance of heal when worm stops
    public float chanceOfAmmo;           //Chance of ammo when worm stop
    public bool giveSpear = false;

    void Start () {
	
	}
	
	void Update () {
	
	}
}
