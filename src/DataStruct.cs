/*
 * Serializable pairs: a drop prefab with its chance, and a sprite with a position.
 */
using UnityEngine;

[System.Serializable]
public struct DropItem
{
    public GameObject DropObject;
    public float Chance;
}

[System.Serializable]
public struct ImagePosition
{
    public Sprite sprite;
    public Vector3 pos;
}
