/*
 * Measures the object tagged Grid to get its size in grid squares, tiles its texture to match, and
 * records its centre for clamping placement.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    public float gridSquareSize = 5f;
    public Vector2 gridSquares { get;  private set; }
    public Vector3 currentMapCentre;

    public void UpdateMap()
    {
        MeshRenderer meshRenderer = GameObject.FindGameObjectWithTag("Grid").GetComponent<MeshRenderer>();
        // For example, a local scale x of 10 gives 10 × 10 / 5 = 20 squares across at the default
        // square size.
        gridSquares = new Vector2(meshRenderer.transform.localScale.x, meshRenderer.transform.localScale.z) * 10 / gridSquareSize;
        meshRenderer.material.mainTextureScale = gridSquares;
        currentMapCentre = meshRenderer.transform.position;
    }

    void Awake()
    {
        UpdateMap();
    }
}
