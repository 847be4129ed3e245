/*
 * Holds the car's drunkness, raised by each integer amount passed in.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public float Drunkness { get; private set; }

    public void IncreaseDrunkness(int amount)
    {
        Drunkness += amount;
    }
}
