/*
 * Opens and closes the materials, building and pause windows from input actions. While the
 * building window or pause menu is open, the cursor is unlocked and the listed MouseLook
 * components are disabled. Pausing also hides the materials and money readouts and tells the
 * AppManager on the same object to pause, and unpausing restores them. The Exit action closes the
 * innermost open state first.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private Controls controls;
    [SerializeField]
    private GameObject materialsWindow;
    [SerializeField]
    private GameObject buildingWindow;
    [SerializeField]
    private GameObject pauseMenu;
    [SerializeField]
    private GameObject moneyReadout;
    [SerializeField]
    private MouseLook[] mouseLookInstances;
    [SerializeField]
    private BuildingManager buildingManager;
    private AppManager appManager;
    /// <summary>
    /// Records whether the materials window was open when the pause menu opened, so unpausing
    /// returns it to that state instead of always showing it.
    /// </summary>
    bool materialsReadoutOpenBeforePause = true;

    private void EnableMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        foreach (var instance in mouseLookInstances)
        {
            instance.enabled = false;
        }
    }

    private void DisableMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        foreach (var instance in mouseLookInstances)
        {
            instance.enabled = true;
        }
    }

    void Start()
    {
        materialsWindow.SetActive(true);
        buildingWindow.SetActive(false);
        // The initial layout shows only the materials window.
        pauseMenu.SetActive(false);
    }

    private void ToggleMaterialsUI()
    {
        materialsWindow.SetActive(!materialsWindow.activeSelf);
    }

    public void ToggleBuildingUI()
    {
        buildingWindow.SetActive(!buildingWindow.activeSelf);

        if (buildingWindow.activeSelf) // to indicate that buildingWindow has been toggled to active
        {
            EnableMouse();
            // Opening the building window also leaves build mode.
            buildingManager.ExitBuildMode();
        }
        else
        {
            DisableMouse();
        }
    }

    public void TogglePauseMenu()
    {
        pauseMenu.SetActive(!pauseMenu.activeSelf);

        if (pauseMenu.activeSelf)
        {
            EnableMouse();
            materialsReadoutOpenBeforePause = materialsWindow.activeSelf;
            materialsWindow.SetActive(false);
            moneyReadout.SetActive(false);
            appManager.SetPauseState(true);
        }
        else
        {
            DisableMouse(); // assumption should be made that if mouse is active, pause menu isnt
            materialsWindow.SetActive(materialsReadoutOpenBeforePause);
            moneyReadout.SetActive(true);
            appManager.SetPauseState(false);
        }

    }

    private void Exit()
    {
        // Priority order: leave build mode if active, else close an open building window, else
        // toggle the pause menu; one press handles only one of these.
        if (buildingManager.inBuildMode)
        {
            buildingManager.ExitBuildMode();
        }
        else if (buildingWindow.activeSelf)
        {
            DisableMouse();
            buildingWindow.SetActive(false);
        }
        else
        {
            TogglePauseMenu();
        }
    }

    private void Awake()
    {
        controls = new Controls();
        controls.Player.OpenMaterialsWindow.performed += ctx => ToggleMaterialsUI();
        controls.Player.OpenBuildingWindow.performed += ctx => ToggleBuildingUI();
        controls.Player.Exit.performed += ctx => Exit();
        // AppManager must sit on this same object, since TogglePauseMenu calls it on every toggle.
        appManager = GetComponent<AppManager>();
    }

    private void OnEnable()
    {
        controls.Player.OpenMaterialsWindow.Enable();

        controls.Player.OpenBuildingWindow.Enable();

        controls.Player.Exit.Enable();
    }

    private void OnDisable()
    {
        controls.Player.OpenMaterialsWindow.Disable();
        controls.Player.OpenBuildingWindow.Disable();
        controls.Player.Exit.Disable();
    }
}
