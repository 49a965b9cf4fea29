/*
 * Hover tooltip for an equipment slot whose GameObject name keys Data.dicEquip and
 * DataList.EquipData. Awake finds a shared panel, the grandparent's fifth child, and hides it.
 * Pointer enter moves it level with this slot and fills in the name and a value; pointer exit
 * hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelneLix;

public class popPointerEventEquipInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    GameObject equipInfoPos;
    Text equipName;
    Text equipInfo;
    void Awake()
    {
        equipInfoPos = transform.parent.parent.GetChild(4).gameObject;
        equipName = equipInfoPos.transform.GetChild(1).GetComponent<Text>();
        equipInfo = equipInfoPos.transform.GetChild(2).GetComponent<Text>();
        equipInfoPos.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        equipInfoPos.SetActive(true);
        equipInfoPos.transform.position = new Vector2(equipInfoPos.transform.position.x, transform.position.y);
        if (Data.dicEquip[name].QHLv > 0)
        {
            equipName.text = Data.dicEquip[name].Name + "+" + Data.dicEquip[name].QHLv;
        }
        else
        {
            equipName.text = Data.dicEquip[name].Name;
        }
        // The value is QHPro at the current QHLv plus Pro at SXLv. IDs 100–199 raise it to 1 +
        // 0.01 × the level of "15" (50 at level 10 gives 50^1.1 ≈ 73.9); IDs 200–299 multiply it
        // by 1 + 0.01 × the level of "16".
        float pro = DataList.EquipData[name].QHPro[Data.dicEquip[name].QHLv] + Data.dicEquip[name].Pro[Data.dicEquip[name].SXLv];
        switch (int.Parse(Data.dicEquip[name].ID) / 100)
        {
            case 1:
                if (Goods.NewEquipContainsKey("15"))
                {
                    pro = Mathf.Pow(pro,1+0.01f*Goods.GetNewEquip("15").lv);
                }
                break;
            case 2:
                if (Goods.NewEquipContainsKey("16"))
                {
                    pro = pro * (1 + 0.01f * Goods.GetNewEquip("16").lv);
                }
                break;
            default:
                break;
        }
        // The first character of the name picks the template (digit 1 selects index 0), and its
        // XXX placeholder is replaced with the value.
        equipInfo.text = equipInfo.text = Const.equipInfoArr[int.Parse(name[0].ToString()) - 1].Replace("XXX", Tools.DoubleToE(pro));
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        equipInfoPos.SetActive(false);
    }
}
