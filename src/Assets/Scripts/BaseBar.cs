/*
 * Lays out a row of GUI texture elements anchored to one screen corner and shows a whole number by
 * enabling only the first N of them. A subclass first sets element_width, delta_width and
 * element_height. It then calls Init, which allocates the array and computes the row origin, and
 * CreateElements, which places the elements from that origin, so Init must come first. After that
 * it calls UpdateElements with the count to show.
 */
using UnityEngine;

public class BaseBar : MonoBehaviour {

    public GameObject element_prefab;
    public enum StartPoint { bottom_left, bottom_right, upper_left, upper_right }
    public StartPoint start_point;
    public float indentation_x;
    public float indentation_y;
    public int max_elements;

    private float x;
    private float y;
    private GameObject[] elements;
    private int num_visible;

    protected float element_width;
    protected float delta_width;
    protected float element_height;


	void Start () {
	}

    //Initiates common values
    protected void Init() {
        // Every element is counted as visible, so the first UpdateElements call hides all those
        // past the requested count.
        elements = new GameObject[max_elements];
        num_visible = max_elements;
        switch (start_point)
        {
            case StartPoint.bottom_left:
                x = indentation_x;
                y = indentation_y;
                break;
            case StartPoint.bottom_right:
                // Right-anchored rows subtract the whole row width; for example, screen width 800,
                // indentation 10, width 16 and 4 elements gives x = 800 - 10 - 64 = 726.
                x = Screen.width - indentation_x - element_width * max_elements;
                y = indentation_y;
                break;
            case StartPoint.upper_left:
                x = indentation_x;
                // pixelInset y grows upward from the bottom, so upper rows subtract the element
                // height to stay on screen.
                y = Screen.height - indentation_y - element_height;
                break;
            case StartPoint.upper_right:
                x = Screen.width - indentation_x - element_width * max_elements;
                y = Screen.height - indentation_y - element_height;
                break;
        }
    }

    //Initiates GUI elements
    protected void CreateElements() {
        for (int i = 0; i < max_elements; i++) {
            elements[i] = Instantiate(element_prefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
            // Elements step by delta_width rather than element_width, so they overlap whenever
            // delta_width is smaller.
            elements[i].guiTexture.pixelInset = new Rect(x + i * delta_width, y, element_width, element_height);
            elements[i].transform.parent = transform;
        }
    }
	
	void Update () {
	}

    //Enables/disables elements to represent the integer in the bar
    protected void UpdateElements(int desired_visible) {
        // Only the elements between the old and new counts are toggled; going from 4 to 2 disables
        // indices 3 and 2, and going from 2 to 4 enables 2 and 3. desired_visible must stay within
        // 0..max_elements.
        if (num_visible != desired_visible) {
            if (num_visible > desired_visible) {
                for (int i = num_visible; i > desired_visible; i--) {
                    elements[i - 1].guiTexture.enabled = false;
                }
            }
            else {
                for (int i = num_visible; i < desired_visible; i++)
                {
                    elements[i].guiTexture.enabled = true;
                }
            }
        }
        num_visible = desired_visible;
    }
}
