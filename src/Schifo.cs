/*
 * UpdateMano waits 0.4 seconds in a coroutine before refreshing the shared hand display through
 * Inventario's static UpdateMano.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Schifo : MonoBehaviour
{
    public Inventario inv;
    public void UpdateMano()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.4f);
        Inventario.UpdateMano();
    }
}
