/*
 * Holds a UIMaster reference and receives trigger enter and exit callbacks whose bodies are empty.
 */
using Assets.Source.Masters;
using UnityEngine;

public class kostilTrigerForce : MonoBehaviour
{
    public UIMaster Master;

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
    }
}
