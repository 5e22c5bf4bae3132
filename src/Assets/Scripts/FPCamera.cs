/*
 * First-person look: joystick input turns this object in yaw and its first child, the camera, in
 * pitch, from the accumulated angles rotationX and rotationY. The joystick is cleared every frame.
 * After RotateAfterDie the input is dropped, and both transforms ease towards a level view at the
 * given heading.
 */
using UnityEngine;

public class FPCamera : MonoBehaviour
{
    public UncertrainJoystick joystick;
    public float sensitivityX = 1.0f;
    public float sensitivityY = 1.0f;
    public float minimumY = -60.0f;
    public float maximumY = 60.0f;
    public float speedRotateAfterDie = 3.0f;
    private Transform cameraTransform;
    private float rotationX;
    private float rotationY;
    private bool isDead;

    public bool IsDead
    {
        get { return isDead; }
        set { isDead = value; }
    }

    void Start()
    {
        cameraTransform = transform.GetChild(0);
        rotationX = transform.rotation.eulerAngles.y;
        float pitch = cameraTransform.rotation.eulerAngles.x;
        // Euler pitch comes as 0..360, so it is mapped to -180..180 and negated for rotationY: a
        // pitch of 350 gives rotationY 10.
        rotationY = -(pitch > 180 ? pitch - 360 : pitch);
    }

    void Update()
    {
        Vector3 direction = joystick.inputDirection;
        joystick.Clear();

        if (isDead)
        {
            // With t = 3 × 1/30 = 0.1, each frame closes about a tenth of the remaining gap.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, rotationX, 0), speedRotateAfterDie * Time.deltaTime);
            cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, Quaternion.Euler(-rotationY, rotationX, 0), speedRotateAfterDie * Time.deltaTime);
            return;
        }

        rotationX += direction.x * sensitivityX;
        rotationY = Mathf.Clamp(rotationY + direction.z * sensitivityY, minimumY, maximumY);
        transform.rotation = Quaternion.Euler(0, rotationX, 0);
        cameraTransform.rotation = Quaternion.Euler(-rotationY, rotationX, 0);
    }

    public void RotateAfterDie(Quaternion rotation)
    {
        isDead = true;
        rotationX = rotation.eulerAngles.y;
        rotationY = 0;
    }
}
