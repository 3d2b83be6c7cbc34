/*
 * Each time the object is enabled, picks a random ImagePosition entry and applies its sprite and
 * local position to this object's SpriteRenderer.
 */
using UnityEngine;

public class itemImageCtrl : MonoBehaviour
{
    public ImagePosition[] imagePositions;
    SpriteRenderer render;
    void OnEnable()
    {
        if (render == null)
        {
            render = GetComponent<SpriteRenderer>();
        }
        // The integer Random.Range excludes its upper bound, so rnd is always a valid index into
        // imagePositions.
        var rnd = Random.Range(0, imagePositions.Length);
        render.sprite = imagePositions[rnd].sprite;
        transform.localPosition = imagePositions[rnd].pos;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
