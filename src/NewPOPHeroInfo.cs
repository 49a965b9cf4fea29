/*
 * Runs the hero panel. It has six slots that show the heroes placed on the 2×3 board. Each slot
 * has a level-up button, whose cost text and sprite depend on the selected step toggle and the
 * Goods.GetJG balance, and an info button that opens a second panel listing skill unlocks and
 * combat effects. Awake finds every UI element by child index and wires the handlers. Start fills
 * skillLv, which SetSlider relies on, and then hides the panel, so later enables refresh the slots
 * through UpdateHeroItem. A click finds its hero through the button's name, which UpdateHeroItem
 * sets to the hero ID. LvAndJG works out the level count and cost that both SetLvUpBtn and LvUp
 * use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Logger;
using static EnumType;
using System;
using MelneLix;

/// <summary>
/// 武将面板
/// </summary>
public class NewPOPHeroInfo : MonoBehaviour
{
    /// <summary>
    /// Set in Start, not Awake, so it stays null until the first Start has run.
    /// </summary>
    public static NewPOPHeroInfo Ins;
    /// <summary>
    /// Child 0 of this object; holds the step toggles (child 0/1) and the six hero slots (child 1).
    /// </summary>
    GameObject heroInfo;
    /// <summary>
    /// 武将属性面板
    /// </summary>
    GameObject heroOtherInfo;

    // 返回武将上阵面板
    Button returnBtn;

    /// <summary>
    /// Becomes true at the end of Start; until then OnEnable does not refresh, because skillLv is
    /// still empty.
    /// </summary>
    bool isInit;
    /// <summary>
    /// 等级单选框
    /// </summary>
    Toggle[] lvNumber = new Toggle[3];
    /// <summary>
    /// Parallel arrays indexed by slot: index i in every array belongs to heroItem[i].
    /// </summary>
    GameObject[] heroItem = new GameObject[6];
    Image[] heroImage = new Image[6];
    Image[] heroFSSLImage = new Image[6];
    Text[] heroName = new Text[6];
    Slider[] heroSlider = new Slider[6];
    Text[] heroLv = new Text[6];
    Button[] heroBtn = new Button[6];
    Image[] heroBtnImage = new Image[6];
    Text[] heroJG = new Text[6];

    /// <summary>
    /// Its GameObject name is overwritten with the slot's hero ID, which its click handler reads
    /// back.
    /// </summary>
    Button[] heroInfoBtn = new Button[6];

    /// <summary>
    /// 上阵武将的ID
    /// </summary>
    List<string> heroID= new List<string>();
    /// <summary>
    /// Skill unlock levels taken from hero "0", used as slider thresholds for every hero; SetSlider
    /// treats index 0 as the base level.
    /// </summary>
    List<int> skillLv = new List<int>();


    //属性界面
    List<GameObject> AbilityItem = new List<GameObject>(); 
    /// <summary>
    /// Pools of text rows for the ability and state lists; index 0 is the scene template and extra
    /// rows are clones added on demand.
    /// </summary>
    List<Text> AbilityLv = new List<Text>();
    List<Text> AbilityInfo = new List<Text>();
    List<GameObject> StateItem = new List<GameObject>();
    List<Text> StateHeroName = new List<Text>();

    void Awake()
    {
        // Every reference below depends on the exact child order in the prefab; reordering the
        // hierarchy breaks these lookups.
        heroInfo = transform.GetChild(0).gameObject;

        heroOtherInfo = transform.GetChild(1).gameObject;
        returnBtn = transform.GetChild(1).GetChild(3).GetComponent<Button>();
        returnBtn.onClick.AddListener(() => 
        {
            heroOtherInfo.gameObject.SetActive(false);
        });

        for (int i = 0; i < heroItem.Length; i++)
        {
            heroItem[i] = heroInfo.transform.GetChild(1).GetChild(i).gameObject;
            heroImage[i] = heroItem[i].transform.GetChild(0).GetComponent<Image>();
            heroFSSLImage[i] = heroItem[i].transform.GetChild(0).GetChild(0).GetComponent<Image>();
            heroName[i] = heroItem[i].transform.GetChild(1).GetChild(0).GetComponent<Text>();
            heroSlider[i] = heroItem[i].transform.GetChild(2).GetComponent<Slider>();
            heroLv[i] = heroItem[i].transform.GetChild(2).GetChild(2).GetComponent<Text>();
            heroBtn[i] = heroItem[i].transform.GetChild(3).GetComponent<Button>();
            heroBtnImage[i] = heroItem[i].transform.GetChild(3).GetComponent<Image>();
            heroJG[i] = heroItem[i].transform.GetChild(3).GetChild(0).GetComponent<Text>();

            heroInfoBtn[i] = heroItem[i].transform.GetChild(4).GetComponent<Button>();

            // Each slot shares the same lambda, so the hero is found from the clicked object's
            // name rather than from i.
            heroBtn[i].onClick.AddListener(() =>
            {
                LvUp(EventSystem.current.currentSelectedGameObject.name);
            });

            heroInfoBtn[i].onClick.AddListener(() =>
            {
                // Fills the detail panel before showing it, so it never appears with the previous
                // hero's rows.
                SetState(EventSystem.current.currentSelectedGameObject.name);

                heroOtherInfo.gameObject.SetActive(true);
            });
        }

        for (int i = 0; i < lvNumber.Length; i++)
        {
            lvNumber[i] = heroInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetComponent<Toggle>();

            // Only the first toggle stays on, so the default step is one level.
            if (i != 0)
            {
                lvNumber[i].isOn = false;
            }

            // Runs on both the off and on change of a switch, so each toggle change refreshes the
            // slots twice.
            lvNumber[i].onValueChanged.AddListener((isOn) =>
                {
                    for (int j = 0; j < heroItem.Length; j++)
                    {
                        if (heroID.Count > j)
                        {
                            SetLvUpBtn(heroID[j],heroJG[j], heroBtnImage[j]);
                        }
                    }

                    // Also refreshes the sliders; the loop above only updates cost text and button
                    // sprites.
                    UpdateLvUpJG();
                });
        }

        // Must run after heroOtherInfo is assigned, because it reads the template rows from it.
        StateInit();
    }


    void OnEnable()
    {
        // The first OnEnable happens before Start; later activations rebuild the slots from the
        // current board.
        if (isInit)
        {
            UpdateHeroItem();
        }
    }

    void Start()
    {
        Ins = this;
        // Uses Dictionary key enumeration order, so the thresholds are only ascending if the data
        // lists them that way.
        foreach (var item in DataList.HeroData["0"].skill.Keys)
        {
            skillLv.Add(item);
            Log.W("被动等级：" + item);
        }

        isInit = true;
        // The panel stays hidden until opened; opening it triggers OnEnable and thus
        // UpdateHeroItem.
        gameObject.SetActive(false);

        // In guidance step 0 the second toggle (up to ten levels) is preselected.
        if (Data.GuidanceID == 0)
        {
            lvNumber[1].isOn = true;
            lvNumber[0].isOn = false;
            lvNumber[2].isOn = false;
            UpdateLvUpJG();
        }
    }

    /// <summary>
    ///  更新武将头像与信息
    /// </summary>
    public void UpdateHeroItem()
    {
        // Any open detail panel is closed, since its contents may belong to a hero that is no
        // longer placed.
        heroOtherInfo.gameObject.SetActive(false);

        heroID.Clear();
        // Scans the 2×3 board row by row; empty cells are skipped, so heroes are packed into the
        // first slots.
        for (int i = 0; i < 2; i++)
        {
            for (int k = 0; k < 3; k++)
            {
                if (Data.place_hero[i, k] != null)
                {
                    heroID.Add(Data.place_hero[i, k]);
                    
                }
            }
        }

        for (int i = 0; i < heroItem.Length; i++)
        {
            if (heroID.Count > i)
            {
                if (!heroItem[i].activeSelf)
                {
                    heroItem[i].SetActive(true);
                }

                // Loads only when the shown sprite differs, comparing the sprite name to the hero
                // ID.
                if (heroImage[i].sprite.name != heroID[i])
                {
                    heroImage[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", heroID[i]);
                }

                heroName[i].text = DataList.HeroData[heroID[i]].Name;
                heroFSSLImage[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[heroID[i]].FS);

                SetSlider(heroID[i], heroSlider[i], heroLv[i]);

                string id = heroID[i];
                // Both buttons take the ID as their name; LvUp and SetState receive it through
                // currentSelectedGameObject.
                heroBtn[i].name = id;
                heroInfoBtn[i].name = id;

                SetLvUpBtn(heroID[i],heroJG[i],heroBtnImage[i]);
            }
            else if (heroItem[i].activeSelf)
            {
                heroItem[i].SetActive(false);
            }
        }
    }

    void SetSlider(string ID, Slider slider, Text text)
    {
        // Shows progress from the last passed threshold to the next one. For skillLv {1,5,10} and
        // level 7: k=1 fails because 7 is not below 5, k=2 matches, so maxValue=5 and value=2.
        text.text = "等级" + Data.HeroLv[ID];

        for (int k = 1; k < skillLv.Count; k++)
        {
            if (Data.HeroLv[ID] < skillLv[k])
            {
                slider.maxValue = skillLv[k] - skillLv[k - 1];
                slider.value = Data.HeroLv[ID] - skillLv[k - 1];
                break;
            }

            // If the level is not below the last threshold, the bar is filled to whatever maxValue
            // it already had.
            if (k == skillLv.Count - 1)
            {
                slider.value = slider.maxValue;
            }
        }
    }

    /// <summary>
    /// For each occupied slot, refreshes the level slider and the cost label and sprite.
    /// </summary>
    public void UpdateLvUpJG()
    {
        for (int i = 0; i < heroItem.Length; i++)
        {
            if (heroID.Count > i)
            {
                SetLvUpBtn(heroID[i],heroJG[i],heroBtnImage[i]);
            }
        }

        for (int i = 0; i < heroItem.Length; i++)
        {
            if (heroID.Count > i)
            {
                SetSlider(heroID[i], heroSlider[i], heroLv[i]);
                SetLvUpBtn(heroID[i],heroJG[i],heroBtnImage[i]);
            }
        }
    }

    void SetLvUpBtn(string ID,Text jg, Image btn)
    {
        
        // Index 1 of LvAndJG is the total cost of the levels the current toggle would buy.
        double jgCost = LvAndJG(ID)[1];
        jg.text = Tools.DoubleToAa(jgCost);
        // During guidance step 0 slot 0 is always shown as available and labelled free, whatever
        // slot was passed in; the other slots keep their cost text and current sprite.
        if (Data.GuidanceID == 0)
        {// 免费升级
            if (heroBtnImage[0].sprite.name != "on_lv")
            {
                heroBtnImage[0].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on_lv");
            }
            heroJG[0].text = "免费";
        }
        else if (Goods.GetJG >= jgCost)
        {
            if (btn.sprite.name != "on_lv")
            {
                btn.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on_lv");
            }
        }
        else
        {
            if (btn.sprite.name != "off")
            {
                btn.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
            }
        }
    }

    void LvUp(string ID)										        //当前ID武将升级
    {
        // Computed before the guidance check but only used on the paid path.
        double[] lvAndJG = LvAndJG(ID);
        if (Data.GuidanceID == 0)
        {
            // Data.isOne[5] makes the statistics event fire once, on the first guided upgrade.
            if (!Data.isOne[5])
            {
                Data.isOne[5] = true;
                if (SanGuoStatistics.Ins != null)
                    SanGuoStatistics.Ins.OnEventAndSave("05提升等级");
            }
            // The guided upgrade sets hero "0" to level 10 directly, charges nothing, and ignores
            // the clicked ID.
            Data.HeroLv["0"] = 10;
            POPGuidance.Ins.CloseG(true);
            POPGuidance.Ins.G_1_34();

            HeroContrler.Ins.UpdateHero();
            UpdateLvUpJG();
            return;
        }

        // Levels run up to LvData.Count, so LvData[level] is the row for buying the next level.
        if (Data.HeroLv[ID] >= DataList.LvData.Count)
        {
            UIManager.Ins.Hint("武将达最大等级");
            return;
        }

        // The whole step must be affordable; there is no partial purchase.
        if (Goods.GetJG < lvAndJG[1])
        {
            UIManager.Ins.Hint("军功不足");
            return;
        }

        // Order matters: pay, add levels, save, then refresh, so the labels reflect the new level
        // and balance.
        Goods.SubJG(lvAndJG[1]);
        UIManager.Ins.UpdateJG();


        Data.HeroLv[ID] += (int)lvAndJG[0];											        //升级
        ZXSaveManager.Instance.SaveAll();
        UpdateLvUpJG();

        // The battle hero is rebuilt only if this hero is currently on the field in
        // Variable.rowHero.
        for (int i = 0; i < 2; i++)
        {
            for (int k = 0; k < 3; k++)
            {
                if (Variable.rowHero[i, k] != null)
                {
                    if (Variable.rowHero[i, k].h.ID == ID)
                    {
                        HeroContrler.Ins.UpdateHero();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns {levels, cost}. The cost of going from level L to L+1 is LvData[L][2] times the
    /// hero's money factor. If no toggle is on, both values are 0.
    /// </summary>
    double[] LvAndJG(string ID)
    {
        double jg = 0;
        double lv = 0;
        if (lvNumber[0].isOn)
        {
            lv = 1;
        }
        else if (lvNumber[1].isOn)
        {
            // Up to ten levels, capped by the levels left; at max level this gives 0 levels and
            // cost 0.
            lv = Math.Min(10, DataList.LvData.Count - Data.HeroLv[ID]);
        }
        else if (lvNumber[2].isOn)
        {
            // Adds up level costs until the running total passes the balance. With balance 100 and
            // costs 30, 40, 50, the totals are 30, 70, 120, so the loop stops at i=3 with lv=2.
            for (int i = 1; i < DataList.LvData.Count - Data.HeroLv[ID] + 1; i++)
            {
                jg += (DataList.LvData[Data.HeroLv[ID] + i - 1][2] * DataList.HeroData[ID].money);


                lv = i;
                if (Goods.GetJG < jg)
                {
                    lv = i - 1;
                    break;
                }
            }
            // When not even one level is affordable, one level is still offered, so its cost shows
            // and LvUp refuses it.
            if (lv <= 0)
            {
                lv = 1;
            }
            // Cleared because the cost is recomputed below for the final lv.
            jg = 0; 
        }

        for (int i = 1; i <= lv; i++)
        {
            // Guards the table index, so levels past the maximum add nothing to the cost.
            if (Data.HeroLv[ID] + i - 1 < DataList.LvData.Count)
            {
                jg += (DataList.LvData[Data.HeroLv[ID] + i - 1][2] * DataList.HeroData[ID].money);
            }
        }
        return new double[] { lv, jg };
    }

    #region 属性界面
    /// <summary>
    /// Takes the first row of each list as the template, registers it as pool entry 0, and hides
    /// it.
    /// </summary>
    void StateInit()
    {
        AbilityItem.Add(heroOtherInfo.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).gameObject);
        AbilityLv.Add(AbilityItem[0].transform.GetChild(0).GetComponent<Text>());
        AbilityInfo.Add(AbilityItem[0].transform.GetChild(1).GetComponent<Text>());
        AbilityItem[0].SetActive(false);

        StateItem.Add(heroOtherInfo.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject);
        StateHeroName.Add(StateItem[0].transform.GetChild(0).GetComponent<Text>());
        StateItem[0].SetActive(false);
    }

    /// <summary>
    /// Fills the ability list and then the state list for the same hero.
    /// </summary>
    void SetState(string nowHeroID)
    {
        UpdateLvUpInfo(nowHeroID);
        UpdateHeroState(nowHeroID);
    }

    void UpdateLvUpInfo(string nowHeroID)
    {
        // Hides every pooled row; only rows written during this pass become visible again.
        for (int i = 0; i < AbilityInfo.Count; i++)
        {
            AbilityItem[i].SetActive(false);
        }

        // Acts only when the ID is a decimal string from 0 to HeroData.Count-1; any other ID
        // leaves the list empty.
        for (int i = 0; i < DataList.HeroData.Count; i++)
        {
            if (nowHeroID == i.ToString())
            {
                int index = 0;
                // Each skill entry maps an unlock level to {skill ID, value}. Entries with key 10
                // are never listed; unlocked ones are shown in green.
                foreach (var item in DataList.HeroData[nowHeroID].skill)
                {
                    if (item.Key <= Data.HeroLv[nowHeroID] && item.Key != 10)
                    {
                        if (index < AbilityInfo.Count)
                        {
                            AbilityItem[index].SetActive(true);
                            AbilityLv[index].text = "<color=#95F366>" + item.Key + "级：</color>";
                            if (item.Key != 10)
                            {
                                string info = string.Empty;
                                // From level 2 on, a skill with at least two descriptions uses the
                                // second one; otherwise the first. In both cases "<value>" is
                                // replaced by the entry's value.
                                if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                {
                                    info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1].Replace("<value>",DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                }
                                else
                                {
                                    info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                }
                                AbilityInfo[index].text = "<color=#95F366>" + GetInfo(info) + "</color>";
                            }
                        }
                        else
                        {
                            // A new row is cloned only when index has passed the pool size. Row 0
                            // has already been activated in this pass, so the clone starts active.
                            GameObject go = Instantiate(AbilityItem[0], AbilityItem[0].transform.parent);
                            Text lv = go.transform.GetChild(0).GetComponent<Text>();
                            Text info = go.transform.GetChild(1).GetComponent<Text>();

                            lv.text = "<color=#95F366>" + item.Key + "级：</color>";
                            if (item.Key != 10)
                            {
                                string _info = string.Empty;
                                if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                {
                                    _info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                }
                                else
                                {
                                    _info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                }
                                info.text = "<color=#95F366>" + GetInfo(_info) + "</color>";
                            }
                            AbilityItem.Add(go);
                            AbilityLv.Add(lv);
                            AbilityInfo.Add(info);
                        }
                        index++;
                    }
                    else
                    {
                        // Locked skills are listed in plain text, without the green colour.
                        if (item.Key != 10)
                        {
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = item.Key + "级：";
                                if (item.Key != 10)
                                {
                                    string info = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    AbilityInfo[index].text = GetInfo(info);
                                }
                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0], AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();

                                lv.text = item.Key + "级：";
                                if (item.Key != 10)
                                {
                                    string _info = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        _info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        _info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    info.text = GetInfo(_info);
                                }
                                AbilityItem.Add(go);
                                AbilityLv.Add(lv);
                                AbilityInfo.Add(info);
                            }
                            index++;
                        }
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Breaks a description after its first full-width comma. "A，B" becomes "A，" plus a newline
    /// plus "B", and pieces after the second are not included.
    /// </summary>
    string GetInfo(string info)
    {
        string[] infos = info.Split('，');
        if (infos.Length > 1)
        {
            return infos[0] + "，\n" + infos[1];
        }

        return info;
    }

    /// <summary>
    /// Lists the effect strings of the board cell that holds this hero. Each entry is split on '|'
    /// into name, value and type code.
    /// </summary>
    void UpdateHeroState(string nowHeroID)
    {
        for (int i = 0; i < StateItem.Count; i++)
        {
            StateItem[i].SetActive(false);
        }

        for (int i = 0; i < 2; i++)
        {
            for (int k = 0; k < 3; k++)
            {
                // Compares against the board grid, so a hero that is not placed shows no rows.
                if (Data.place_hero[i, k] == nowHeroID)
                {
                    for (int j = 0; j <  CombatManager.Ins.row_place[i, k].Info.Count; j++)
                    {
                        // Some type codes apply only to one faction (FS) or one ProfType; entries
                        // that don't match the hero are skipped.
                        string type = CombatManager.Ins.row_place[i, k].Info[j].Split('|')[2];
                        if(type == "128" || type == "ne8")
                        {
                            if(DataList.HeroData[nowHeroID].FS != "魏")
                            {
                                continue;
                            }
                        }
                        else if(type == "132" || type == "ne7")
                        {
                            if(DataList.HeroData[nowHeroID].FS != "蜀")
                            {
                                continue;
                            }
                        }
                        else if(type == "135" || type == "ne9")
                        {
                            if(DataList.HeroData[nowHeroID].FS != "吴")
                            {
                                continue;
                            }
                        }
                        else if(type == "ne10")
                        {
                           if(DataList.HeroData[nowHeroID].FS != "群")
                            {
                                continue;
                            }
                        }
                        else if (type == "ne12")
                        {
                            if (DataList.HeroData[nowHeroID].prof != ProfType.Cavalryman)
                            {
                                continue;
                            }
                        }
                        else if (type == "ne13")
                        {
                            if (DataList.HeroData[nowHeroID].prof != ProfType.Infantry)
                            {
                                continue;
                            }
                        }
                        else if (type == "ne14")
                        {
                            if (DataList.HeroData[nowHeroID].prof != ProfType.Archer)
                            {
                                continue;
                            }
                        }

                        // Rows are addressed by the entry's position j, so an entry skipped above
                        // leaves its row hidden.
                        if (j < StateItem.Count)
                        {
                            StateItem[j].SetActive(true);
                            string[] infos = CombatManager.Ins.row_place[i, k].Info[j].Split('|');
                            if (infos[0] == Data.place_hero[i,k])
                            {
                                infos[0] = Data.place_hero[i, k];
                            }
                            StateHeroName[j].text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>",infos[0],infos[1]);
                        }
                        else
                        {
                            // Clones are switched on explicitly, because the template may still be
                            // hidden.
                            GameObject go = Instantiate(StateItem[0], StateItem[0].transform.parent);
                            go.SetActive(true);
                            Text text = go.transform.GetChild(0).GetComponent<Text>();
                            string[] infos = CombatManager.Ins.row_place[i, k].Info[j].Split('|');
                            if (infos[0] == Data.place_hero[i, k])
                            {
                                infos[0] = Data.place_hero[i, k];
                            }
                            text.text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>", infos[0], infos[1]);
                            StateItem.Add(go);
                            StateHeroName.Add(text);
                        }
                    }
                }
            }

        }
    }
    #endregion

    /// <summary>
    /// Resets the step toggle to a single level once guidance reaches step 1, then refreshes the
    /// slots.
    /// </summary>
    public void CloseG()
    {
        if(Data.GuidanceID == 1)
        {
            lvNumber[0].isOn = true;
            lvNumber[1].isOn = false;
            lvNumber[2].isOn = false;
            UpdateLvUpJG();
        }
        
    }
}
