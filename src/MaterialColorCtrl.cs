/*
 * On every frame, writes three inspector colours into three groups of materials: background,
 * character (plus the character sprite's own material) and enemy. A colour changed in the
 * inspector during play shows at once, on every renderer that uses those materials.
 */
using UnityEngine;

public class MaterialColorCtrl : MonoBehaviour
{
    public Material[] BackGMat;
    public Color BackColor;

    [Space(10)]
    public Material[] CharaMat;
    public SpriteRenderer CharaObj;
    public Color CharacterColor;

    [Space(10)]
    public Material[] EnemyMat;
    public Color EnemyColor;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int x = 0; x < BackGMat.Length; x++)
        {
            BackGMat[x].color = BackColor;
        }

        CharaObj.material.color = CharacterColor;
        for (int x = 0; x < CharaMat.Length; x++)
        {
            CharaMat[x].color = CharacterColor;
        }

        for (int x = 0; x < EnemyMat.Length; x++)
        {
            EnemyMat[x].color = EnemyColor;
        }
    }
}
