/*
 * Steps the camera's field of view by 5 degrees per click of two child buttons and shows the step
 * count in a child text. Start must run first to find the children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomController : MonoBehaviour
{
    private Button zoomUp;
    private Button zoomDown;
    private Text zoomCount;
    public Camera mainCamera;
    private float scopedFov = 5f;
    private float normalFov = 15f;
    private int zoomSize { set; get; }

    private void Start()
    {
        // Children must be ordered text, up button, then down button.
        zoomCount = transform.GetChild(0).GetComponent<Text>();
        zoomUp = transform.GetChild(1).GetComponent<Button>();
        zoomDown = transform.GetChild(2).GetComponent<Button>();
        zoomUp.onClick.AddListener(clickUp);
        zoomDown.onClick.AddListener(clickDown);
        zoomSize = 0;
        normalFov = mainCamera.fieldOfView;

    }

    private void clickUp()
    {
        if (zoomSize < 9)//To get the upper zoom
        {
            zoomSize++;
            zoomCount.text = zoomSize.ToString();
            // At the cap of 9 steps the view is 45 degrees narrower, so 60 becomes 15.
            mainCamera.fieldOfView -= scopedFov;
        }

    }

    private void clickDown()
    {
        if (zoomSize > 0) //To get the lower zoom
        {
            zoomSize--;
            zoomCount.text = zoomSize.ToString();
            mainCamera.fieldOfView += scopedFov;
        }

    }
}
