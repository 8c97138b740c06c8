/*
 * Spawns a random prefab from Vecchio at this position after each random delay, drawing a new
 * delay after every spawn.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    public GameObject[] Vecchio = new GameObject[2];
    public Reputation reputation;
    public Vector2 delaySpawn;
    private float randomSpawnTime;
    private float timer;
    void Start()
    {
        randomSpawnTime = RandomTime();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= randomSpawnTime)
        {
            timer = 0f;
            Instantiate(Vecchio[Random.Range(0, Vecchio.Length)], transform.position, Quaternion.identity);
            randomSpawnTime = RandomTime();
        }
    }

    /// <summary>
    /// Draws between delaySpawn.x and delaySpawn.y, halving at reputation 75 or more and doubling
    /// at 25 or less; e.g. a draw of 6 gives 3 or 12.
    /// </summary>
    float RandomTime()
    {
        randomSpawnTime = Random.Range(delaySpawn.x, delaySpawn.y);
        if (reputation.Reputazione >= 75)
            return randomSpawnTime / 2;
        else if (reputation.Reputazione <= 25)
            return randomSpawnTime * 2;
        else
            return randomSpawnTime;
    }
}
