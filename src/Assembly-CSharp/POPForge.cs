/*
 * Forge popup that lists every entry in Data.dicDesNewEquips as a row and lets the player spend 器魂
 * to rebuild it at level 1. Rows are built once per key and cached in dicDesNewEquipItems, then
 * re-filled by SetItem on each refresh from Start, OnEnable or a purchase. Buying goes through the
 * shared confirmation panel: BuyDesNewEquip stores a message and a callback in Variable and opens
 * POPTrueRoFalse, and the callback does the charge, bookkeeping, refresh and save. The price of a
 * forge is the entry of Const.PaySQ_qh at Data.payNewEquipNumber, so it moves with the number of
 * forges done.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;

public class POPForge : PopUpBase
{
    //单利
    public static POPForge Ins;

    //获取数据
    private Transform content;
    private Transform itemContent;
    private Text txt_QHNumber;    //器魂数量

    public Text Txt_QHNumner { get { return txt_QHNumber; } }

    //可打造的物品
    private Dictionary<string, GameObject> dicDesNewEquipItems;

    private void Awake()
    {
        //获取数据
        content = transform.Find("Content");
        txt_QHNumber = content.Find("Txt_QHNumber").GetChild(1).GetComponent<Text>();
        itemContent = content.Find("Items").GetChild(0).GetChild(0);

        //关闭按钮
        content.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            ZXUIManager.Instance.ClosePanel<POPForge>(false);
        });

        dicDesNewEquipItems = new Dictionary<string, GameObject>();
    }

    private void Start()
    {
        Ins = this;
        UpdateItems();
    }

    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start, while Ins is still unset, so Start
        // builds the list; later re-openings refresh it here.
        if (Ins != null)
        {
            UpdateItems();
        }
    }

    //更新列表
    private void UpdateItems()
    {
        UIManager.Ins.UpdateQH();
        foreach (var item in Data.dicDesNewEquips)
        {
            if (!dicDesNewEquipItems.ContainsKey(item.Key))
            {
                // Each key gets exactly one row, named after the key, because SetItem looks the
                // equipment up by the row's name.
                GameObject go = Instantiate(ZXResourceManager.Instance.SpawnObj("DesNewEquipItem"), itemContent);
                go.name=item.Key;
                SetItem(go);

                dicDesNewEquipItems.Add(go.name, go);
            }
            else
            {
                SetItem(dicDesNewEquipItems[item.Key]);
            }
        }
    }

    //设置条目
    private void SetItem(GameObject _go)
    {
        _go.SetActive(true);
        // The row name is used as the equipment ID; if Goods does not return an entry, the row is
        // destroyed and nothing else is filled in.
        NewEquip ne = Goods.GetDesNewEquip(_go.name);
        if (ne == null)
        {
            Destroy(_go);
            Debug.LogWarning("熔炉里未找到该神器！");
            return;
        }

        Transform itemCtn = _go.transform.Find("ItemContent");
        itemCtn.Find("Img_NewEquipImage").GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/NewEquip", ne.ID);
        itemCtn.Find("Txt_NewEquipName&Lv").GetComponent<Text>().text = string.Format("{0}  <size=38>(等级：{1})</size>", ne.Name, ne.lv);
        itemCtn.Find("Txt_NewEquipInfo").GetComponent<Text>().text = ne.info.Replace("<value>", NewEquipManager.GetValueStr(ne.ID));
        // The price is indexed by the count of forges already done, e.g. after two forges it reads
        // index 2, and every row shows the same price.
        itemCtn.Find("Txt_ExpendQHNumber").GetComponent<Text>().text = Tools.DoubleToAa(Const.PaySQ_qh[Data.payNewEquipNumber]);

        //打造按钮
        Button btn = itemCtn.Find("Btn_Buy").GetComponent<Button>();
        // Rows are re-filled on each refresh, so old listeners are removed first; otherwise one
        // click would run BuyDesNewEquip once per earlier refresh.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            BuyDesNewEquip(ne.ID);
        });
    }

    //购买可打造的神器
    private void BuyDesNewEquip(string _newEquipId)
    {
        NewEquip ne = Goods.GetDesNewEquip(_newEquipId);
        if (ne == null)
        {
            UIManager.Ins.Hint("神器已存在");
            return;
        }
        Variable.trueRoFalseInfo = string.Format("确认消耗{0}器魂\n重铸{1}(等级：1)吗？", Tools.DoubleToAa(Const.PaySQ_qh[Data.payNewEquipNumber]), ne.Name);
        Variable.TrueAction = () =>
        {
            // Balance and price are read again when the player confirms, not when the dialog
            // opens.
            if (Const.PaySQ_qh[Data.payNewEquipNumber] <= Goods.GetQH)
            {
                NewEquip newEquip = Goods.ForgeDesNewEquip(_newEquipId);
                // Only a successful add charges the cost and advances the price index; a failed
                // add costs nothing.
                if (Goods.AddNewEquip(_newEquipId, newEquip))
                {
                    Goods.SubQH(Const.PaySQ_qh[Data.payNewEquipNumber]);
                    Data.payNewEquipNumber++;
                    dicDesNewEquipItems[_newEquipId].SetActive(false);
                    UIManager.Ins.Hint("神器重铸成功");
                }
                else
                {
                    UIManager.Ins.Hint("神器重铸失败");
                }

                ZUINewEquip.Ins.UpdateItem_Forge();

                // When nothing is left to forge, the popup closes instead of refreshing an empty
                // list.
                if (Data.dicDesNewEquips.Count > 0)
                {
                    UpdateItems();
                }
                else
                {
                    ZXUIManager.Instance.ClosePanel<POPForge>(false);
                }

                // Type 0 refreshes the hero and type 1 reapplies buffs; other types skip this
                // step.
                if (newEquip.type == 0)
                {
                    HeroContrler.Ins.UpdateHero();
                }
                else if (newEquip.type == 1)
                {
                    NewEquipManager.SetAddBuff();
                }

                ZXSaveManager.Instance.SaveAll();
                ZXUIManager.Instance.ClosePanel<POPTrueRoFalse>(false);
            }
            else
            {
                UIManager.Ins.Hint("器魂不足");
            }
        };
        ZXUIManager.Instance.OpenPanel<POPTrueRoFalse>(UIType.WINDOW);
    }
}
