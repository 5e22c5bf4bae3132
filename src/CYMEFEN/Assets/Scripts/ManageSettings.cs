/*
 * Shows only the screen at the given index and hides the others; an index outside the array hides
 * them all.
 */
using UnityEngine;

public class ManageSettings : MonoBehaviour
{
    public GameObject[] screens;

    public void SetScreen(int index)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].SetActive(i == index);
        }
    }
}
