/*
 * Tracks the farm level from 0 to maxLevel, showing one scene object per level. Awake finds
 * objects named "Level 0", "Level 1" and so on, shows only the current one, and hides every
 * building button. UpgradeFarm checks and deducts the current level's costs, reveals that level's
 * building buttons, swaps the visible level object, and makes the MapController re-measure the
 * grid.
 */
using UnityEngine;

public class FarmManager : MonoBehaviour
{
    private int maxLevel = 2;
    private int currentLevel = 0;

    [SerializeField]
    private MapController mapController;
    private MaterialsController materialsController;

    private GameObject[] farmLevels;
    /// <summary>
    /// Row i lists the stock names paid to leave level i. levelUnlockCostAmounts holds the amounts
    /// at the same indices, so leaving level 1 costs 50 Money and 100 Flour.
    /// </summary>
    private string[][] levelUnlockCostItems;
    private int[][] levelUnlockCostAmounts;
    private string[][] buildingUnlocks;
    private GameObject[][] buildingUnlockGOs;

    [SerializeField]
    private GameObject flourMillButton;
    [SerializeField]
    private GameObject wellButton;
    [SerializeField]
    private GameObject bakerButton;

    void Awake()
    {
        materialsController = GetComponent<MaterialsController>();

        // GameObject.Find only finds active objects, so every level object must be active in the
        // scene when Awake runs.
        farmLevels = new GameObject[maxLevel + 1];
        for (int i = currentLevel; i <= maxLevel; i++)
        {
            farmLevels[i] = GameObject.Find("Level " + i);
            farmLevels[i].SetActive(i == currentLevel);
        }

        levelUnlockCostItems = new string[][]
        {
            new string[] {"Wheat"},
            new string[] {"Money", "Flour"}
        };

        levelUnlockCostAmounts = new int[][]
        {
            new int[] { 10 },
            new int[] { 50, 100 }
        };

        buildingUnlockGOs = new GameObject[][]
        {
            new GameObject[] { flourMillButton },
            new GameObject[] { wellButton, bakerButton }
        };

        for (int i = 0; i < buildingUnlockGOs.Length; i++)
        {
            for (int j = 0; j < buildingUnlockGOs[i].Length; j++)
            {
                buildingUnlockGOs[i][j].SetActive(false);
            }
        }
    }

    private bool checkMaterials(int currentLevel)
    {
        bool canUnlock = true;
        // Every item is checked, and any single shortfall refuses the upgrade.
        for (int i = 0; i < levelUnlockCostItems[currentLevel].Length; i++)
        {
            if (materialsController.materials[levelUnlockCostItems[currentLevel][i]] < levelUnlockCostAmounts[currentLevel][i])
            {
                canUnlock = false;
            }
        }

        return canUnlock;
    }

    private void UnlockBuildings(int currentLevel)
    {
        for (int i = 0; i < buildingUnlockGOs[currentLevel].Length; i++)
        {
            buildingUnlockGOs[currentLevel][i].SetActive(true);
        }
    }

    public bool UpgradeFarm()
    {
        // All costs are checked before any is deducted, so a refused upgrade takes nothing.
        if (currentLevel != maxLevel && checkMaterials(currentLevel))
        {
            for (int i = 0; i < levelUnlockCostItems[currentLevel].Length; i++)
            {
                materialsController.materials[levelUnlockCostItems[currentLevel][i]] -= levelUnlockCostAmounts[currentLevel][i];
            }

            GameObject currentLevelGO = farmLevels[currentLevel];
            UnlockBuildings(currentLevel);
            currentLevel++;

            GameObject nextLevelGO = farmLevels[currentLevel];
            currentLevelGO.SetActive(false);
            nextLevelGO.SetActive(true);

            // Re-reading the grid lets the build bounds follow the new level's map.
            mapController.UpdateMap();
            return true;
        }
        return false;
    }
}
