/*
 * Converts wheat to flour on a timer that runs in fixed-update steps. It uses the shared stock
 * dictionary, which it finds on the object tagged GameController.
 */
using UnityEngine;

public class FlourProducer : MonoBehaviour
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
        // Only index 0 of the ingredient array is read, as the wheat cost. The expired timer waits
        // until wheat suffices, then one cycle runs and the timer restarts.
        if (countDown <= 0 && materialsController.materials["Wheat"] >= ingredientsPerProductionCycle[0])
        {
            materialsController.materials["Flour"] += productsPerProductionCycle;
            materialsController.materials["Wheat"] -= ingredientsPerProductionCycle[0];
            countDown = secondsPerProductionCycle;
        }
    }
}
