/*
 * Shows the child GoodsInfo object while the pointer is over this element and hides it on exit;
 * Start hides it at first.
 */
using UnityEngine.EventSystems;
using UnityEngine;
public class TimeLimitQusetEvent : EventTrigger
{
    private GameObject goodsInfo;

    private void Start()
    {
        goodsInfo = transform.Find("GoodsInfo").gameObject;
        goodsInfo.SetActive(false);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        // Base calls come first so any entries registered on this EventTrigger still run.
        base.OnPointerExit(eventData);
        goodsInfo.SetActive(false);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        goodsInfo.SetActive(true);
    }
}
