/*
 * Trades a fixed batch of flour for money when Sell is called, plays a child particle effect, and
 * labels the rate once in Start.
 */
using TMPro;
using UnityEngine;

public class SellFlour : MonoBehaviour
{
    public int flourSellPrice;
    public int numberToSell;

    [SerializeField]
    private TMP_Text conversionText;
    /// <summary>
    /// Assigned in Start, so Sell depends on Start having run.
    /// </summary>
    private MaterialsController materialsController;

    public void Sell()
    {
        // Nothing happens when stock is short; the price is per batch, not per unit of flour.
        if (materialsController.materials["Flour"] >= numberToSell)
        {
            GetComponentInChildren<ParticleSystem>().Play();
            materialsController.materials["Flour"] -= numberToSell;
            materialsController.materials["Money"] += flourSellPrice;
        }
    }

    void Start()
    {
        materialsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MaterialsController>();
        // The label is built once, so later changes to the price or batch size do not appear.
        conversionText.text = numberToSell.ToString() + " flour -> £" + flourSellPrice.ToString();
    }
}
