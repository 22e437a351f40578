/*
 * Drives one glass in a level. ResetGlass places it, or parks it far above the scene when no
 * placement transform is given, and freezes its body. SetEnablePhysics later makes it dynamic, but
 * only if it is enabled. While the glass is enabled, Update asks the water controller every
 * timeCheck seconds whether every check point has a drop near it. The first time it does, Update
 * marks the glass filled, stops checking and tells the game controller. Independently, the glass
 * ending the game as lost whenever it leaves the border box around the origin. SetJar and SetSkin
 * swap its sprites.
 */
using UnityEngine;

public class HG_Glass : MonoBehaviour
{
    public Rigidbody2D rb;
    public CompositeCollider2D coll;

    [Header("Glass Enabled")]
    public bool isGlassEnabled;

    [Header("Glass Filled")]
    public bool isGlassFilled;

    [Header("Check")]
    public bool isCheck;
    float timerCheck;
    public float timeCheck = 0.5f;
    public Transform[] checkPoints;
    Vector3[] tempVecs;

    [Header("Sprite")]
    public SpriteRenderer spriteRendererJar;
    public TweenAlpha tweenAlphaJar;
    public Sprite[] jars;
    public SpriteRenderer spriteRendererSkin;
    public Sprite[] skins;

    [Header("Border")]
    public Vector2 border;

    public void SetJar(int _index, bool isEnableTweenAlpha)
    {
        // Indexes at or above the array length fall back to sprite 0 and log an error.
        if (_index >= jars.Length)
        {
            _index = 0;
            Debug.LogError("_index >= spritesGlass.Length");
        }
        spriteRendererJar.sprite = jars[_index];

        if(isEnableTweenAlpha)
        {
            tweenAlphaJar.ResetToBeginning();
            tweenAlphaJar.PlayForward(); 
        }
        else
        {
            // Without the tween, alpha is forced to fully opaque so a half-finished fade cannot
            // leave the jar translucent.
            tweenAlphaJar.enabled = false;
            spriteRendererJar.color = new Color(spriteRendererJar.color.r, spriteRendererJar.color.g, spriteRendererJar.color.b, 1f);
        }
    }

    public void SetSkin(int _index)
    {
        if (_index >= skins.Length)
        {
            _index = 0;
            Debug.LogError("_index >= spritesGlass.Length");
        }
        spriteRendererSkin.sprite = skins[_index];
    }

    void Start()
    {
        // Sized once from checkPoints; GetCheckVectors writes into this same array, so it needs
        // Start to have run and each call overwrites the previous result.
        tempVecs = new Vector3[checkPoints.Length];
    }
      
    public void ResetGlass(Transform _tr)
    {
        isCheck = true;
        // The first fill check comes a full timeCheck after the reset.
        timerCheck = timeCheck;

        isGlassFilled = false;

        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;

        SetEnablePhysics(false);

        isGlassEnabled = _tr != null; 

        if (isGlassEnabled)
        {
            transform.position = _tr.position;
            transform.rotation = _tr.rotation;
        }
        else
        {
            // A disabled glass is parked 100 units up; Update skips it because isGlassEnabled is
            // false, so the border check never fires for it.
            transform.position = Vector3.up * 100f;
        }
    }

    public Vector3[] GetCheckVectors()
    { 
        for (int i = 0; i < checkPoints.Length; i++)
            tempVecs[i] = checkPoints[i].position;

        return tempVecs;
    }

    private void Update()
    {
        if (isGlassEnabled)
        {
            if (isCheck)
            {
                timerCheck -= Time.deltaTime;
                if (timerCheck <= 0f)
                {
                    CheckFill();
                    timerCheck = timeCheck;
                }
            } 

            // The border is a box centred on the world origin: with border (5, 8) a glass at x =
            // -5.2 is out. GameOver(false) is called again on every frame that the glass stays
            // outside.
            if(Mathf.Abs(transform.position.x) >= border.x || Mathf.Abs(transform.position.y) >= border.y)
            { 
                HG_Controller.Instance.GameOver(false);
            }
        }
    }

    void CheckFill()
    {
        if(HG_WaterController.Instance.CheckGlassFill(GetCheckVectors()))
        {
            isGlassFilled = true;
            isCheck = false;
            HG_Controller.Instance.GlassFilled();
        }
    }

    /// <summary>
    /// Enabling only takes effect for an enabled glass, so a parked glass stays static; disabling
    /// always applies.
    /// </summary>
    public void SetEnablePhysics(bool _enable)
    {
        if (_enable)
        {
            if (isGlassEnabled)
            {
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }
        else
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
    }
}
