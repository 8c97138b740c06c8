/*
 * Destroys its own game object once durataCadavere seconds, ten by default, have passed.
 */
using UnityEngine;

public class PuliziaKontatti : MonoBehaviour
{
    [HideInInspector]
    public float durataCadavere = 10f;
    private float timerMorte;

    void Update()
    {
        timerMorte += Time.deltaTime;
        if (timerMorte >= durataCadavere)
        {
            timerMorte = 0f;
            Destroy(gameObject);
        }
    }
}
