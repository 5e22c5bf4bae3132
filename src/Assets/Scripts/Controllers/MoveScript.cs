/*
 * Moves the player's CharacterController by moveController's input each frame and keeps its own
 * death flag in step with moveController's. A new death there runs Fade, which darkens the screen.
 * A cleared one runs Restore, which puts back the capsule height saved in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoveScript : MonoBehaviour
{
    public MoveController moveController;
    public Image fadeImage;
    public float speedWalk = 4.0f;
    public float speedRun = 9.0f;
    public float speedScoped = 1.5f;
    private CharacterController controller;
    private float height;
    private bool isDead;
    private bool isScoped;

    public bool IsDead
    {
        get { return isDead; }
        set { isDead = value; }
    }

    void Start()
    {
        controller = GetComponent<CharacterController>();
        height = controller.height;
    }

    void Update()
    {
        // the spawners' KillPersonage()/Restore() set moveController.IsDead
        if (isDead && !moveController.IsDead)
        {
            Restore();
        }
        else if (!isDead && moveController.IsDead)
        {
            Fade();
        }
        if (isDead || moveController.IsDead)
        {
            return;
        }

        Vector2 input = moveController.InputDirection;
        Vector3 direction = new Vector3(input.x, 0, input.y);
        // Only inputs longer than 1 are shortened: (0, 0.5) still gives half speed, while (1, 1)
        // is cut to length 1.
        if (direction.magnitude > 1)
        {
            direction = direction.normalized;
        }

        // A scoped weapon gives speedScoped even with run held.
        float speed = speedWalk;
        if (isScoped)
        {
            speed = speedScoped;
        }
        else if (moveController.IsRun())
        {
            speed = speedRun;
        }

        // The input is turned by yaw only, so pitch never tilts movement; SimpleMove takes a speed
        // per second and applies gravity itself.
        controller.SimpleMove(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0) * direction * speed);
    }

    public void WeaponScoped(bool value)
    {
        isScoped = value;
    }

    public void Fade()
    {
        Debug.Log("hunter is down");
        isDead = true;
        moveController.IsDead = true;
        if (fadeImage != null)
        {
            StartCoroutine(FadeScreen());
        }
    }

    IEnumerator FadeScreen()
    {
        fadeImage.gameObject.SetActive(true);
        // Alpha rises by frame time until 0.8, which takes about 0.8 seconds, and the image then
        // stays at that darkness.
        for (float alpha = 0; alpha < 0.8f; alpha += Time.deltaTime)
        {
            fadeImage.color = new Color(0, 0, 0, alpha);
            yield return null;
        }
    }

    void Restore()
    {
        isDead = false;
        StopAllCoroutines();
        controller.height = height;
        if (fadeImage != null)
        {
            fadeImage.gameObject.SetActive(false);
        }
    }
}
