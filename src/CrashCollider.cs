using Assets.Source.Masters;
using UnityEngine;

public class CrashCollider : MonoBehaviour
{
    // Every collision of the truck is reported; GameMaster decides whether it counts.
    private void OnCollisionEnter(Collision collision)
    {
        GameMaster.instance.AddCrash();
    }
}
