/*
 * On Start, sizes and places the menu's children from the canvas pixel size. It reaches them by
 * fixed child index, so the hierarchy order must match: index 0 is an Image and indices 5 to 9 are
 * Buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalableMenuScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float width, height;

        // Sizes follow the screen in pixels. For example, 1080x1920 gives a bar 540 wide and about
        // 188 tall.
        width = transform.GetComponent<Canvas>().pixelRect.width;
        height = transform.GetComponent<Canvas>().pixelRect.height;

        RectTransform buttonMenuRectTransform = transform.GetChild(0).GetComponent<Image>().gameObject.transform as RectTransform;
        buttonMenuRectTransform.sizeDelta = new Vector2(width * 0.5f, height * 0.098f);

        //go to menu/loading button
        RectTransform goToMenuButton = transform.GetChild(5).GetComponent<Button>().gameObject.transform as RectTransform;
        goToMenuButton.sizeDelta = new Vector2(width * 0.156f, height * 0.084f);

        //settings
        RectTransform settingsButton = transform.GetChild(6).GetComponent<Button>().gameObject.transform as RectTransform;
        // Square buttons are 10% of height with a margin of three quarters of a button. At height
        // 1000, settings is 100 px at (-75,-75). The z value is dropped.
        settingsButton.anchoredPosition = new Vector3(-(height * 0.1f / 4f * 3f), -(height * 0.1f / 4f * 3f), 0f);
        settingsButton.sizeDelta = new Vector2(height * 0.1f, height * 0.1f);

        //info
        RectTransform infoButton = transform.GetChild(7).GetComponent<Button>().gameObject.transform as RectTransform;
        // Info sits two button widths left of settings: at height 1000, x = -(75 + 200) = -275.
        infoButton.anchoredPosition = new Vector3(-(height * 0.1f / 4f * 3f + height * 0.1f * 2), -(height * 0.1f / 4f * 3f), 0f);
        infoButton.sizeDelta = new Vector2(height * 0.1f, height * 0.1f);

        //mute
        RectTransform muteButton = transform.GetChild(8).GetComponent<Button>().gameObject.transform as RectTransform;
        // Mute and map mirror settings and info with positive x: 75 and 275 at height 1000.
        muteButton.anchoredPosition = new Vector3(height * 0.1f / 4f * 3f, -(height * 0.1f / 4f * 3f), 0f);
        muteButton.sizeDelta = new Vector2(height * 0.1f, height * 0.1f);

        //minimap
        RectTransform mapButton = transform.GetChild(9).GetComponent<Button>().gameObject.transform as RectTransform;
        mapButton.anchoredPosition = new Vector3(height * 0.1f / 4f * 3f + height * 0.1f * 2, -(height * 0.1f / 4f * 3f), 0f);
        mapButton.sizeDelta = new Vector2(height * 0.1f, height * 0.1f);
    }
}
