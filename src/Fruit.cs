/*
 * Serializable pair of a sprite and a blend colour, set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class Fruit
{
    public Sprite sprite;
    public Color blendColor;
}
