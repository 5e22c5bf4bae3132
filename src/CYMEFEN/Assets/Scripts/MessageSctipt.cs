/*
 * Opens the app's store page through the market scheme. If that call throws, it opens the web
 * store address instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageSctipt : MonoBehaviour
{
    public void OnClick()
    {
        try
        {
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }
        catch
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
        }     
    }
}
