/*
 * Trades a fixed batch of bread for a fixed price when Sell is called, and labels the rate at
 * startup.
 */
using TMPro;
using UnityEngine;

public class SellBread : MonoBehaviour
{
    public int breadSellPrice;
    public int numberToSell;

    [SerializeField]
    private TMP_Text conversionText;
    private MaterialsController materialsController;

    public void Sell()
    {
        // With fewer than numberToSell bread, the call does nothing. For example, selling 5 bread
        // for £20 turns 12 bread and £0 into 7 bread and £20.
        if (materialsController.materials["Bread"] >= numberToSell)
        {
            GetComponentInChildren<ParticleSystem>().Play();
            materialsController.materials["Bread"] -= numberToSell;
            materialsController.materials["Money"] += breadSellPrice;
        }
    }

    void Start()
    {
        materialsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MaterialsController>();
        conversionText.text = numberToSell.ToString() + " bread -> £" + breadSellPrice.ToString();
    }
}
