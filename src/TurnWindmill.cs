/*
 * Spins this object about its local z axis by speed degrees every frame.
 */
using UnityEngine;

public class TurnWindmill : MonoBehaviour
{
    [SerializeField]
    private float speed;

    void Update()
    {
        this.transform.Rotate(0, 0, speed);
    }
}
