/*
 * Turns its object every frame to face the object handed to setGameObject, and does nothing until
 * one is set.
 */
using UnityEngine;

public class LookAtPersonage : MonoBehaviour
{
    private GameObject personage;

    void Update()
    {
        if (personage != null)
        {
            transform.LookAt(personage.transform);
        }
    }

    public void setGameObject(GameObject personage)
    {
        this.personage = personage;
    }
}
