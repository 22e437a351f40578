using UnityEngine;

/// <summary>
/// The colours of the disk's parts: the slime's own colour and the level's colour, laid out in
/// order, at random or as a gradient, by level. The bullets take the colour of the part they paint,
/// or the rainbow material in a rainbow attack.
/// </summary>
public class PaintPop_ColorsController : MonoBehaviour {
    public static PaintPop_ColorsController Instance;

    [Header("Type")]
    public PaintPop_ColorsController_TypeColored typeColored;

    [Header("Colors")]
    public Color[] levelColors;
    public Material paintMaterial;
    public Material rainbowMaterial;

    private Material[] materials;
    private PaintPop_Controller pp_controller;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// With _isRepaintDisk the parts already painted take their new colours (after the slime
    /// changed).
    /// </summary>
    public void Init(int _levelIndex, bool _isRepaintDisk) {
        pp_controller = PaintPop_Controller.Instance;
        PaintPop_Player player = pp_controller.player;
        PaintPop_Disk disk = pp_controller.disk;

        typeColored = (PaintPop_ColorsController_TypeColored)(_levelIndex % 3);
        Color slimeColor = player.slimeMaterials[player.curSlimeMaterialIndex].color;
        Color levelColor = levelColors[_levelIndex % levelColors.Length];

        materials = new Material[disk.maxIndex];
        for (int i = 0; i < materials.Length; i++) {
            materials[i] = new Material(paintMaterial);
            switch (typeColored) {
                case PaintPop_ColorsController_TypeColored.InOrded:
                    materials[i].color = (i % 2 == 0) ? slimeColor : levelColor;
                    break;
                case PaintPop_ColorsController_TypeColored.Random:
                    materials[i].color = (Random.Range(0, 2) == 0) ? slimeColor : levelColor;
                    break;
                case PaintPop_ColorsController_TypeColored.Gradient:
                    materials[i].color = Color.Lerp(slimeColor, levelColor, (float)i / Mathf.Max(materials.Length - 1, 1));
                    break;
            }
        }

        if (_isRepaintDisk) {
            for (int i = 0; i < disk.curIndex; i++) {
                disk.parts[i].mr.material = materials[i];
            }
        }
    }

    public Material GetMaterial(int _index) {
        return materials[_index];
    }

    public void ChangeMaterial_Bullet(PaintPop_Bullet _bullet) {
        if (pp_controller.mode == PaintPop_Controller_Mode.Rainbow) {
            _bullet.mr.material = rainbowMaterial;
        }
        else {
            _bullet.mr.material = materials[pp_controller.disk.curIndex];
        }
    }
}
