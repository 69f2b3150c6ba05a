/*
 * Moves a CharacterController horizontally from the movement input, relative to the object's
 * facing, at normal or sprint speed. Jump presses are forwarded to the GravityForCharController on
 * the same object. Falling below y = -100 puts the object back at the world origin.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private float speed;
    private CharacterController charController;

    private Controls controls;
    private UnityEngine.InputSystem.InputAction movement;
    private UnityEngine.InputSystem.InputAction sprint;

    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private float normalSpeed;
    [SerializeField]
    private float sprintSpeed;
    [SerializeField]
    private float jumpPower;

    private void Awake()
    {
        controls = new Controls();
        controls.Player.Jump.performed += ctx => DoJump();
    }

    private void OnEnable()
    {
        movement = controls.Player.Movement;
        movement.Enable();

        sprint = controls.Player.Sprint;
        sprint.Enable();

        controls.Player.Jump.Enable();
    }

    private void OnDisable()
    {
        movement.Disable();
        sprint.Disable();
        controls.Player.Jump.Disable();
    }

    void Start()
    {
        charController = GetComponent<CharacterController>();
    }

    void Update()
    {
        if (sprint.ReadValue<float>() == 1) // the means the sprint key is pressed
        {
            speed = sprintSpeed;
        }
        else
        {
            speed = normalSpeed;
        }

        float x = movement.ReadValue<Vector2>().x * speed;
        float z = movement.ReadValue<Vector2>().y * speed;

        // The constant -1 on y keeps a downward push into the ground. ClampMagnitude then caps the
        // whole vector at speed, e.g. speed 5 and full diagonal input give (5, -1, 5), length
        // about 7.14, scaled down to length 5.
        Vector3 move = new Vector3(x, -1, z);
        move = Vector3.ClampMagnitude(move, speed);

        move *= Time.deltaTime;
        move = transform.TransformDirection(move);
        charController.Move(move);

        if (transform.position.y < -100) // out of bounds protection
        {
            transform.position = new Vector3(0, 0, 0);
        }
    }

    private void DoJump()
    {
        GetComponent<GravityForCharController>().DoJump(jumpPower);
    }
}
