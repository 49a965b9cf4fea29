/*
 * Runs the new-equipment panel. It spawns one list item for each DataList.NewEquipData entry and
 * shows only those in Data.dicNewEquips. Pay spends QH at a price indexed by
 * Data.payNewEquipNumber and grants one entry that is neither owned nor in dicDesNewEquips; the
 * two dictionaries together count as obtained. At certain purchase counts, ids "17" and "2" are
 * chosen by fixed rules. Each item's level-up button charges the summed cost of 1, 10 or a
 * computed "Max" count of levels; the mode cycles through LvNumber and is read back from
 * lvNumText. An upgrade plays a sound and a fade-and-move animation on the CanvasGroup, and then
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MelneLix;
using System.Collections;
using System.Collections.Generic;

public class ZUINewEquip : MonoBehaviour
{
    public static ZUINewEquip Ins;

    /// <summary>
    /// Marks the upgrade mode: neither image for "1", the first for "10", and both for "Max".
    /// </summary>
    private readonly GameObject[] lvImage = new GameObject[2];
    /// <summary>
    /// These parallel lists are filled in DataList.NewEquipData order by NewEquipInit, so position
    /// i always refers to equipment index i.
    /// </summary>
    private readonly List<GameObject> newEquipItem = new List<GameObject>();
    private readonly List<Text> newEquipName = new List<Text>();
    private readonly List<Text> newEquipInfo = new List<Text>();
    private readonly List<Text> newEquipQH = new List<Text>();
    private readonly List<GameObject> Btn = new List<GameObject>();
    private readonly List<GameObject> MaxLv = new List<GameObject>();

    /**炼化显示和标题ig*/
    public Text QH { get; private set; }
    public Text SW { get; private set; }

    /**升级炼化*/
    private Transform PayEquip;
    private Transform content;
    private Text NewEquipNumber;
    private Text payQHNum;
    private Image payBtn;
    private GameObject payAllT;
    private Text lvNumText;

    private AudioSource source;
    //升级神器类型 1单次 2 10次 0全部
    private int lvNumMode = 0;
    private int _index = 16;
    private CanvasGroup anim;
    #region 方法
    private void Awake()
    {
        // These lookups go by child index, so reordering the prefab hierarchy breaks them.
        QH = transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();
        SW = transform.GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>();
        transform.GetChild(1).GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(delegate () {
            Variable.isBox = false;
            Variable.isSW = true;
            Singleton<ZXUIManager>.Instance.OpenPanel<UIShop>(MelneLix.UIType.WINDOW);
        });

        PayEquip = transform.GetChild(2);
        content = transform.GetChild(3).GetChild(0).GetChild(0);
        NewEquipNumber = PayEquip.GetChild(0).GetComponent<Text>();
        payQHNum = PayEquip.GetChild(1).GetComponent<Text>();
        PayEquip.GetChild(2).GetComponent<Button>().onClick.AddListener(Pay);
        payAllT = PayEquip.GetChild(2).GetChild(1).gameObject;
        payBtn = PayEquip.GetChild(2).GetComponent<Image>();
        if(Data.dicNewEquips.Count+ Data.dicDesNewEquips.Count==DataList.NewEquipData.Count)
        {
            payBtn.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
        }
        PayEquip.GetChild(3).GetComponent<Button>().onClick.AddListener(LvNumber);
        lvImage[0] = PayEquip.GetChild(3).GetChild(0).GetChild(0).gameObject;
        lvImage[1] = PayEquip.GetChild(3).GetChild(0).GetChild(1).gameObject;
        lvNumText = PayEquip.GetChild(3).GetChild(1).GetComponent<Text>();
        lvNumMode = 1;
        NewEquipInit();
        // Resetting to 0 makes this LvNumber call switch to "1" mode and fill every item's text,
        // so the panel opens in single-level mode.
        lvNumMode = 0;
        LvNumber();

        source = transform.GetComponent<AudioSource>();
        source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "NewEquipUp");
        source.Stop();

        anim = transform.GetChild(4).GetComponent<CanvasGroup>();

        transform.Find("Btn_Forge").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (Data.dicDesNewEquips.Count > 0)
            {
                Singleton<ZXUIManager>.Instance.OpenPanel<POPForge>(UIType.WINDOW);
            }
            else
            {
                UIManager.Ins.Hint("无可重铸的神器");
            }

        });
        transform.Find("Btn_BZ").GetComponent<Button>().onClick.AddListener(() =>
        {

            Variable.PopInfoID = "NewEquipInfo";
            Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>(UIType.WINDOW);
        });
    }

    private void OnEnable()
    {
        source.Stop();
        // OnEnable runs before the first Start, so Ins stays null and the refresh is left to
        // Start.
        if (Ins != null)
        {
            UIManager.Ins.UpdateQH();
            UIManager.Ins.UpdateSW();
            UpdateNewEquipItem();
            anim.alpha = 0f;
        }
    }


    private void Start()
    {
        anim.alpha = 0f;
        Ins = this;
        UIManager.Ins.UpdateQH();
        UIManager.Ins.UpdateSW();
        // The obtained count is owned plus destroyed, out of the full list.
        NewEquipNumber.text = string.Format("已获得{0}/{1}", Data.dicNewEquips.Count + Data.dicDesNewEquips.Count, DataList.NewEquipData.Count);
        if (Data.dicNewEquips.Count + Data.dicDesNewEquips.Count != DataList.NewEquipData.Count)
        {
            payAllT.SetActive(false);
            payQHNum.text = Tools.DoubleToAa(Const.PaySQ_qh[Data.payNewEquipNumber]);
        }
        else
            payQHNum.gameObject.SetActive(false);


    }

    private void NewEquipInit()
    {
        for (int i = 0; i < DataList.NewEquipData.Count; i++)
        {
            GameObject go = Singleton<ZXResourceManager>.Instance.SpawnObj("NewEquipItem");
            go.transform.SetParent(content);
            go.transform.localScale = Vector3.one;
            // The item's name is its index string. It is used as the equipment ID and as the
            // sprite name, and GetEquip parses it back as a DataList index.
            go.name = i.ToString();
            go.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/NewEquip", go.name);
            newEquipName.Add(go.transform.GetChild(1).GetComponent<Text>());
            newEquipInfo.Add(go.transform.GetChild(2).GetComponent<Text>());
            newEquipQH.Add(go.transform.GetChild(3).GetComponent<Text>());

            Btn.Add(go.transform.GetChild(4).gameObject);
            MaxLv.Add(go.transform.GetChild(5).gameObject);
            go.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(() =>
            {
                // POPDestroy reads this id when it opens.
                Variable.desNewEquipId = go.name;
                Singleton<ZXUIManager>.Instance.OpenPanel<POPDestroy>(MelneLix.UIType.WINDOW);
            });
            go.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
            {
                NewEquipLvUp(go.name);
            });
            newEquipItem.Add(go);
            if (!Data.dicNewEquips.ContainsKey(go.name))
                go.SetActive(false);
        }

    }

    /// <summary>
    /// Fills item index's name, description and upgrade cost. It returns early when
    /// Goods.NewEquipContainsKey rejects the index.
    /// </summary>
    private void SetNewEquipInfo(int index)
    {
        if(!Goods.NewEquipContainsKey(index.ToString()))
        {
            return;
        }
        string equipName = string.Empty;
        string info = string.Empty;
        if (Data.dicNewEquips.ContainsKey(index.ToString()))
        {
            equipName = DataList.NewEquipData[index].Name + "\t等级:" + Data.dicNewEquips[index.ToString()].lv;
            info = DataList.NewEquipData[index].info.Replace("<value>", NewEquipManager.GetValueStr(index.ToString()));
            // At the cap, the upgrade button and cost are hidden and the max marker is shown.
            if (Data.dicNewEquips[index.ToString()].lv >= DataList.NewEquipData[index].MaxLv)
            {
                Btn[index].SetActive(false);
                newEquipQH[index].gameObject.SetActive(false);
                MaxLv[index].SetActive(true);

            }
            else
            {
                MaxLv[index].SetActive(false);
                Btn[index].SetActive(true);
                newEquipQH[index].gameObject.SetActive(true);
            }
        }
        else
        {
            equipName = DataList.NewEquipData[index].Name;
            info = DataList.NewEquipData[index].info.Replace("<value>", NewEquipManager.GetValueStr(index.ToString()));
            MaxLv[index].SetActive(false);
        }

        newEquipName[index].text = equipName;
        newEquipInfo[index].text = info;

        // Example: at level 3 in "10" mode, the loop sums GetLvUpQH for levels 4 to 13.
        int lvUpCount = 1;
        if (lvNumText.text == "10")
            lvUpCount = 10;
        else if (lvNumText.text == "Max")
            lvUpCount = MaxLvs(index.ToString());
        double qh = 0;
        NewEquip newEquip = Goods.GetNewEquip(index.ToString());
        //计算有效级数
        for (int i = 1; i <= lvUpCount; i++)
        {
            qh += NewEquipManager.GetLvUpQH(newEquip.ID, newEquip.lv + i);
        }

        Log.E(newEquip.Name + "|" + lvUpCount + "|" + qh);
        // NewEquipLvUp rounds the same way, so the displayed cost equals the charged cost.
        qh = System.Math.Round(qh);
        newEquipQH[index].text = Tools.DoubleToAa(qh);


    }
    /// <summary>
    /// 炼化神器购买
    /// </summary>
    private void Pay()
    {

        if (Data.Goods["5"] >= Const.PaySQ_qh[Data.payNewEquipNumber])
        {
            // This is checked after the price test, so a short balance shows the QH hint even when
            // the collection is complete.
            if (Data.dicNewEquips.Count + Data.dicDesNewEquips.Count == DataList.NewEquipData.Count)
            {
                UIManager.Ins.Hint(string.Format("新神器正在制作中..."));
                return;
            }
            Goods.SubQH(Const.PaySQ_qh[Data.payNewEquipNumber]);
            // The count rises before the next price is read, so the label shows the price of the
            // following purchase.
            Data.payNewEquipNumber++;
            int num = Data.dicDesNewEquips.Count + Data.dicNewEquips.Count;
            Log.L("当前抽取次数" + num);
            // num is counted before this purchase is granted. If this purchase completes the
            // collection, no later price exists and the label is hidden.
            if (num + 1 != DataList.NewEquipData.Count)
                payQHNum.text = Tools.DoubleToAa(Const.PaySQ_qh[Data.payNewEquipNumber]);
            else
                payQHNum.gameObject.SetActive(false);

            // Random.Range(0, 100) gives 0 to 99, so "17" is granted with a 60% chance at num 3
            // and 80% at num 4, and always at num 5, while it is neither owned nor destroyed.
            if (num == 3 || num == 4 || num == 5)
            {
                if (!Data.dicNewEquips.ContainsKey("17") && !Data.dicDesNewEquips.ContainsKey("17"))
                {
                    //60 80 100

                    int ran = Random.Range(0, 100);
                    switch (num)
                    {
                        case 3:
                            if (ran < 60)
                                GetEquip("17");
                            else
                                NewEquipID();
                            break;
                        case 4:
                            if (ran < 80)
                                GetEquip("17");
                            else
                                NewEquipID();
                            break;
                        case 5:
                            GetEquip("17");
                            break;
                    }
                }
                else
                    NewEquipID();

            }

            else if (num == 6)
            {
                if (!Data.dicNewEquips.ContainsKey("2") && !Data.dicDesNewEquips.ContainsKey("2"))
                {
                    GetEquip("2");
                }
                    
                else
                    NewEquipID();
            }
            else
            {
               NewEquipID();
            }
            
            NewEquipNumber.text = string.Format("已获得{0}/{1}", Data.dicNewEquips.Count + Data.dicDesNewEquips.Count, DataList.NewEquipData.Count);
            // The button switches to the "off" look only once, guarded by payAllT.
            if (Data.dicNewEquips.Count + Data.dicDesNewEquips.Count == DataList.NewEquipData.Count&&!payAllT.activeSelf)
            {
                if (payBtn.sprite.name != "off")
                {
                    payBtn.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
                }
                payAllT.SetActive(true);
            }
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("转生相关1：购买神器");
            }
        }
        else
        {
            UIManager.Ins.Hint(string.Format("器魂不足，转生获取器魂。"));
        }
    }



    /// <summary>
    /// Picks uniformly among entries that are neither owned nor destroyed; Random.Range's upper
    /// bound is exclusive.
    /// </summary>
    private void NewEquipID()
    {
        List<string> idNameList = new List<string>();
        foreach (NewEquip idValue in DataList.NewEquipData)
        {
            //查找没获得未重铸的神器
            if (!Data.dicNewEquips.ContainsKey(idValue.ID) && !Data.dicDesNewEquips.ContainsKey(idValue.ID))
            {
                idNameList.Add(idValue.ID);
            }
        }
        string NewEquipName = idNameList[Random.Range(0, idNameList.Count)];
        int index = int.Parse(NewEquipName);
        GetEquip(NewEquipName);
    }

    private void UpdateNewEquipItem()
    {
        for (int i = 0; i < newEquipItem.Count; i++)
        {
            // Each item in turn is moved to the top, which reverses the order. Example: items 0,
            // 1, 2 end up displayed as 2, 1, 0.
            newEquipItem[i].transform.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Grants equipID at level 1 and opens the award pop-up. Type 0 refreshes the hero and type 1
    /// refreshes the buffs. It records _index for UpdateItem_GetNewEquip, then saves.
    /// </summary>
    private void GetEquip(string equipID)
    {
        if (!Data.dicNewEquips.ContainsKey(equipID))
        {
            NewEquip newEquip = DataList.NewEquipData[int.Parse(equipID)];
            //获得时设为1
            newEquip.lv = 1;
            Goods.AddNewEquip(equipID, newEquip);
            Singleton<ZXUIManager>.Instance.OpenPanel<POPAward>(MelneLix.UIType.WINDOW);
            POPAward.Ins.PlayNewEquip(newEquip);
            if (newEquip.type == 0)
            {
                HeroContrler.Ins.UpdateHero();
            }
            else if (newEquip.type == 1)
            {
                //增加buff
                NewEquipManager.SetAddBuff();
            }

            SetNewEquipInfo(int.Parse(equipID));
            QusetManager.Ins.UpdateCJInfo();
        }
        else
        {
            UIManager.Ins.Hint("已经有该神器(这句话=BUG)" + equipID);
        }
        _index = int.Parse(equipID);

        Singleton<ZXSaveManager>.Instance.SaveAll();
    }

    /// <summary>
    /// Shows the item recorded by GetEquip at the top of the list, then resets _index to 16.
    /// </summary>
    public void UpdateItem_GetNewEquip()
    {
        newEquipItem[_index].SetActive(true);
        newEquipItem[_index].transform.SetSiblingIndex(0);
        _index = 16;
    }

    /// <summary>
    /// Hides every item, then shows those still owned. It refreshes the price because POPDestroy
    /// lowers payNewEquipNumber.
    /// </summary>
    public void UpdateItem_DesNewEquip()
    {
        for (int i = 0; i < newEquipItem.Count; i++)
        {
            newEquipItem[i].SetActive(false);
        }
        foreach (var item in Data.dicNewEquips)
        {
            newEquipItem[int.Parse(item.Key)].SetActive(true);
        }
        payQHNum.text = Tools.DoubleToAa(Const.PaySQ_qh[Data.payNewEquipNumber]);
    }
    /// <summary>
    /// Also refills each item's text after a forge.
    /// </summary>
    public void UpdateItem_Forge()
    {
        UpdateItem_DesNewEquip();
        for (int i = 0; i < DataList.NewEquipData.Count; i++)
        {
            SetNewEquipInfo(i);
        }
    }
    /// <summary>
    /// 更新装备等级
    /// </summary>
    private void NewEquipLvUp(string ID)
    {
        int lvUpCount = 1;
        if (lvNumText.text == "10")
            lvUpCount = 10;
        else if (lvNumText.text == "Max")
            lvUpCount = MaxLvs(ID);
        double qh = 0;
        NewEquip newEquip = Goods.GetNewEquip(ID);
        Log.L(newEquip.Name + "|等级提升：" + lvUpCount);
        //计算有效级数
        for (int i = 1; i <= lvUpCount; i++)
        {
            qh += NewEquipManager.GetLvUpQH(newEquip.ID, newEquip.lv + i);
        }
        qh = System.Math.Round(qh);
        if (Goods.GetQH >= qh)
        {
            if (Data.Source_IsOn)
            {
                source.Play();
            }
            else
            {
                source.Stop();
            }
            Anim();
            Goods.SubQH(qh);
            Data.dicNewEquips[ID].lv += lvUpCount;
            if (Data.dicNewEquips[ID].MaxLv != 0)
                Data.dicNewEquips[ID].lv = (int)Mathf.Min((float)Data.dicNewEquips[ID].lv, Data.dicNewEquips[ID].MaxLv);
            if (Data.dicNewEquips[ID].type == 0)
            {
                HeroContrler.Ins.UpdateHero();
            }
            else
            {
                NewEquipManager.SetAddBuff();
            }
            Singleton<ZXSaveManager>.Instance.SaveAll();

            // In "Max" mode every item's count depends on the shared QH balance that was just
            // spent, so every item is refilled; the other modes refill only this item.
            if (lvNumMode == 0)
            {
                for (int i = 0; i < DataList.NewEquipData.Count; i++)
                {
                    SetNewEquipInfo(i);
                }
            }
            else
            {
                SetNewEquipInfo(int.Parse(ID));
            }
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("转生相关2：神器升级");
            }
        }
        else
        {
            UIManager.Ins.Hint(string.Format("器魂不足"));
        }

    }
    /// <summary>
    /// 升级按钮
    /// </summary>
    private void LvNumber()
    {
        // Each press cycles the mode from "1" to "10" to "Max" and back to "1", then recomputes
        // every item's cost.
        if (lvNumMode == 0)
        {
            lvImage[0].SetActive(false);
            lvImage[1].SetActive(false);
            lvNumText.text = "1";
            lvNumMode = 1;
        }
        else if (lvNumMode == 1)
        {
            lvImage[0].SetActive(true);
            lvImage[1].SetActive(false);
            lvNumText.text = "10";
            lvNumMode = 2;
        }
        else if (lvNumMode == 2)
        {
            lvImage[0].SetActive(true);
            lvImage[1].SetActive(true);
            lvNumText.text = "Max";
            lvNumMode = 0;
        }
        for (int i = 0; i < DataList.NewEquipData.Count; i++)
        {
            SetNewEquipInfo(i);
        }

    }

    /// <summary>
    /// max 下计算正确的lvUpCount
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    private int MaxLvs(string ID)
    {
        NewEquip newEquip = Goods.GetNewEquip(ID);
        int lvUpCount = 1;
        double qh = 0;
        if (newEquip.MaxLv != float.PositiveInfinity)
        {
            if (newEquip.lv >= newEquip.MaxLv)
            {
                return 1;
            }
            //计算有效级数
            for (int i = 1; i < newEquip.MaxLv; i++)
            {

                qh += NewEquipManager.GetLvUpQH(newEquip.ID, newEquip.lv + i);
                lvUpCount = i;
                if (qh > Goods.GetQH)
                {
                    lvUpCount = i - 1;
                    if (lvUpCount == 0)
                    {
                        lvUpCount = 1;
                    }
                    return lvUpCount;
                }
            }
        }
        else
        {
            Debug.LogError("这里应该不出现了");
            int j = 1;
            double lvUpQH = 0;
            // The do-while stops at the first sum that reaches QH; j - 2 drops the extra increment
            // and that last level, with a floor of 1.
            do
            {
                lvUpQH = NewEquipManager.GetLvUpQH(newEquip.ID, newEquip.lv + j);
                qh += lvUpQH;
                j++;
            } while (qh < Goods.GetQH);
            lvUpCount = j - 2;
            if (lvUpCount <= 0)
            {
                lvUpCount = 1;
            }
            Log.E(string.Concat(newEquip.Name, "|", lvUpCount, "|", Tools.DoubleToE(qh)));
            return lvUpCount;
        }

        Log.E(string.Concat(newEquip.Name, "|", newEquip.MaxLv, "|", lvUpCount, "|", Tools.DoubleToE(qh)));
        return lvUpCount;

    }

    /// <summary>
    /// Shows the effect at full alpha and starts a fade-in. It then tweens up over 0.3 s and back
    /// to the origin over 0.2 s. At the end it stops the fade-in chain, starts a fade-out while the
    /// panel is active, and sets alpha to 0.
    /// </summary>
    private void Anim()
    {
        anim.alpha = 1f;
        anim.transform.position = Vector3.down * 0.5f;
        StartCoroutine(IFade(anim, 0.5f, true));
        anim.transform.DOMove(Vector3.up * 0.2f, 0.3f).onComplete = delegate () {
            anim.transform.DOMove(Vector3.zero, 0.2f).onComplete = delegate () {
                if (gameObject.activeSelf)
                {
                    StopAllCoroutines();
                    StartCoroutine(IFade(anim, 1f, false));
                }
                anim.alpha = 0;
            };
        };
    }

    /// <summary>
    /// Steps alpha by 0.1 per call and waits time * 0.1 real seconds, ignoring Time.timeScale, then
    /// calls itself again until alpha is 1 or the panel is inactive. Example: with time 0.5, each
    /// step waits 0.05 s, so a fade-in from 0 takes about 0.5 s.
    /// </summary>
    private IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        if (fadeIn) cg.alpha = Mathf.Min(cg.alpha += 0.1f, 1);
        else cg.alpha = Mathf.Min(cg.alpha -= 0.1f, 1);
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if (cg.alpha != 1 && gameObject.activeSelf) StartCoroutine(IFade(cg, time, fadeIn));
    }

    #endregion

}
