/*
 * Owns the shared stock dictionary that the producers, sellers, upgrades and building code read
 * and change by name. It copies the values to the labels every frame.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MaterialsController : MonoBehaviour
{
    public Dictionary<string, int> materials;

    [SerializeField]
    private TMP_Text wheatNumber;
    [SerializeField]
    private TMP_Text flourNumber;
    [SerializeField]
    private TMP_Text moneyNumber;
    [SerializeField]
    private TMP_Text waterNumber;
    [SerializeField]
    private TMP_Text breadNumber;

    void Awake()
    {
        // Built in Awake so it exists before other scripts use it in Start. Looking up any name
        // other than these five throws.
        materials = new Dictionary<string, int>
        {
            { "Money", 100 },
            { "Wheat", 0 },
            { "Flour", 0 },
            { "Water", 0 },
            { "Bread", 0 }
        };
    }

    void Update()
    {
        moneyNumber.text = "£" + materials["Money"].ToString();
        wheatNumber.text = materials["Wheat"].ToString();
        flourNumber.text = materials["Flour"].ToString();
        waterNumber.text = materials["Water"].ToString();
        breadNumber.text = materials["Bread"].ToString();
        // The M-key grant works only while running in the editor.
        if (Input.GetKeyDown(KeyCode.M) && Application.isEditor)
        {
            materials["Money"] += 1000000;
            materials["Wheat"] += 1000000;
            materials["Flour"] += 1000000;
            materials["Water"] += 1000000;
            materials["Bread"] += 1000000;
        }
    }
}
