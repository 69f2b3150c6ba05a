/*
 * Applies vertical motion to a CharacterController each frame. While airborne it accelerates
 * downward, while grounded it adds a jump impulse set by DoJump, and otherwise it holds a small
 * downward speed, then moves the object by that speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GravityForCharController : MonoBehaviour
{
    [SerializeField]
    private float gravity = -9.8f;
    private float gravityTune = 3f;
    public float vertSpeed;
    private float deltaVertSpeed;
    private CharacterController charController;

    void Start()
    {
        charController = GetComponent<CharacterController>();
    }

    void Update()
    {
        if (!charController.isGrounded)
        {
            // Effective acceleration is gravity times gravityTune; with the defaults that is -9.8
            // * 3 = -29.4 units per second squared.
            vertSpeed += (gravity * gravityTune) * Time.deltaTime; // acceleration
        }
        else if (deltaVertSpeed > 0)
        {
            vertSpeed += deltaVertSpeed;
        }
        else
        {
            vertSpeed = -1; // needs to not be exactly 0 for isGrounded to register
        }

        Vector3 move = new Vector3(0, vertSpeed, 0);
        move *= Time.deltaTime;

        move = transform.TransformDirection(move);
        charController.Move(move);
    }

    public void DoJump(float jumpPower)
    {
        deltaVertSpeed = jumpPower;
        StartCoroutine(ResetJump());
    }

    private IEnumerator ResetJump()
    {
        yield return new WaitForSeconds(Time.deltaTime);
        deltaVertSpeed = 0;
    }
}
