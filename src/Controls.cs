/*
 * Declares the player's input actions and their default bindings. Movement and LookAround are
 * Value actions read as vectors; the rest are Buttons bound to one key or mouse button each. Each
 * Controls builds its own PlayerActions, and every action starts disabled, so a caller must Enable
 * an action before it reads or fires.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, as Unity generates them from the Input System's actions asset. Each
/// instance has its own actions on the shared devices.
/// </summary>
public class Controls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public class PlayerActions
    {
        public InputAction Movement { get; } = new InputAction("Movement", InputActionType.Value);
        public InputAction LookAround { get; } = new InputAction("LookAround", InputActionType.Value, "<Gamepad>/rightStick");
        public InputAction Sprint { get; } = new InputAction("Sprint", InputActionType.Button, "<Keyboard>/leftShift");
        public InputAction Jump { get; } = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
        public InputAction PrimaryClick { get; } = new InputAction("PrimaryClick", InputActionType.Button, "<Mouse>/leftButton");
        public InputAction ToggleGrid { get; } = new InputAction("ToggleGrid", InputActionType.Button, "<Keyboard>/g");
        public InputAction OpenMaterialsWindow { get; } = new InputAction("OpenMaterialsWindow", InputActionType.Button, "<Keyboard>/tab");
        public InputAction OpenBuildingWindow { get; } = new InputAction("OpenBuildingWindow", InputActionType.Button, "<Keyboard>/b");
        public InputAction Exit { get; } = new InputAction("Exit", InputActionType.Button, "<Keyboard>/escape");

        public PlayerActions()
        {
            // W, S, A and D feed up, down, left and right, so W alone reads (0, 1), and W with D
            // reads about (0.71, 0.71) after normalizing.
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            Movement.AddBinding("<Gamepad>/leftStick");
        }
    }
}
