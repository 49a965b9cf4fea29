/*
 * Hover tooltip for a stat label. Awake finds a shared panel, the grandparent's eighth child, and
 * hides it. Pointer enter shows it level with this object with a caption chosen by the object's
 * name, and pointer exit hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelneLix;

public class popPointerEventProInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    GameObject equipInfoPos;
    Text Info;
    void Awake()
    {
        equipInfoPos = transform.parent.parent.GetChild(7).gameObject;
        Info = equipInfoPos.transform.GetChild(1).GetComponent<Text>();
        equipInfoPos.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        equipInfoPos.SetActive(true);
        equipInfoPos.transform.position = new Vector2(equipInfoPos.transform.position.x, transform.position.y);
        string Infostr = string.Empty;
        if (name == "HP")
        {
            Infostr = "生命值";
        }
        else if (name == "Att")
        {
            Infostr = "攻击力";
        }
        else
        {
            Infostr = "攻击间隔";
        }
        Info.text = Infostr;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        equipInfoPos.SetActive(false);
    }
}
