/*
 * Relays a fire-button click to every listener added so far, in the order added; a listener added
 * twice is called twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireController : MonoBehaviour
{
    public interface OnFireCallbackListener
    {
        void OnClick();
    }

    private List<OnFireCallbackListener> listeners = new List<OnFireCallbackListener>();

    public void AddListener(OnFireCallbackListener listener)
    {
        listeners.Add(listener);
    }

    public void OnClick()
    {
        foreach (OnFireCallbackListener listener in listeners)
        {
            listener.OnClick();
        }
    }
}
