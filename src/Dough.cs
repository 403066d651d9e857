/*
 * Holds the shared dough, shade and chip colors as statics and applies them to the dough sprites.
 * Colorize tints the dough material, derives doughColor2 as a darker shade, and gives every tk2d
 * sprite found the shared material. Awake must have run first, because Colorize reaches the scene
 * object through instance.
 */
using UnityEngine;

public class Dough : MonoBehaviour
{
    public static Color doughColor;
    public static Color doughColor2;
    public static Color chipColor;

    public static Dough instance { get; private set; }

    public Material doughMaterial;

	void Awake()
	{
        instance = this;
	}
	
	void Start()
	{
	    
	}

    public static void Colorize()
    {
        instance.doughMaterial.color = doughColor;
        tk2dSprite l_sprite;

        float l_multiplier = 0.75f;
        // doughColor2 is 75% of each channel with full alpha, e.g. (0.8, 0.6, 0.4) becomes (0.6,
        // 0.45, 0.3, 1).
        doughColor2.r = doughColor.r * l_multiplier;
        doughColor2.g = doughColor.g * l_multiplier;
        doughColor2.b = doughColor.b * l_multiplier;
        doughColor2.a = 1f;

        // Only sprites named exactly "Chip" that are direct children of "Chips" get chipColor;
        // when "Chips" is absent this step is skipped.
        Transform l_chipsTransform = instance.gameObject.transform.FindChild("Chips");
        GameObject l_chips = l_chipsTransform != null ? l_chipsTransform.gameObject : null;
        if (l_chips != null)
        {
            foreach (Transform l_child in l_chips.transform)
            {
                if (l_child.name == "Chip")
                {
                    l_sprite = l_child.transform.GetComponent<tk2dSprite>();
                    if (l_sprite != null)
                    {
                        l_sprite.renderer.material = instance.doughMaterial;
                        l_sprite.color = chipColor;
                    }
                }
            }
        }

        // Direct children whose names contain "Dough" get doughColor, and their own direct "Chip"
        // children get chipColor.
        foreach (Transform l_child in instance.transform)
        {
            if (l_child.name.Contains("Dough") == true)
            {
                l_sprite = l_child.transform.GetComponent<tk2dSprite>();

                if (l_sprite != null)
                {
                    l_sprite.renderer.material = instance.doughMaterial;
                    l_sprite.color = doughColor;
                }

                foreach (Transform l_subChild in l_child.transform)
                {
                    if (l_subChild.name == "Chip")
                    {
                        l_sprite = l_subChild.transform.GetComponent<tk2dSprite>();

                        if (l_sprite != null)
                        {
                            l_sprite.renderer.material = instance.doughMaterial;
                            l_sprite.color = chipColor;
                        }
                    }
                }
            }
        }
    }
}
