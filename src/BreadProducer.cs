/*
 * Turns flour and water into bread on a timer that runs in fixed-update steps. It reads and writes
 * the shared stock dictionary, which it finds on the object tagged GameController.
 */
using UnityEngine;

public class BreadProducer : MonoBehaviour
{
    private MaterialsController materialsController;

    private float countDown;
    [SerializeField]
    private float secondsPerProductionCycle;
    [SerializeField]
    private int productsPerProductionCycle;
    [SerializeField]
    private int[] ingredientsPerProductionCycle;

    void Start()
    {
        materialsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MaterialsController>();
        countDown = secondsPerProductionCycle;
    }

    void FixedUpdate()
    {
        countDown -= Time.fixedDeltaTime;
        // The timer is only reset after a successful cycle, so once it runs out it stays expired
        // until both ingredients suffice. For example, a 2 flour, 1 water recipe waits at zero
        // until stock reaches that, then converts on the next fixed step.
        if (countDown <= 0 && materialsController.materials["Flour"] >= ingredientsPerProductionCycle[0] && materialsController.materials["Water"] >= ingredientsPerProductionCycle[1])
        {
            materialsController.materials["Bread"] += productsPerProductionCycle;
            materialsController.materials["Flour"] -= ingredientsPerProductionCycle[0];
            materialsController.materials["Water"] -= ingredientsPerProductionCycle[1];
            countDown = secondsPerProductionCycle;
        }
    }
}
