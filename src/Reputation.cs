/*
 * Keeps a reputation score from 0 to 100 that drops by one every secondiPerditaRep seconds, and
 * mirrors each change to an optional slider, fill colour and two banner objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reputation : MonoBehaviour
{
    public float secondiPerditaRep = 2;
    private sbyte reputation;
    public sbyte Reputazione
    {
        get { return reputation; }
        set 
        {
            // Clamping makes decrements stop at 0: 0 minus 1 gives -1, stored as 0.
            reputation = (sbyte)Mathf.Clamp(value, 0, 100);
            if (slider != null)
                slider.value = reputation;

            if(fillArea != null)
            {
                fillArea.enabled = false;
                // The colour is read from the gradient at reputation/100, e.g. 50 reads its
                // midpoint.
                fillArea.color = colore.Evaluate(reputation / 100f);
                fillArea.enabled = true;
            }

            if(USUCK != null)
            {
                // USUCK shows at 15 or below and Awesome at 85 or above; in between, both are
                // hidden.
                if (reputation <= 15)
                    USUCK.SetActive(true);
                else
                    USUCK.SetActive(false);
            }
            if(Awesome != null)
            {
                if (reputation >= 85)
                    Awesome.SetActive(true);
                else
                    Awesome.SetActive(false);
            }
        }
    }
    public sbyte initialReputation;
    public Slider slider;
    public Image fillArea;
    public Gradient colore;
    public GameObject USUCK;
    public GameObject Awesome;
    private float timer;
    void Start()
    {
        Reputazione = initialReputation;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= secondiPerditaRep)
        {
            timer = 0f;
            Reputazione--;
        }
    }
}
