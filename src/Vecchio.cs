/*
 * Drives a wandering NPC on a NavMesh. It walks to randomly sampled points and, after a random
 * wait, raises a timed request chosen from the children of the "Richieste" object. The request
 * shows in a speech bubble with a shrinking, gradient-coloured timer, and the NPC plays random
 * voice lines. SolveRequest changes reputation and restarts the wait. Muori hands the body to
 * PuliziaKontatti as a falling physics object and removes this component. Start depends on scene
 * objects named "SpawnTarget", "GUI", "Infermieramentaziona" and "Richieste" existing.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Vecchio : MonoBehaviour
{
    private AudioSource srcAudio;

    /// <summary>
    /// Each array is indexed with Random.Range(0, Length), which picks any element uniformly; an
    /// empty array would throw when a clip is chosen.
    /// </summary>
    public AudioClip[] voglioMorire = new AudioClip[3], requests = new AudioClip[3], satisfaction = new AudioClip[3], random = new AudioClip[9];

    private Richiesta[] richieste;

    public bool goToSpawnTarget;

    /// <summary>
    /// x and y are the min and max passed to Random.Range for the wait before each request.
    /// </summary>
    public Vector2 tempoRandomRichieste;

    private float randTimerRichiesta;

    public GameObject img;

    public Image Fumetto, Tempo;

    public float durataCadavere = 10f;

    public Gradient colore;

    private Richiesta randomRichiesta;

    public Vector2 changeDestinationTimeRandom;

    public float maxDistanceRandomTarget;

    private float changeDestinationTime, timerDestination, timerRichiesta, timerWaitRichiesta, timerRandomFrase, delayRandomFrase;

    private NavMeshAgent agent;

    private NavMeshHit hit;

    private Canvas canvas;

    private Reputation reputation;

    private Transform target;

    private Vector3 targetSpawnPos, lastPosition;

    public Animator camminata;

    void Start()
    {
        // The integer overload excludes the upper bound, so the delay is 7 to 11 whole seconds.
        delayRandomFrase = Random.Range(7, 12);
        srcAudio = GetComponent<AudioSource>();
        lastPosition = transform.position;
        targetSpawnPos = GameObject.Find("SpawnTarget").transform.position;
        canvas = GetComponentInChildren<Canvas>();
        agent = GetComponent<NavMeshAgent>();
        // Sets hit and changeDestinationTime before the first Update reads them.
        RandomPosition(maxDistanceRandomTarget);
        randTimerRichiesta = Random.Range(tempoRandomRichieste.x, tempoRandomRichieste.y);
        reputation = GameObject .Find("GUI").GetComponent<Reputation>();
        target= GameObject.Find("Infermieramentaziona").transform;
        Transform richiesteParent = GameObject.Find("Richieste").transform;
        // One slot per child of Richieste, so NewRichiesta picks no empty one.
        richieste = new Richiesta[richiesteParent.childCount];
        for(byte i=0, cont=(byte)richiesteParent.childCount; i < cont; i++)
        {
            richieste[i] = richiesteParent.GetChild(i).GetComponent<Richiesta>();
        }
    }

    void Update()
    {
        timerRandomFrase += Time.deltaTime;
        if(timerRandomFrase>=delayRandomFrase)
        {
            timerRandomFrase = 0;
            srcAudio.clip = random[Random.Range(0, random.Length)];
            srcAudio.Play();
            delayRandomFrase = Random.Range(7, 12);
        }

        // The walk animation runs only while the body moved more than 0.001 units since the
        // previous frame.
        if (camminata != null) camminata.enabled = Vector3.Distance(lastPosition, transform.position) > 0.001f;
        
        lastPosition = transform.position;
        
        // Looks along the direction from the target to this NPC, flattened to the NPC's own
        // height, so the canvas turns only around the vertical axis.
        canvas.transform.rotation = Quaternion.LookRotation(transform.position - new Vector3(target.position.x, transform.position.y, target.position.z));
        
        timerDestination += Time.deltaTime;

        timerWaitRichiesta += Time.deltaTime;
        if (timerWaitRichiesta >= randTimerRichiesta)
        {
            // The request is created lazily on the first frame after the wait expires.
            if (randomRichiesta == null)
            {
                NewRichiesta();
            }

            timerRichiesta += Time.deltaTime;

            // Remaining fraction, from 1 down to 0: with tempo 10 and 4 seconds elapsed, x is 0.6.
            float x = 1 - (timerRichiesta / randomRichiesta.tempo);
            
            Tempo.fillAmount = x;
            
            Tempo.color = colore.Evaluate(x);

            if (timerRichiesta >= randomRichiesta.tempo)
            {
                // Expired talking requests count as a failed solve and restart the cycle; any
                // other expired request kills the NPC on its own, both at -15.
                if (randomRichiesta.Parla) SolveRequest(-15);
                else Muori(-15, true);
            }
        }

        // While heading to the spawn target, no new random destination is rolled.
        if (!goToSpawnTarget && timerDestination >= changeDestinationTime)
        {
            timerDestination = 0;
            RandomPosition(maxDistanceRandomTarget);
        }

        if (agent != null && agent.enabled)
        {
            if (goToSpawnTarget)
            {
                agent.SetDestination(targetSpawnPos);
            }
            else
            {
                agent.SetDestination(hit.position);
            }
        }
    }

    private void RandomPosition(float distance)
    {
        Vector3 randomDirection = Random.insideUnitSphere * distance + transform.position;
        // Area mask 1 limits sampling to the built-in Walkable area, searched within the same
        // radius.
        NavMesh.SamplePosition(randomDirection, out hit, distance, 1);
        changeDestinationTime = Random.Range(changeDestinationTimeRandom.x, changeDestinationTimeRandom.y);
    }

    public void NewRichiesta()
    {
        randomRichiesta = richieste[Random.Range(0, richieste.Length)];
        img.SetActive(true);
        Fumetto.sprite = randomRichiesta.sprite;
        // Death-wish requests hide the timer bar, but Update still counts it down.
        if(randomRichiesta.voglioMorire)
        {
            Tempo.enabled = false;
        }
        else
        {
            Tempo.enabled = true;
        }
        Tempo.fillAmount = 1;
        Tempo.color = colore.Evaluate(1);
        if(randomRichiesta.voglioMorire)
        {
            srcAudio.clip = voglioMorire[Random.Range(0, voglioMorire.Length)];
            srcAudio.Play();
        }
        else if(!randomRichiesta.Parla)
        {
            srcAudio.clip = requests[Random.Range(0, requests.Length)];
            srcAudio.Play();
        }
    }

    public void RandomSatisfaction()
    {
        srcAudio.clip = satisfaction[Random.Range(0, satisfaction.Length)];
        srcAudio.Play();
    }

    public Richiesta GetCurrentRequest()
    {
        return randomRichiesta;
    }

    /// <summary>
    /// Resets both timers and rolls a new wait, so Update starts counting toward the next request.
    /// </summary>
    public void SolveRequest(sbyte punti)
    {
        timerWaitRichiesta = 0;
        timerRichiesta = 0;
        randomRichiesta = null;
        randTimerRichiesta = Random.Range(tempoRandomRichieste.x, tempoRandomRichieste.y);
        img.SetActive(false);
        Fumetto.sprite = null;
        reputation.Reputazione += punti;
    }

    /// <summary>
    /// daSolo picks the push: thrown along the target's first child's forward at 33, or knocked
    /// backwards at 25.
    /// </summary>
    public void Muori(sbyte punti, bool daSolo)
    {
        PuliziaKontatti lastScript = GetComponent<PuliziaKontatti>();
        lastScript.enabled = true;
        lastScript.durataCadavere = durataCadavere;
        reputation.Reputazione += punti;


        // Destroy is deferred to the end of the frame, so the GetComponent<Vecchio>() calls below
        // still reach this component's fields.
        Destroy(GetComponent<NavMeshAgent>());
        Destroy(GetComponent<Outline>());

        Destroy(GetComponent<Vecchio>().camminata);

        // Removes the image's parent, which takes the whole speech bubble with it.
        Destroy(GetComponent<Vecchio>().img.transform.parent.gameObject);

        Rigidbody rig = GetComponent<Rigidbody>();
        rig.isKinematic = false;
        rig.useGravity = true;
        if (!daSolo)
        {
            rig.AddForce(target.GetChild(0).transform.forward * 33, ForceMode.Impulse);
        }
        else
        {
            rig.AddForce(transform.forward*-25, ForceMode.Impulse);
        }
        Destroy(GetComponent<Vecchio>());
    }
}
