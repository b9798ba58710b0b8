/*
 * Scrolls this renderer's main texture continuously, setting its offset to elapsed time multiplied
 * by scrollSpeed_X and scrollSpeed_Y each frame, so the offset grows without bound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScrollUV : MonoBehaviour
{
    public float scrollSpeed_X;
    public float scrollSpeed_Y;

    public ScrollUV()
    {
        scrollSpeed_X = 0.5f;
        scrollSpeed_Y = 0.5f;
    }

    public virtual void Update()
    {
        float offsetX = Time.time * scrollSpeed_X;
        float offsetY = Time.time * scrollSpeed_Y;
        this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
