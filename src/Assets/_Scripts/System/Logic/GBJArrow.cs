/*
 * Each frame recomputes the sprite's sorting order and scale from the object's world y position.
 */
using UnityEngine;

public class GBJArrow : MonoBehaviour
{
    SpriteRenderer sr;
    int Y;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Sorts one step above the value Tools.LayerNum gives for this y.
        sr.sortingOrder = Tools.LayerNum(transform.position.y) + 1;
        transform.localScale = Tools.SetScale(transform.position.y);
    }
}
