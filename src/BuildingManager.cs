/*
 * Runs building placement. Build toggles the building UI, casts a ray from the screen centre and
 * spawns a preview cursor where it hits, then starts a coroutine. Each frame the coroutine moves
 * the cursor under the screen centre. When bounds checking is on, it snaps the cursor to the map
 * grid. It tints the cursor by whether its CollisionHandler reports contacts. On a primary click
 * with enough Money, it spawns the chosen prefab and charges its cost. The loop runs until
 * ExitBuildMode clears inBuildMode and destroys the cursor. Costs, sizes and the switch all key on
 * the same type strings.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class BuildingManager : MonoBehaviour
{
    [SerializeField]
    private GameObject buildingCursorPrefab;
    [SerializeField]
    private GameObject wheatFarm;
    [SerializeField]
    private GameObject flourMill;
    [SerializeField]
    private GameObject baker;
    [SerializeField]
    private GameObject well;
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private UIManager uiManager;
    [SerializeField]
    private MaterialsController materialsController;
    [SerializeField]
    private MapController mapController;

    [SerializeField]
    private TMP_Text wheatFarmPrice;
    [SerializeField]
    private TMP_Text flourMillPrice;
    [SerializeField]
    private TMP_Text bakerPrice;
    [SerializeField]
    private TMP_Text wellPrice;

    [SerializeField]
    private bool checkForBuildBounds;
    [SerializeField]
    private bool checkForClipping;

    /// <summary>
    /// Price in Money for each building type. Awake also writes these prices into the labels, so
    /// changing a cost here changes what the UI shows.
    /// </summary>
    public Dictionary<string, int> buildingCosts;
    /// <summary>
    /// Footprint in world units, x by z, for each type. The cursor scale divides these by 10, so a
    /// 30 by 30 WheatFarm gives scale 3 by 3.
    /// </summary>
    public Dictionary<string, Vector2> buildingSizes;

    [SerializeField]
    private Material noClipMaterial;
    [SerializeField]
    private Material clipMaterial;

    private Controls controls;
    private InputAction click;
    private GameObject buildingCursor;
    /// <summary>
    /// Updated only on frames where the raycast hits; otherwise the last value is kept for the
    /// click check.
    /// </summary>
    private bool isColliding;

    public bool inBuildMode = false;

    void Awake()
    {
        controls = new Controls();
        buildingCosts = new Dictionary<string, int>
        {
            { "WheatFarm", 20 },
            { "FlourMill", 50 },
            { "Well", 300 },
            { "Baker", 500 },
        };

        buildingSizes = new Dictionary<string, Vector2>
        {
            { "WheatFarm", new Vector2(30, 30) },
            { "FlourMill", new Vector2(20, 10) },
            { "Well", new Vector2(10, 10) },
            { "Baker", new Vector2(20, 20) }
        };

        wheatFarmPrice.text = "£" + buildingCosts["WheatFarm"].ToString();
        flourMillPrice.text = "£" + buildingCosts["FlourMill"].ToString();
        bakerPrice.text = "£" + buildingCosts["Baker"].ToString();
        wellPrice.text = "£" + buildingCosts["Well"].ToString();
    }

    void OnEnable()
    {
        // Unity runs Awake before OnEnable, so controls already exists here.
        click = controls.Player.PrimaryClick;
        click.Enable();
    }
    void OnDisable()
    {
        click.Disable();
    }

    public void Build(string buildingType)
    {
        if (!inBuildMode)
        {
            uiManager.ToggleBuildingUI();
            // Screen centre in pixels. The cursor follows where the camera's centre ray meets a
            // collider, not the mouse.
            Vector3 cursorPos = new Vector3(cam.pixelWidth / 2, cam.pixelHeight / 2, 0);
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(cursorPos), out hit))
            {
                inBuildMode = true;
                buildingCursor = Instantiate(buildingCursorPrefab, hit.point, Quaternion.identity);
                // Build does nothing while inBuildMode is set, so repeated calls start no second
                // cursor or loop.
                StartCoroutine(waitForClick(buildingCursor, buildingType));
            }
        }
    }

    IEnumerator waitForClick(GameObject buildingCursor, string buildingType)
    {
        // Each pass handles one frame. The loop ends at the first check after ExitBuildMode clears
        // the flag.
        while (inBuildMode)
        {
            Vector3 cursorPos = new Vector3(cam.pixelWidth / 2, cam.pixelHeight / 2, 0);
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(cursorPos), out hit))
            {
                if (checkForBuildBounds)
                {
                    // Example with gridSquareSize 5, 20 squares across, map centre x 0 and a
                    // 30-wide farm. A hit at x 47 rounds to square 9. The bounds are -10+3 = -7
                    // and 10-3 = 7, so the square clamps to 7, giving x 35, and the farm edge at
                    // 50 meets the map edge. Y sits 0.01 above the map centre height.
                    buildingCursor.transform.position = new Vector3(
                        Mathf.Clamp(
                            Mathf.Round(hit.point.x / mapController.gridSquareSize),
                            -(mapController.gridSquares.x / 2) + Mathf.Round(buildingSizes[buildingType].x / mapController.gridSquareSize / 2) + mapController.currentMapCentre.x / mapController.gridSquareSize,
                               (mapController.gridSquares.x / 2) - Mathf.Round(buildingSizes[buildingType].x / mapController.gridSquareSize / 2) + mapController.currentMapCentre.x / mapController.gridSquareSize
                            ) * mapController.gridSquareSize,
                        mapController.currentMapCentre.y + .01f,
                        Mathf.Clamp(
                            Mathf.Round(hit.point.z / mapController.gridSquareSize),
                            -(mapController.gridSquares.y / 2) + Mathf.Round(buildingSizes[buildingType].y / mapController.gridSquareSize / 2) + mapController.currentMapCentre.z / mapController.gridSquareSize,
                               (mapController.gridSquares.y / 2) - Mathf.Round(buildingSizes[buildingType].y / mapController.gridSquareSize / 2) + mapController.currentMapCentre.z / mapController.gridSquareSize
                            ) * mapController.gridSquareSize
                        );
                }
                else
                {
                    buildingCursor.transform.position = hit.point;
                }

                buildingCursor.transform.localScale = new Vector3(buildingSizes[buildingType].x / 10, 1, buildingSizes[buildingType].y / 10);
                // Any recorded contact at all counts as clipping. The prefab must carry both a
                // CollisionHandler and a MeshRenderer.
                isColliding = buildingCursor.GetComponent<CollisionHandler>().touching.Count > 0;
                if (isColliding)
                {
                    buildingCursor.GetComponent<MeshRenderer>().material = clipMaterial;
                }
                else
                {
                    buildingCursor.GetComponent<MeshRenderer>().material = noClipMaterial;
                }
                // Tiling is set after the material swap so it applies to whichever material is now
                // shown, at one tile per 10 units of footprint.
                buildingCursor.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(buildingSizes[buildingType].x / 10, buildingSizes[buildingType].y / 10);
            }
            // Placement needs a click, enough money and, while checkForClipping is set, no
            // overlap.
            if (click.WasPerformedThisFrame() && materialsController.materials["Money"] >= buildingCosts[buildingType] && !(isColliding && checkForClipping))
            {
                // A type missing from buildingCosts throws KeyNotFoundException in the condition
                // above, before this switch runs.
                switch (buildingType)
                {
                    case "WheatFarm":
                        Instantiate(wheatFarm, buildingCursor.transform.position, Quaternion.identity);
                        break;
                    case "FlourMill":
                        Instantiate(flourMill, buildingCursor.transform.position, Quaternion.identity);
                        break;
                    case "Well":
                        Instantiate(well, buildingCursor.transform.position, Quaternion.identity);
                        break;
                    case "Baker":
                        Instantiate(baker, buildingCursor.transform.position, Quaternion.identity);
                        break;
                }
                // The cursor is kept after placing, so further clicks place more buildings while
                // Money lasts.
                materialsController.materials["Money"] -= buildingCosts[buildingType];
            }
            // Resumes at the end of each frame, so the loop body runs once per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    public void ExitBuildMode()
    {
        // Clearing the flag stops the coroutine at its next check.
        inBuildMode = false;
        Destroy(buildingCursor);
    }
}
