/*
 * Keeps an orthographic top-down camera over the player for a minimap and toggles it between a
 * corner view and a whole-terrain view. In every LateUpdate, while the map is not enlarged, it
 * places the camera 2×distance above the player and clamps x and z so the view stays over the
 * terrain. ScaleMap swaps the two canvases' sorting orders, moves and resizes the camera view and
 * the map image, then flips the shared isScale flag that LateUpdate reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapCamera : MonoBehaviour
{
    /// <summary>
    /// Doubled for the camera height, the orthographic size and the edge margin: 250 gives 500
    /// units of each.
    /// </summary>
    public float distance = 250f;
    public GameObject myPersonage;
    public float terrainWidth;
    public float terraineHeight;

    private float height;
    private float width;
    public Canvas interfaceCanvas;
    public Canvas canvas;
    public Image background;
    public RawImage map;
    bool isScale;
    Camera camera;
    bool usedMinimap;

    // Start is called before the first frame update
    void Start()
    {

        // The canvas pixel size is read once, so later resolution changes don't resize the map
        // layouts.
        width = canvas.transform.GetComponent<Canvas>().pixelRect.width;
        height = canvas.transform.GetComponent<Canvas>().pixelRect.height;

        camera = transform.GetComponent<Camera>();
        camera.orthographicSize = distance * 2f;
    }

    void LateUpdate()
    {
        // Example: with terrainWidth 2000 and distance 250, x is held within 500..1500, so a
        // player at x = 100 still leaves the camera at x = 500.
        if (!isScale)
        {
            Vector3 temp = myPersonage.transform.position + Vector3.up * distance * 2f;

            if (temp.x <= distance * 2f)
            {
                temp = new Vector3(distance * 2f, temp.y, temp.z);
                transform.position = temp;
            }
            if (temp.x >= terrainWidth - distance * 2f)
            {
                temp = new Vector3(terrainWidth - distance * 2, temp.y, temp.z);
                transform.position = temp;
            }
            if (temp.z <= distance * 2f)
            {
                temp = new Vector3(temp.x, temp.y, distance * 2f);
                transform.position = temp;
            }
            if (temp.z >= terraineHeight - distance * 2f)
            {
                temp = new Vector3(temp.x, temp.y, terraineHeight - distance * 2f);
                transform.position = temp;
            }
            transform.position = temp;
        }
    }

    /// <summary>
    /// Reports minimap use to analytics once and guards it with a PlayerPrefs flag.
    /// </summary>
    public void ScaleMap()
    {
        if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_MINIMAP))
        {
            Analytics.SendMessage(Analytics.MESSAGE_USED_MINIMAP);
            PlayerPrefs.SetInt(Global.PARAMETER_USED_MINIMAP, 1);
        }

        if (!isScale)
        {
            canvas.sortingOrder = 1;
            interfaceCanvas.sortingOrder = 0;
            // LateUpdate skips repositioning while isScale is true, so the camera stays centred
            // here. The orthographic size is half the larger terrain side, so a 2000×1000 terrain
            // gives 1000.
            transform.GetComponent<Camera>().transform.position = new Vector3(terrainWidth / 2f, distance * 2f, terraineHeight / 2f);
            camera.orthographicSize = Mathf.Max(terrainWidth, terraineHeight) / 2f;
            background.transform.position = new Vector3(width / 2f, height / 2f, 0f);
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(height, height);
            map.GetComponent<RectTransform>().sizeDelta = new Vector2(height, height);
        }
        else
        {
            canvas.sortingOrder = 0;
            interfaceCanvas.sortingOrder = 1;
            camera.orthographicSize = distance * 2f;
            // Restores a square 40% of the canvas height, inset 20 px from the top-left corner.
            // For height 1000, that is 400 px centred at (220, 780).
            background.transform.position = new Vector3((height * 0.4f / 2f) + 20f, height - ((height * 0.4f / 2f) + 20f), 0f);
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(height * 0.4f, height * 0.4f);
            map.GetComponent<RectTransform>().sizeDelta = new Vector2(height * 0.4f, height * 0.4f);
        }
        isScale = !isScale;
    }
}
