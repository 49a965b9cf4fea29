/*
 * Resizes the sprite at Start so it covers the whole orthographic camera view, and centres it at
 * world origin.
 */
using UnityEngine;

public class FullscreenSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        Vector2 worldScreenSize = new Vector2(Camera.main.aspect * worldScreenHeight, worldScreenHeight);
        Vector2 itemSclae = sr.sprite.bounds.size;
        Vector2 newSize = transform.localScale;
        // The larger of the two ratios is used so both axes are covered, and the overflowing axis
        // is cropped.
        newSize *= Mathf.Max(worldScreenSize.x / itemSclae.x, worldScreenSize.y / itemSclae.y);
        this.transform.position = Vector2.zero;
        this.transform.localScale = newSize;
    }

}
