/*
 * Turns the object from combined mouse and controller look input, with the serialized axes
 * choosing the mode. X yaws the object about its own up axis, while Y keeps an accumulated pitch
 * clamped to [minAngle, maxAngle] and writes it to the local x angle. The cursor is locked and
 * hidden on start.
 */
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.Profiling;

public class MouseLook : MonoBehaviour
{
    private Controls controls;
    private UnityEngine.InputSystem.InputAction lookAroundController;

    [SerializeField]
    private RotationAxes axes;
    [SerializeField]
    private float mouseSensativityHor;
    [SerializeField]
    private float mouseSensativityVert;
    [SerializeField]
    private float controllerSensativityHor;
    [SerializeField]
    private float controllerSensativityVert;
    private float verticalRot;
    private float minAngle = -90f;
    private float maxAngle = 90f;

    [SerializeField]
    private enum RotationAxes
    {
        XAndY,
        X,
        Y
    }

    private void Awake()
    {
        controls = new Controls();
    }

    private void OnEnable()
    {
        // UIManager enables and disables this component when windows open and close, which turns
        // the look action on and off through these handlers.
        lookAroundController = controls.Player.LookAround;
        lookAroundController.Enable();
    }

    private void OnDisable()
    {
        lookAroundController.Disable();
    }

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        if (axes == RotationAxes.X)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * mouseSensativityHor + lookAroundController.ReadValue<Vector2>().x * controllerSensativityHor, 0);
        }
        else if (axes == RotationAxes.Y)
        {
            // Subtracting makes upward input lower the x angle, tilting up; e.g. verticalRot 85
            // with an input sum of -10 gives 95, which is clamped to 90.
            verticalRot -= Input.GetAxis("Mouse Y") * mouseSensativityVert + lookAroundController.ReadValue<Vector2>().y * controllerSensativityVert;
                verticalRot = Mathf.Clamp(verticalRot, minAngle, maxAngle);

            transform.localEulerAngles = new Vector3(verticalRot, transform.localEulerAngles.y, 0);
        }
    }
}
