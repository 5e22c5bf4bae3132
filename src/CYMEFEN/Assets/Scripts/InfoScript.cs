/*
 * Info button handler: it hides the menu canvas, shows the popup canvas, resumes the popup script,
 * then reports the click to Analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoScript : MonoBehaviour
{
    [SerializeField]
    public Canvas menu;
    [SerializeField]
    public Canvas popup;
    [SerializeField]
    public PopupClick popupScript;

    public void OnClick()
    {
        menu.gameObject.SetActive(false);
        popup.gameObject.SetActive(true);
        popupScript.Resume();
        Analytics.SendMessage(Analytics.MESSAGE_INFO_CLICK);
    }
}
