/*
 * Runs the rebirth popup: OpenUI plays the opening animation, shows the starting city and computes
 * qh_num, the QH reward; the confirm button goes through POPTrueRoFalse, whose action is Rebirth.
 * Rebirth records the best progress and resets level, cities, heroes and combat state from the
 * current values. It then grants qh_num and lets a UIYun transition refresh the home screen and
 * grant new merit. Rebirth relies on the qh_num set by the latest OpenUI and on the current
 * progress fields, so the order of its steps matters.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using MelneLix;

public class POPRebirth : PopUpBase
{
    public static POPRebirth Ins;

    Transform Buttons, Info;
    Button returnBtn, BZ_Btn, showPOPIsTrue;
    Image newImage;
    Text newInfo, cityName;
    /// <summary>
    /// Set in Start so that OnEnable skips the first activation, which Start covers.
    /// </summary>
    bool isInit;
    double qh_num;

    Slider leftSlider, rigthSlider;
    CanvasGroup infoG;

    void UIInfoInit()
    {
        Buttons = transform.GetChild(1).GetChild(1);
        Info = transform.GetChild(1).GetChild(2);

        returnBtn = Buttons.GetChild(0).GetComponent<Button>();
        showPOPIsTrue = Buttons.GetChild(1).GetComponent<Button>();
        BZ_Btn = Buttons.GetChild(2).GetComponent<Button>();
        newImage = Info.GetChild(0).GetComponent<Image>();
        newInfo = Info.GetChild(1).GetComponent<Text>();
        cityName = Info.GetChild(3).GetComponent<Text>();

    }
    void BtnInit()
    {
        returnBtn.onClick.AddListener(delegate
        {
            ZXUIManager.Instance.ClosePanel<POPRebirth>();
        });
        BZ_Btn.onClick.AddListener(delegate
        {
            // The button's object name is passed on as the POPInfo ID.
            Variable.PopInfoID = BZ_Btn.name;
            ZXUIManager.Instance.OpenPanel<POPInfo>(UIType.WINDOW);
        });
        showPOPIsTrue.onClick.AddListener(delegate
        {
            // Acts only after the fade-in completes; the prompt and Rebirth are stored in shared
            // Variable fields for POPTrueRoFalse to read.
            if (infoG.alpha == 1)
            {
                Variable.trueRoFalseInfo = "是否要转生？";
                Variable.TrueAction = Rebirth;
                ZXUIManager.Instance.OpenPanel<POPTrueRoFalse>(UIType.WINDOW);
            }
        });
    }

    void Awake()
    {
        // UIAnimInit and UIInfoInit only look up children; BtnInit needs the buttons that
        // UIInfoInit assigns.
        UIAnimInit();
        UIInfoInit();
        BtnInit();
    }
    void OnEnable()
    {
        if (isInit)
        {
            OpenUI();
        }
    }
    void Start()
    {
        Ins = this;
        isInit = true;

        OpenUI();
    }

    void Rebirth()
    {
        // Captured before the reset, because the merit reward at the end of the transition uses
        // the pre-rebirth enemy merit.
        double maxLevelEnemyJG = Tools.GetEnemyJG();
        #region//转生数据
        if (Data.occupyNumber > Data.rebirthMaxOccupyNumber)
        {
            Data.rebirthMaxOccupyNumber = Data.occupyNumber;
        }
        // The best level is the current one, or one less if the next level is not yet unlocked.
        Data.rebirthMaxlevel = Data.nowLevelOnNumber;
        if (!Data.nextLvIsOn)
            Data.rebirthMaxlevel--;
        NewEquipManager.isAutoUpdate = false;
        Data.RandomEventNumber = 0;
        UIManager.Ins.AllJG(true);
        Data.rebirthNumber++;

        // Must run before occupyNumber is reset below, because both helpers read the current
        // occupyNumber and level.
        Data.nowLevel = Data.nowLevelOnNumber = GetRebirthLevelNumber();
        // The round is the level divided by 5, rounded up. Example: 24 gives 5, 25 gives 5, 26
        // gives 6.
        if (Data.nowLevel % 5 == 0)
            Data.nowLevelOnRound = Data.nowLevel / 5;
        else
            Data.nowLevelOnRound = 1 + (Data.nowLevel / 5);
        // occupyNumber counts the cities before the starting one, so a starting city N from the
        // formula leaves N−1.
        Data.occupyNumber = GetRebirthCityNumber() - 1;
        // qh_num comes from the most recent OpenUI.
        Goods.AddQH(qh_num);
        // Resets the listed heroes to level 1 and clears the skill flag in each filled 2×3 row
        // slot.
        for (int i = 0; i < Data.h.Count; i++)
        {
            Data.HeroLv[Data.h[i]] = 1;
        }
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                    Variable.rowHero[i, j].isSkill = false;
            }
        }
        #endregion

        Data.isSiege = true;
        Data.SiegeTime = string.Empty;
        Data.AllKills = 0;
        Data.nextLvIsOn = false;

        if (UICombat.Ins != null)
        {
            UICombat.Ins.nowKills = 0;
            UICombat.Ins.nowBoss = 0;
        }

        MiningCityManager.Ins.SetAllJB();

        ZXUIManager.Instance.ClosePanel<POPTrueRoFalse>();
        ZXUIManager.Instance.ClosePanel<POPRebirth>();
        QusetManager.Ins.Completed(2);

        //动画播放
        UIYun.Ins.Play(delegate
        {
            UIHome.Ins.Show();
            if (UICombat.Ins != null)
            {
                UICombat.Ins.Hide();
                if (CombatManager.Ins != null)
                {
                    CombatManager.Ins.StopAllCoroutines();
                    CombatManager.Ins.DespawnEnemy();
                }
                UICombat.Ins.nextLvImage.SetActive(false);
                UICombat.Ins.UpdateSkillBtn();

                UICombat.Ins.RebirthHid();
            }

            if (UIHome.Ins.Maps[1].activeSelf)
            {
                UIHome.Ins.Maps[0].SetActive(true);
                UIHome.Ins.Maps[1].SetActive(false);
            }
            // Picks the map by cities held: under 22 gives 0, under 41 gives 1, under 60 gives 2,
            // and anything else 0.
            if (Data.occupyNumber < 22)
            {
                Data.MapID = 0;
            }
            else if (Data.occupyNumber < 41)
            {
                Data.MapID = 1;
            }
            else if (Data.occupyNumber < 60)
            {
                Data.MapID = 2;
            }
            else
            {
                Data.MapID = 0;
            }
            UIHome.Ins.DoTabMap();
            UIHome.Ins.UpdateCity();
            UIHome.Ins.UpdateBtn();
            Goods.ClearJG();
            // After merit is cleared, grants the larger of 10× the pre-rebirth enemy merit and
            // 1000× the enemy merit at the new level.
            double addE = Math.Max(maxLevelEnemyJG * 10, Tools.GetNowEnemyJG() * 1000);
            Debug.Log("转生后获得的军功：" + addE + "|" + maxLevelEnemyJG + "|" + Tools.GetNowEnemyJG());
            Goods.AddJG(addE);
            UIManager.Ins.UpdateJG();

            if (Goods.NewEquipContainsKey("1"))
            {
                NewEquipManager.JGzone = (float)NewEquipManager.GetValue("1");
                Log.E("自动升级，区间：" + Tools.DoubleToE(NewEquipManager.JGzone));
            }
            if (Goods.NewEquipContainsKey("0"))
            {
                Data.AddTime_x2_time = (float)NewEquipManager.GetValue("0");
                Log.E("加速x2，总时间:" + Data.AddTime_x2_time);
            }
        },
        delegate
        {
            // Shows guidance step 5 only once, marking it so it does not repeat.
            if (!Data.isGuidance[5] && POPGuidance.Ins != null)
            {
                POPGuidance.Ins.G_15();
                Data.isGuidance[5] = true;
            }
        });

        if (SanGuoStatistics.Ins != null)
        {
            SanGuoStatistics.Ins.OnEvent("转生相关0：转生");
        }
    }

    int GetRebirthCityNumber()
    {
        int x = Data.occupyNumber + 1;
        // City = round(−0.004x² + 0.6x + 2) with x = occupyNumber + 1, and at least 5. Example:
        // occupyNumber 19 gives x 20, so 12.4 rounds to 12; occupyNumber 0 gives 2.6, which rounds
        // to 3 and is raised to 5.
        double rNum = Math.Round(-0.004f * x * x + 0.5f * x + 2f + x * 0.1f);
        int y = (int)rNum;
        Log.L("转生之后的城池：" + y);
        return Mathf.Max(5, y);
    }
    int GetRebirthLevelNumber()
    {
        int num = 1;
        // Scales the current level minus 5 by the new city count over the levels of the current
        // city, with the index capped at the last city and the result at least 1. Example: level
        // 25, 10 levels and city 12 give 20/10×12 = 24.
        int rNum = (int)Math.Round((Data.nowLevelOnNumber - 5f) / DataList.City[Mathf.Min(Data.occupyNumber, DataList.City.Count - 1)].levelNum * GetRebirthCityNumber());
        Log.L("转生后的最大关卡：" + num + "|" + rNum);
        num = Mathf.Max(1, rNum);
        return num;
    }



    #region UIManager
    void OpenUI()
    {
        leftSlider.value = rigthSlider.value = 0.55f;
        infoG.alpha = 0;
        StartCoroutine(IUIAnim(leftSlider, rigthSlider));

        cityName.text = "从第" + GetRebirthCityNumber() + "城开始";


        // The QH reward is looked up by total level: the levels of every held city plus the
        // current level. A missing key falls back to 50 + nowLevel × (occupyNumber + 1); for
        // example, level 4 with 2 cities gives 62.
        int levelCount = 0;
        if (Data.occupyNumber != 0)
        {
            for (int i = 0; i < Data.occupyNumber; i++)
            {
                levelCount += DataList.City[i].levelNum;
            }
        }
        levelCount += Data.nowLevelOnNumber;
        if (DataList.QiHunData.ContainsKey(levelCount))
        {
            qh_num = DataList.QiHunData[levelCount];
        }
        else
        {
            Debug.LogError("越界");
            qh_num = 50 + Data.nowLevel * (Data.occupyNumber + 1);
        }
        // If equipment "2" is owned, the amount is multiplied by NewEquipManager.qhAdd and then
        // floored, for both display and grant.
        if (Goods.NewEquipContainsKey("2"))//神器七魂加成
        {
            qh_num = qh_num * NewEquipManager.qhAdd;//神器七魂的加成
        }
        qh_num = Math.Floor(qh_num);
        newInfo.text = Tools.DoubleToAa(qh_num);
    }

    void UIAnimInit()
    {
        leftSlider = transform.GetChild(0).GetChild(0).GetComponent<Slider>();
        rigthSlider = transform.GetChild(0).GetChild(1).GetComponent<Slider>();

        infoG = transform.GetChild(1).GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// Fills the sliders by 0.025 every 0.01 s of unscaled time, starting from 0.55, then fades in
    /// the info group; the confirm button works only once that fade finishes.
    /// </summary>
    IEnumerator IUIAnim(Slider s1, Slider s2)
    {
        yield return new WaitForSecondsRealtime(0.01f);
        s1.value += 0.025f;
        s2.value += 0.025f;
        if (s1.value != 1 && s2.value != 1)
        {
            StartCoroutine(IUIAnim(s1, s2));
        }
        else
        {
            StartCoroutine(ITextAnim());
        }
    }
    IEnumerator ITextAnim()
    {
        yield return new WaitForSecondsRealtime(0.01f);
        infoG.alpha += 0.1f;
        if (infoG.alpha != 1)
        {
            StartCoroutine(ITextAnim());
        }
    }
    #endregion
}
