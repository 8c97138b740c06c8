/*
 * A collider tagged Vecchio entering this trigger has its Vecchio component's goToSpawnTarget flag
 * cleared, if set.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vecchio"))
        {
            Vecchio v = other.GetComponent<Vecchio>();
            if(v != null)
                if(v.goToSpawnTarget)
                    v.goToSpawnTarget = false;
        }
    }
}
