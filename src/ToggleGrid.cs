/*
 * Shows the object's MeshRenderer at start and flips its visibility each time the ToggleGrid input
 * action is performed, through an input instance enabled and disabled with this component.
 */
using UnityEngine;

public class ToggleGrid : MonoBehaviour
{
    private Controls controls;

    private void ToggleTheGrid()
    {
        gameObject.GetComponent<MeshRenderer>().enabled = !GetComponent<MeshRenderer>().enabled;
    }

    private void Awake()
    {
        controls = new Controls();
        controls.Player.ToggleGrid.performed += ctx => ToggleTheGrid();
    }

    private void OnEnable()
    {
        controls.Player.ToggleGrid.Enable();
    }

    private void OnDisable()
    {
        controls.Player.ToggleGrid.Disable();
    }

    void Start()
    {
        gameObject.GetComponent<MeshRenderer>().enabled = true;
    }
}
