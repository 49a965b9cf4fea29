/*
 * Applies a fixed sort order at Start. UI objects get a Canvas with override sorting set to order,
 * plus a GraphicRaycaster when isBtn so they still receive clicks. Otherwise, every Renderer on
 * the object and its children gets order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;
    public bool isBtn = true;
    // Start is called before the first frame update
    void Start()
    {
        if(isUI)
        {
            Canvas canvas = this.GetComponent<Canvas>();
            if(canvas == null)
            {
                // An existing Canvas is reused; one is added only when none is present.
                canvas = this.gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
            if(isBtn)
            {
                GraphicRaycaster graphicRaycaster = this.GetComponent<GraphicRaycaster>();
                if(graphicRaycaster == null)
                {
                    graphicRaycaster = this.gameObject.AddComponent<GraphicRaycaster>();
                }
            }
        }
        else
        {
            Renderer[] Renderers = GetComponentsInChildren<Renderer>();
            foreach(Renderer item in Renderers)
            {
                item.sortingOrder = order;
            }
        }
    }
}
