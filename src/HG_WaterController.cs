/*
 * Pools the water drops and pours them. Awake creates maxDrop drop instances under dropsParent, so
 * the pool size is fixed by maxDrop at that moment. StartPour then releases one pooled drop every
 * timePour seconds from the current water spawn, until maxDrop drops are out. ResetWater puts all
 * drops back to rest. Glasses call CheckGlassFill with their check points. SetColor repaints every
 * drop from a colour preset and passes the same colours to the controller's tube.
 */
using UnityEngine;

public class HG_WaterController : MonoBehaviour
{
    public static HG_WaterController Instance;

    [Header("Settings")]
    public float pourForce;
    /// <summary>
    /// Compared with squared distances, so 0.04 means a drop must be within 0.2 units.
    /// </summary>
    public float checkFillSqrMagn;

    [Header("Water")]
    public GameObject dropPrefrab;
    public Transform dropsParent;
    public HG_WaterSpawn waterSpawn;
    public float timePour = 0.1f;

    [Header("Info")]
    public bool isPour;
    float timerPour;

    [Header("Drops")]
    public Transform[] drops;

    [Header("Counts")]
    public int maxDrop;
    public int indexDrop;

    [Header("Colors")]
    public HG_Colors[] colorsPresets;
    Color[] curColors;

    [Header("Sound")]
    public AudioSource soundWater;


    private void Awake()
    {
        Instance = this;
        InstantiateWater();
    }

    void Start()
    {
    }

    void Update()
    {
        if (isPour)
        { 
                // With timePour 0.1 and maxDrop 100, the last drop leaves about ten seconds after
                // the first.
                timerPour -= Time.deltaTime;
                if (timerPour <= 0f)
                { 
                    NextDrop();
                    // The timer is reset even after the last drop, so a later pour waits one
                    // timePour before its first drop; only the very first pour starts on the next
                    // frame.
                    timerPour = timePour;
                } 
        }
    }

    void NextDrop()
    {
        drops[indexDrop].GetComponent<Rigidbody2D>().simulated = true;

        // The drop appears 0.8 units out along the spawn's up axis and is pushed that way, with a
        // small random sideways jitter so drops do not stack in one line.
        drops[indexDrop].position = waterSpawn.transform.position + waterSpawn.transform.up * 0.8f;

        drops[indexDrop].GetComponent<Rigidbody2D>().AddForce(((Vector2)waterSpawn.transform.up + Random.insideUnitCircle.normalized * 0.03f) * pourForce);

        indexDrop++;

        if(indexDrop == maxDrop)
        {
            isPour = false;
        }
    }

    public void SetWaterSpawn(HG_WaterSpawn _waterSpawn)
    {
        waterSpawn = _waterSpawn;
    }

    public void SetWaterCountDrops(int count)
    {
        // A count of zero is ignored and the previous maxDrop stays.
        if (count != 0)
        {
            maxDrop = count;
        }
    }

    public void StartPour()
    {
        // A call during a pour is ignored, so it does not restart from drop 0.
        if (!isPour)
        {
            isPour = true;
            indexDrop = 0;
            soundWater.Play();
        }
    }

    [ContextMenu("ResetWater")]
    public void ResetWater()
    {
        for (int i = 0; i < maxDrop; i++)
        {
            drops[i].GetComponent<Rigidbody2D>().simulated = false;
            drops[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            drops[i].GetComponent<Rigidbody2D>().angularVelocity = 0f;

            // Drops return to the origin of dropsParent, where InstantiateWater placed them.
            drops[i].localPosition = Vector3.zero;
        }

        soundWater.Stop();
    }

    void InstantiateWater()
    {
        drops = new Transform[maxDrop];
        for (int i = 0; i < maxDrop; i++)
        {
            GameObject drop = Instantiate(dropPrefrab, dropsParent);
            drop.transform.localPosition = Vector3.zero;

            drops[i] = drop.transform;
        }
    }

    bool hasNearDrop;

    public bool CheckGlassFill(Vector3[] vecs)
    {
        for (int i = 0; i < vecs.Length; i++)
        { 
            hasNearDrop = false;

            // Every drop is tested, including unreleased ones resting at dropsParent, and one near
            // drop is enough for a point; the glass counts as filled only when every point has
            // one.
            for (int j = 0; j < drops.Length; j++)
            {
                if ((vecs[i] - drops[j].position).sqrMagnitude <= checkFillSqrMagn)
                {
                    hasNearDrop = true;
                    break;
                }
            }

            if (!hasNearDrop)
                return false;
        }

        return true;
    }

    public void SetColor(HG_SelectItem _item)
    {
        // The preset is chosen by the item's index, so colorsPresets must follow the order of the
        // ColorDrop items.
        curColors = colorsPresets[_item.itemIndex].colors;
        ApplyColors(_item);

        HG_Controller.Instance.tube.SetColors(colorsPresets[_item.itemIndex].colors);
    }

    public void ApplyColors(HG_SelectItem _item)
    {
        SpriteRenderer sprite;
        TweenColor tweenColor;

        for (int i = 0; i < drops.Length; i++)
        {
            sprite = drops[i].GetComponentInChildren<SpriteRenderer>();
            // Each drop takes a random colour from the preset, so the mix differs on every call.
            sprite.color = curColors[Random.Range(0, curColors.Length)];

            tweenColor = drops[i].GetComponentInChildren<TweenColor>();
            if (_item.hg_Controller_Type == HG_Controller_Type.Basic)
            {
                tweenColor.enabled = false;
            }
            else if (_item.hg_Controller_Type == HG_Controller_Type.Neon)
            { 
                    // Unity colour multiplication scales alpha too, so the neon pulse also changes
                    // transparency between 0.7 and 1.7 times the base colour.
                    tweenColor.from = sprite.color * 0.7f;
                    tweenColor.to = sprite.color * 1.7f;
                    tweenColor.ResetToBeginning();
                    tweenColor.PlayForward(); 
            } 
        }
    }
}
