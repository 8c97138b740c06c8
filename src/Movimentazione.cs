/*
 * Moves a Rigidbody from the input axes relative to the camera's heading, pushing with
 * acceleration and capping speed at velocità, or velocità plus 3 while Left Shift is held.
 */
using UnityEngine;

public class Movimentazione : MonoBehaviour
{
    public float velocità = 3f;
    private Rigidbody rb;
    private Camera cam;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        cam = Camera.main;
    }

    void FixedUpdate()
    {
        if(velocità > 0)
        {
            // Input is normalized before scaling, so diagonals are not faster; zeroing y keeps
            // camera pitch from pushing up or down.
            Vector3 direzione = cam.transform.localRotation * new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized * 100;
            direzione.y = 0;
            rb.AddForce(direzione, ForceMode.Acceleration);

            if (Input.GetKey(KeyCode.LeftShift))
                rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocità + 3f);
            else
                rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocità);
        }
    }
}
