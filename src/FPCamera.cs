/*
 * Turns the object with the mouse in first-person style: each frame the raw mouse axes push a
 * target yaw and pitch, pitch is clamped between vMinAngle and vMaxAngle, and the rotation eases
 * toward that target. Escape quits the application unless StartMenu reports the credits open.
 */
using System;
using UnityEngine;

public class FPCamera : MonoBehaviour
{
    private Vector3 Angle;
    public string mouseX = "Mouse X";
    public string mouseY = "Mouse Y";
    [Header("Rotazione Camera")]
    [Range(0.1f, 2f)] public float vSensibility = 1f;
    [Range(0.1f, 2f)] public float hSensibility = 1f;
    public float vMaxAngle = 15f;
    public float vMinAngle = -15f;
    public float rotationLerp;

    void Start()
    {
        Angle = transform.rotation.eulerAngles;
    }

    void LateUpdate()
    {
        if (!StartMenu.creditsOpen)
            if (Input.GetKeyDown(KeyCode.Escape))
                Application.Quit();

        float time = Time.smoothDeltaTime;
        float MouseX = Input.GetAxisRaw(mouseX);
        float MouseY = Input.GetAxisRaw(mouseY);

        if (MouseX != 0)
            Angle.y += hSensibility * MouseX * 50 * time;

        if (MouseY != 0)
        {
            Angle.x -= vSensibility * MouseY * 50 * time;
            Angle.x = Mathf.Clamp(Angle.x, vMinAngle, vMaxAngle);
        }

        // The slerp weight is rotationLerp times frame time, e.g. 10 × 0.016 moves 16% of the way
        // each frame.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(Angle), rotationLerp * time);
    }
}
