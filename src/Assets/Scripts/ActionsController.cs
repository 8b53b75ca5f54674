using UnityEngine;

/// <summary>
/// Each frame this aims the held item with the vertical axis, shows an arrow for a rock, orients a
/// spear, and on "Use" throws the rock or starts a spear thrust.
/// </summary>
public class ActionsController : MonoBehaviour {

    public Transform throwPoint;    //The point to throw from
    public Transform arrow;         //The arrow object
    public float arrowOffset = 1f;  //Arrow offset from throwing point
    public GameObject rockPrefab;   //The rock prefab
    public PlayerControl controlScript; //Script that controls the player's movements
    public Inventory inventoryScript;   //Script that handles items

    public float throwForce = 1f;   //Throw force to apply to the rock

    /// <summary>
    /// minAimAngle is the upper bound of the clamp and maxAimAngle the lower one, because
    /// Mathf.Clamp below takes them in that order.
    /// </summary>
    public float minAimAngle = 80f; //Maximum angle
    public float maxAimAngle = -80f; //Minimum angle
    public float minAimAngleRads;
    public float maxAimAngleRads;
    public float angleChangeSpeed = 1f; //Aiming change speed
    public float aimAngle;          //Current aiming angle

    public float delayBetweenThrusts = 0.2f; //Delay between spear thrusts

    public float thrustTime = 0.19f; //For how long does spear kill its target
    public float swingAngleChangeSpeed = 20f;

    private float lastThrustTime;



    /// <summary>
    /// Converts the degree limits to radians once, e.g. 80° gives about 1.396 rad.
    /// </summary>
    void Start () {
        //Cache angles in radians
        minAimAngleRads = minAimAngle * Mathf.PI / 180f;
        maxAimAngleRads = maxAimAngle * Mathf.PI / 180f;
    }
	

	void Update () {
        if (!PlayerControl.singleton.canMove)
            return;

        Item currentItem = inventoryScript.currentItem;

        //While trusting a spear
        if (currentItem != null && currentItem.GetName() == "Spear" && ((SpearItem)currentItem).thrusting)
        {
            //Swing it quickly around
            aimAngle -= swingAngleChangeSpeed * Time.deltaTime;
            // Keeps the swinging angle in [0, 2π). For example, -0.1 becomes about 6.18.
            if (aimAngle < 0f)
                aimAngle = 2f * Mathf.PI + aimAngle;
        }
        else
        {
            //Update angle
            float axisValue = Input.GetAxis("Vertical");
            // Squaring keeps the sign but slows small stick movements, e.g. 0.5 becomes 0.25, for
            // finer aiming.
            axisValue *= Mathf.Abs(axisValue);
            // An angle left high by a spear swing is shifted down by 2π once it exceeds π +
            // maxAimAngleRads (about 1.75 rad at -80°), so 5.5 becomes about -0.78 and lands
            // inside the clamp.
            aimAngle += axisValue * angleChangeSpeed * Time.deltaTime;

            //Clamp angle in [0;2Pi]
            if (aimAngle > Mathf.PI + maxAimAngleRads)
                aimAngle = aimAngle - 2f * Mathf.PI;

            //Clamp angle in [minAngle; maxAngle]
            aimAngle = Mathf.Clamp(aimAngle, maxAimAngleRads, minAimAngleRads);

        }

        //Compute throwing direction
        Vector3 throwDirection = new Vector3(Mathf.Cos(aimAngle), 
                                             Mathf.Sin(aimAngle), 
                                             0);
        // Mirrors x by the facing sign, so the aim angle is relative to the way the character
        // faces.
        throwDirection.x *= transform.localScale.x;

        if (currentItem != null && currentItem.GetName() == "Rock") {
            //Display the arrow
            arrow.gameObject.SetActive(true);
            arrow.position = throwPoint.position + throwDirection * arrowOffset;
            Quaternion arrowRotation = Quaternion.FromToRotation(Vector3.right, throwDirection);
            arrow.rotation = arrowRotation;
        }
        else
            arrow.gameObject.SetActive(false);

        if (currentItem != null && currentItem.GetName() == "Spear")
        {
            //Orient the spear
            Quaternion spearRotation = Quaternion.FromToRotation(transform.localScale.x * Vector3.right, throwDirection);
            SpearItem spearScript = (SpearItem)currentItem;
            spearScript.transform.rotation = spearRotation;
        }

        //Check if trying to use/throw
        if (Input.GetButtonDown("Use"))
        {
            //nothing is equipped
            if (currentItem == null)
                return;

            if (currentItem.GetName() == "Rock")
            {
                //Throw the rock
                RockItem scriptRock = (RockItem)currentItem;
                // The hold point must be cleared first, or Item.Update would snap the rock back to
                // the hand next frame.
                scriptRock.UnsetHoldPoint();

                Vector3 rockPos = throwPoint.position;
                // Keeps the rock's own z so its draw order does not change.
                rockPos.z = scriptRock.transform.position.z;
                scriptRock.transform.position = rockPos;
                // RemoveItem re-enables the collider and makes the rigidbody non-kinematic, so it
                // has to run before AddForce.
                inventoryScript.RemoveItem();

                // Turns the player to face the throw direction.
                if (throwDirection.x * controlScript.transform.localScale.x < 0)
                    controlScript.Flip();

                scriptRock.hitWorm = false;
                GetComponent<Animator>().SetTrigger("Throw");

                scriptRock.rigidbody2D.AddForce(throwDirection * throwForce);
            }
            else if (currentItem.GetName() == "Spear" && Time.time > lastThrustTime + delayBetweenThrusts)
            {
                //Thrust the spear
                lastThrustTime = Time.time;
                GetComponent<Animator>().SetTrigger("Thrust");
            }
        }

        //Reset thrusting
        //Spear thrusts for thrustTime sec and has a delay
        if (currentItem != null && currentItem.GetName() == "Spear")
        {
            SpearItem spearScript = (SpearItem)currentItem;
            // Thrusting is true only for thrustTime after the last thrust. With 0.19 below the 0.2
            // delay, one thrust ends before the next can start.
            if (Time.time > lastThrustTime + thrustTime)
                spearScript.thrusting = false;
            else
                spearScript.thrusting = true;
        }
	}









}
