/*
 * Scatters grass prefabs along the ground between leftBorder and rightBorder. Because it runs in
 * edit mode, ticking generate in the inspector triggers one Generate call on the next Update.
 * Generate steps along X by random gaps and casts a line straight down to find ground. At each hit
 * it places a prefab sunk by a random amount, never the same prefab twice in a row. Start converts
 * the pixel settings to units with unitsToPixel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrassEngine : MonoBehaviour {
    public float unitsToPixel;
    public float zValue = -0.1f;
    public float leftBorder;
    public float rightBorder;
    public float minPixelsDelta = 1f;
    public float maxPixelsDelta = 2f;
    public float maxPixelsHeightDelta = 2f;
    public float heightToCastFrom;
    public float castLength;
    public LayerMask groundMask;

    public float prefabWidth;
    public float prefabHeight;
    private float prefabHalfHeightUnits;
    private float minUnitsDelta;
    private float maxUnitsDelta;
    private float maxUnitsHeightDelta;

    public GameObject[] prefabs;
    public bool generate = false;

    private int prevPrefabIndex = -1;

	void Start () {
        minUnitsDelta = minPixelsDelta * unitsToPixel;
        maxUnitsDelta = maxPixelsDelta * unitsToPixel;
        maxUnitsHeightDelta = maxPixelsHeightDelta * unitsToPixel;
        // Half the height lifts the prefab centre so its base sits on the hit point; 16 px at 0.1
        // units per pixel gives 0.8 units.
        prefabHalfHeightUnits = prefabHeight * unitsToPixel * 0.5f; 
	}
	
	void Update () {
        if (generate) {
            generate = false;
            Generate();
        }
	}

    //Generates grass
    private  void Generate()
    {
        //Clear all generated grass
        if (!Application.isPlaying)
        {
            while (transform.childCount > 0)
                DestroyImmediate(transform.GetChild(0).gameObject);
        }

        prevPrefabIndex = -1;
        float startX = leftBorder + Random.Range(minUnitsDelta, maxUnitsDelta);
        int cycles = 0;

        while (startX < rightBorder)
        {
            //Cast a linecast to place a patch of grass
            Vector2 lineStart = new Vector2(startX, heightToCastFrom);
            Vector2 lineEnd = new Vector2(startX, heightToCastFrom - castLength);
            // The line runs from heightToCastFrom down by castLength and hits only groundMask
            // layers.
            RaycastHit2D hit = Physics2D.Linecast(lineStart, lineEnd, groundMask);

            //Check if collided with ground
            if (hit.transform != null)
            {
                //Create the patch
                Vector2 hitPoint = hit.point;
                // Sinks the patch up to maxUnitsHeightDelta below the surface so the tops are
                // uneven.
                float randomDelta = Random.Range(0, maxUnitsHeightDelta);
                Vector3 spawnPoint = new Vector3(startX, hitPoint.y + prefabHalfHeightUnits - randomDelta, zValue);
                int randomPrefab = GetPrefabIndex();
                GameObject grassObject = Instantiate(prefabs[randomPrefab], spawnPoint, Quaternion.identity) as GameObject;
                grassObject.transform.parent = transform;
            }

            //Generate distance for next patch to spawn
            startX += Random.Range(minUnitsDelta, maxUnitsDelta);

            //Sanity check
            cycles++;
            // The cap of 1000 patches ends the loop even when the gaps are zero or tiny.
            if (cycles > 1000)
                break;
        }
    }

    private int GetPrefabIndex()
    {
        int index;
        if (prevPrefabIndex == -1)
        {
            //Randomly choose an index
            index = Random.Range(0, prefabs.Length);
        }
        else
        {
            //Randomly choose an index different from previous
            index = Random.Range(0, prefabs.Length - 1);
            // Draws from one fewer index and skips past the previous one; with 3 prefabs and a
            // previous of 1, the draw 0..1 maps to 0 or 2.
            if (index >= prevPrefabIndex)
                index++;
        }
        prevPrefabIndex = index;
        return index;
    }

}
