/*
 * Runs a four-slot hotbar: number keys or the scroll wheel choose the selected slot, a ray from
 * the camera highlights objects tagged Item or Vecchio within distanzaRaccogli, the pickup key
 * stores an Item in the selected slot, and a left click on a Vecchio uses the held item. Items sit
 * in a static array, so the static UpdateMano can show the held item's hand object from anywhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventario : MonoBehaviour
{
    public static GameObject manoPrec;
    private Camera cam;
    /// <summary>
    /// Shared by every instance and indexed by selected; a null entry means an empty slot.
    /// </summary>
    private static Oggetto[] objects = new Oggetto[4];
    public GameObject[] slot = new GameObject[4];
    public float scaleSelected = 1.1f;
    public static sbyte selected = 0;
    public sbyte Selected {
        get { return selected; }
        // Any value at or past the slot count wraps to 0 and any negative one to the last slot,
        // e.g. 3+1 gives 0 and 0-1 gives 3; the old slot returns to normal scale, the new one is
        // enlarged and its child image cached for later sprite changes.
        set
        {
            if (value >= slotLength)
                value = 0;
            else if (value < 0)
                value = (sbyte)(slotLength - 1);

            slot[selected].transform.localScale = Vector3.one;
            selected = value;
            slot[selected].transform.localScale = Vector3.one * scaleSelected;
            childImage = slot[selected].transform.GetChild(0).GetComponent<Image>();
            UpdateMano();
        }
    }
    public float distanzaRaccogli = 1.5f;
    private sbyte slotLength;
    public KeyCode Raccogli;
    public Animator animatorMano;
    private RaycastHit hit;
    private Outline oldOutline;
    private Image childImage;
    
    void Start()
    {
        UpdateMano();
        cam = Camera.main;
        // The Selected setter relies on slotLength, which is only set here.
        slotLength = (sbyte)slot.Length;
        slot[0].transform.localScale = Vector3.one * scaleSelected;
        childImage = slot[0].transform.GetChild(0).GetComponent<Image>();
        for (byte i = 1; i < slotLength; i++)
            slot[i].transform.localScale = Vector3.one;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
            Selected = 0;
        else if (Input.GetKeyDown(KeyCode.Alpha2))
            Selected = 1;
        else if (Input.GetKeyDown(KeyCode.Alpha3))
            Selected = 2;
        else if (Input.GetKeyDown(KeyCode.Alpha4))
            Selected = 3;

        float Rotella = Input.GetAxisRaw("Mouse ScrollWheel");
        bool Attacca = Input.GetMouseButtonDown(0);
        bool Animazione = false;

        // A scroll reading of 0.1 becomes a step of one slot; the cast drops fractions, so
        // readings under 0.1 move nothing.
        if (Rotella != 0)
            Selected += (sbyte)(Rotella * 10);

        if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, distanzaRaccogli)
            && (hit.transform.CompareTag("Item") || hit.transform.CompareTag("Vecchio")))
        {
            Outline outline = hit.transform.GetComponent<Outline>();
            if (outline != null)
            {
                outline.enabled = true;
                // Only one outline stays lit: the previous target is switched off when the ray
                // finds another.
                if (outline != oldOutline && oldOutline != null)
                    oldOutline.enabled = false;
                oldOutline = outline;
            }

            if (Input.GetKeyDown(Raccogli) && hit.transform.CompareTag("Item"))
            {
                Oggetto obj = hit.transform.GetComponent<Oggetto>();
                if (obj != null)
                {
                    // The image only needs enabling for an empty slot; an item without a sprite
                    // keeps the slot's current one, and picking up replaces whatever the slot
                    // held.
                    if(objects[selected] == null)
                        childImage.enabled = true;

                    if (obj.sprite != null)
                        childImage.sprite = obj.sprite;

                    objects[selected] = obj;
                    UpdateMano();
                }    
            }
            else if(Attacca && hit.transform.CompareTag("Vecchio") && objects[selected] != null)
            {
                Vecchio vecchio = hit.transform.GetComponent<Vecchio>();
                if(vecchio != null)
                {
                    Animazione = true;
                    Richiesta richiesta = vecchio.GetCurrentRequest();
                    // No request or an unsuitable item passes -15 to Muori, a voglioMorire request
                    // passes 15, and Parla or an item whose tipo is true in tipiCheCurano solves
                    // the request; tipo must be below that array's length.
                    if(richiesta == null)
                        vecchio.Muori(-15, false);
                    else if (richiesta.voglioMorire)
                        vecchio.Muori(15, false);
                    else if (richiesta.Parla || richiesta.tipiCheCurano[objects[selected].tipo])
                    {
                        vecchio.RandomSatisfaction();
                        vecchio.SolveRequest(10);
                    }
                    else
                        vecchio.Muori(-15, false);

                    // The held item is used up whatever the outcome.
                    objects[selected] = null;
                    childImage.sprite = null;
                    childImage.enabled = false;
                }
            }
        }
        else
        {
            if (oldOutline != null)
                oldOutline.enabled = false;
        }
        // Each click plays a hand animation, Attacca when it struck a Vecchio and Attacca2
        // otherwise, unless that state is already current on layer 0.
        if (Attacca && animatorMano)
        {
            if (Animazione)
            {
                if (!animatorMano.GetCurrentAnimatorStateInfo(0).IsName("Attacca"))
                    animatorMano.Play("Attacca");
            }
            else
                if (!animatorMano.GetCurrentAnimatorStateInfo(0).IsName("Attacca2"))
                    animatorMano.Play("Attacca2");
        }
    }

    /// <summary>
    /// Hides the last shown hand object, then shows the selected item's one and remembers it; an
    /// empty slot leaves none shown.
    /// </summary>
    public static void UpdateMano()
    {
        if (manoPrec != null)
            manoPrec.SetActive(false);

        if (objects[selected] != null)
        {
            objects[selected].mano.SetActive(true);
            manoPrec = objects[selected].mano;
        }
        else
            manoPrec = null;
    }
}
