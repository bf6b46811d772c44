/*
 * Chooses between Texture and Sprite image kinds, zero and one respectively.
 */
using UnityEngine;

public enum ImageType
{
    Texture,
    Sprite,
}
