using UnityEngine;

public class HealthBar : BaseBar {
    
    public Health playerHealth;

	void Start () {
        //Cache values
        element_width = element_prefab.guiTexture.pixelInset.width;
        // Elements overlap by half their width.
        delta_width = element_width / 2f;
        element_height = element_prefab.guiTexture.pixelInset.height;

        //Init texture values
        Init();
        CreateElements();
	}
	
	void Update () {
        //Get current health and update elements on bar
        int curHealth = (int) playerHealth.health;
        UpdateElements(curHealth);
	}
}
