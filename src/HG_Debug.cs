/*
 * Holds editor-only helpers for setting up level prefabs. Awake registers the instance and stores
 * the LEVEL field under the key that holds the current level, so play mode starts on that level.
 * The FixTriangles context-menu command loads each level prefab by name. It shows the water spawn
 * and the glasses, then restyles every sprite by the first letters of its object name: hint
 * colour, cube and circle sprites chosen by whether a Rigidbody2D is present, and platform
 * sprites. Cubes and platforms keep their size but move it from transform scale into sliced sprite
 * and collider size.
 */
using UnityEngine;

public class HG_Debug : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake wins.
    /// </summary>
    public static HG_Debug Instance;

    [Header("Level")]
    public int LEVEL;

    [Header("Levels And Items")]
    public GameObject levels;
    public GameObject items;

    [Header("Circle Dinamic Fix")]

    [Header("Fix")]
    public Sprite spriteDinamicTriangle;
    public Sprite spriteStaticTriangle;
    public Sprite spriteDefault;
    public Color colorHint;

    public Sprite spriteDinamicCube;
    public Sprite spriteStaticCube;
    public Sprite spriteDinamicCircle;
    public Sprite spriteStaticCircle;
    public Sprite spriteStaticPlatform;

    public GameObject glassPrefab;

    private void Awake()
    {
        Instance = this;
        PlayerPrefs.SetInt("HG_Controller_CurrentLevel", LEVEL);
    }

    [ContextMenu("FixTriangles")]
    public void FixTriangles()
    {
        // Tries "HG_Level_1" through "HG_Level_200"; numbers with no loadable prefab are skipped.
        for (int i = 1; i <= 200; i++)
        {
            GameObject level = ResourcesLoader.LoadGameObject("HG_Level_" + i);
            if (level != null)
            {
                Transform sour = level.GetComponent<HG_Level>().waterSpawn.transform;
                Transform trian = level.GetComponent<HG_Level>().waterSpawn.transform.GetChild(0); 
                // Logs the level number when the water spawn's first child is not at its parent's
                // origin.
                if (trian.localPosition != Vector3.zero)
                    Debug.Log(i);

                level.GetComponent<HG_Level>().waterSpawn.gameObject.SetActive(true);
                level.GetComponent<HG_Level>().waterSpawn.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.2f, 0.6f, 0.7f);
                level.GetComponent<HG_Level>().glass.gameObject.SetActive(true);
                if (level.GetComponent<HG_Level>().glass2 != null)
                    level.GetComponent<HG_Level>().glass2.gameObject.SetActive(true);

                SpriteRenderer[] objs = level.transform.GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < objs.Length; j++)
                {
                    // Names shorter than five characters are skipped, so the Substring(0, 5) and
                    // Substring(0, 4) checks below always have enough characters.
                    if (objs[j].name.Length < 5)
                        continue;

                    // Every sprite with a long enough name is reset to white first; the hint
                    // branch then overrides it.
                    objs[j].color = Color.white;

                    if (objs[j].name.Substring(0, 5) == "Trian")
                    {
                    }
                    if (objs[j].name.Substring(0, 4) == "Hint")
                    {
                        objs[j].color = colorHint;
                        objs[j].size = new Vector2(1f, 1f);
                    }
                    if (objs[j].name.Substring(0, 4) == "Cube")
                    {
                        if (objs[j].GetComponent<Rigidbody2D>() != null)
                            objs[j].sprite = spriteDinamicCube;
                        else
                            objs[j].sprite = spriteStaticCube;

                        // An exact 0.2 by 0.2 scale counts as already converted, so the sprite
                        // swap above still happens but resizing is skipped, as is every later name
                        // check for this renderer.
                        if (objs[j].transform.localScale.x == 0.2f && objs[j].transform.localScale.y == 0.2f)
                            continue;

                        objs[j].drawMode = SpriteDrawMode.Sliced;

                        // Each 0.2 of scale becomes 5.12 of sliced size: a scale of (0.4, 0.6)
                        // gives size (10.24, 15.36). The scale is then set back to 0.2, and the
                        // collider takes the new sprite size.
                        objs[j].GetComponent<SpriteRenderer>().size = new Vector2((objs[j].transform.localScale.x / 0.2f) * 5.12f, (objs[j].transform.localScale.y / 0.2f) * 5.12f);

                        if (objs[j].GetComponent<BoxCollider2D>() != null)
                            objs[j].GetComponent<BoxCollider2D>().size = objs[j].GetComponent<SpriteRenderer>().size;

                        objs[j].transform.localScale = Vector3.one * 0.2f;
                    }
                    if (objs[j].name.Substring(0, 4) == "Plat")
                    {
                        objs[j].sprite = spriteStaticPlatform;

                        // Same conversion as for cubes; platforms always get the static platform
                        // sprite, with no Rigidbody2D check.
                        if (objs[j].transform.localScale.x == 0.2f && objs[j].transform.localScale.y == 0.2f)
                            continue;

                        objs[j].drawMode = SpriteDrawMode.Sliced;

                        objs[j].GetComponent<SpriteRenderer>().size = new Vector2((objs[j].transform.localScale.x / 0.2f) * 5.12f, (objs[j].transform.localScale.y / 0.2f) * 5.12f);

                        if (objs[j].GetComponent<BoxCollider2D>() != null)
                            objs[j].GetComponent<BoxCollider2D>().size = objs[j].GetComponent<SpriteRenderer>().size;

                        objs[j].transform.localScale = Vector3.one * 0.2f;
                    }
                    // Both the "Circ" and "Cric" prefixes are treated as circles.
                    if (objs[j].name.Substring(0, 4) == "Circ" || objs[j].name.Substring(0, 4) == "Cric")
                    {
                        if (objs[j].GetComponent<Rigidbody2D>() != null)
                            objs[j].sprite = spriteDinamicCircle;
                        else
                            objs[j].sprite = spriteStaticCircle;

                        objs[j].transform.rotation = Quaternion.identity;
                    }
                }
            }
        }
    }
}
