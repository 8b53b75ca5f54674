using UnityEngine;

//Does what says on tin
public class Destroyer : MonoBehaviour {
    public float delay = 1f;
    public bool destroyOnAwake = true;

    /// <summary>
    /// Destroys this object delay seconds after Start, and only if destroyOnAwake is set.
    /// </summary>
    void Start () {
        //Destroy the object
        if(destroyOnAwake)
            Destroy(gameObject, delay);
    }
	
	void Update () {
	
	}
}
