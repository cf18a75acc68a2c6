/*
 * Shows sprite_bg on the attached UI Image, switching to sprite_bg_ipad when width/height is at
 * most 1.4333334 (for example 1024x768 gives 1.33).
 */
using UnityEngine;

public class BackGroundImage : MonoBehaviour
{
    [SerializeField]
    private Sprite sprite_bg;
    [SerializeField]
    private Sprite sprite_bg_ipad;

    void Start()
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().sprite = sprite_bg;
        if ((float)Screen.width / (float)Screen.height <= 1.4333334f)
        {
            gameObject.GetComponent<UnityEngine.UI.Image>().sprite = sprite_bg_ipad;
        }
    }
}
