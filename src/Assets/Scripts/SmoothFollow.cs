using UnityEngine;

public class SmoothFollow : MonoBehaviour
{

    public float yPos;
    public float zPos = -10f;
    public float leftBorder = -50f;
    public float rightBorder = 50f;

    public Transform target;            // The target object to follow
    Transform transformCached;            // Because accessing the components transform variable is much slower

    void Awake()
    {
        transformCached = gameObject.transform;
    }

    // It's best to use Lateupdate for cameras so you don't get any bumps or weird stuff
    public void LateUpdate()
    {
        // Only x follows the target, clamped to the borders; y and z stay fixed. A target at x =
        // 60 keeps the camera at 50.
        float x = Mathf.Clamp(target.position.x, leftBorder, rightBorder);
        transformCached.position = new Vector3(x, yPos, zPos);
    }

}
