/*
 * Lets the player assign one hero to the slot keyed by UIInfo.Ins.POID. Awake spawns one hidden
 * HeroItem per DataList.HeroData entry, names it by its key and wires the buttons. OnEnable then
 * shows and labels the items that match Data.h and pre-selects the hero already stored under that
 * key. Toggle listeners keep heroID in step with the selection, and confirming runs CF, which
 * stores the hero in Data.PO and refreshes UIInfo and HeroContrler before the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using MelneLix;
using DG.Tweening;
using UnityEngine.Events;

public class POPHeroPO : PopUpBase
{
    public static POPHeroPO Ins = null;
    Button return_btn;
    Button CF_btn;//出仕
    Transform content;
    ToggleGroup toggleGroup;
    /// <summary>
    /// Name of the selected item, or null when none is selected; CF reads it.
    /// </summary>
    string heroID;
    private void Init()
    {
        Ins = this;
        CF_btn = transform.GetChild(1).GetChild(0).GetComponent<Button>();
        return_btn = transform.GetChild(1).GetChild(1).GetComponent<Button>();
        toggleGroup = transform.GetChild(2).GetComponent<ToggleGroup>();
        content = transform.GetChild(2).GetChild(0).GetChild(0);
        foreach (var dic in DataList.HeroData)
        {
            GameObject Item = Singleton<ZXResourceManager>.Instance.SpawnObj("HeroItem");
            Item.GetComponent<RectTransform>().SetParent(content);
            Item.name = dic.Key;
            Item.SetActive(false);
			Toggle toggle = Item.GetComponent<Toggle>();
			toggle.group = toggleGroup;
            toggle.isOn = false;
            toggle.onValueChanged.AddListener((isOn) => 
            {
                // An item turning on becomes heroID. An item turning off clears heroID only if
                // heroID still names that item, so the old item's off event cannot wipe a newer
                // choice, whichever order the group raises the events in.
                if (isOn || heroID == Item.name)
                {
                    heroID = isOn ? Item.name : null;
                }
           });
        }
        heroID = null;
    }

    private void BtnImit()
    {
        return_btn.onClick.AddListener(() => { Singleton<ZXUIManager>.Instance.Close(); });
        
        CF_btn.onClick.AddListener(() => { CF(); Singleton<ZXUIManager>.Instance.Close(); });
    }
    private void Awake()
    {
        Init();
        BtnImit();
    }
    private void OnEnable()
    {
        for (int i = 0; i < Data.h.Count; i++)
        {
            for (int j = 0; j < content.childCount; j++)
            {
                if (content.GetChild(j).name == Data.h[i])
                {
                    GameObject heroItem = content.GetChild(j).gameObject;
                    heroItem.SetActive(true);
                    heroItem.transform.GetChild(0).GetComponent<Image>().sprite = 
                        Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", heroItem.name);
                    heroItem.transform.GetChild(2).GetComponent<Text>().text = DataList.HeroData[heroItem.name].Name;
                    Toggle toggle = heroItem.GetComponent<Toggle>();
                    // The group is detached while isOn is forced off, because a group that
                    // disallows switching off may keep its only active toggle on. Turning it off
                    // also fires the listener and clears heroID if heroID names this item.
                    toggle.group = null;
                    toggle.isOn = false;
                    toggle.group = toggleGroup;
                    // Only the hero already stored under the current key is switched back on,
                    // which sets heroID through its listener.
                    if (Data.PO.ContainsKey(UIInfo.Ins.POID) && Data.PO[UIInfo.Ins.POID] == heroItem.name)
                    {
                        toggle.isOn = true;
                        break;
                    }
                }
            }
        }
    }
    private void CF()
    {
        if (heroID != null && heroID != string.Empty)
        {
            string curPOID = string.Empty;
            //看将官是否在其他官职
            foreach (var dic in Data.PO)
            {
                if (dic.Value == heroID)
                {
                    curPOID = dic.Key;
                    break;
                }
            }
            if (curPOID != string.Empty)
            {
                // The old key is set to null, not removed, so it stays in the dictionary and later
                // ContainsKey checks still find it.
                Data.PO[curPOID]=null;
            }
            if (Data.PO.ContainsKey(UIInfo.Ins.POID))//考虑官职未解锁
            {
                Data.PO[UIInfo.Ins.POID] = heroID;
            }
            else
            {
                Log.L("官职未解锁");
            }
            Log.L("刷新武将信息");
            // Both views refresh even when the current key was absent, since an earlier key may
            // still have been cleared.
            UIInfo.Ins.UpdataPO();
            HeroContrler.Ins.UpdateHero();
        }
    }
}
