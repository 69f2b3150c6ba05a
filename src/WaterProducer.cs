/*
 * Adds water to the shared stock each time a fixed-step countdown runs out, with no ingredients
 * needed.
 */
using UnityEngine;

public class WaterProducer : MonoBehaviour
{
    private MaterialsController materialsController;

    private float countDown;
    [SerializeField]
    private float secondsPerProductionCycle;
    [SerializeField]
    private int productsPerProductionCycle;

    void Start()
    {
        materialsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MaterialsController>();
        countDown = secondsPerProductionCycle;
    }

    void FixedUpdate()
    {
        countDown -= Time.fixedDeltaTime;
        // For example, a 2-second cycle takes 100 fixed steps at 0.02 seconds each. Any overshoot
        // below zero is dropped when the timer resets.
        if (countDown <= 0)
        {
            materialsController.materials["Water"] += productsPerProductionCycle;
            countDown = secondsPerProductionCycle;
        }
    }
}
