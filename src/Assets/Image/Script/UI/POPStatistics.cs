/*
 * Shows the end-of-battle results popup and hands control back to the home screen. Awake caches
 * child UI components by fixed child index, so the prefab's hierarchy order must match Init. Each
 * time the popup is enabled it fills in the results, grants the reward, and runs two chained
 * coroutines: the sliders open first, then the info panel fades in. Leaving goes through the
 * return button's transition, or through OnDisable while the combat UI is still active, and both
 * paths pick the home map to show from Data.occupyNumber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelneLix;
using UnityEngine.UI;

public class POPStatistics : PopUpBase
{
    public static POPStatistics Ins;
    Transform UIBG;
    Transform Info;
    Slider leftBG;
    Slider rigthBG;
    CanvasGroup infoG;
    Button return_btn;
    Text title;
    Text time_Number;
    Text statistics;
    Text heroName;
    Image heroImage;
    Image heroImage1;
    AudioSource source;

    /// <summary>
    /// Runs once from Awake, before any OnEnable, because OnEnable uses the cached fields. The clip
    /// is loaded only if the AudioSource has none, and Stop keeps it silent until OnEnable decides
    /// whether to play it.
    /// </summary>
    void Init()
    {
        source = GetComponent<AudioSource>();
        if (source.clip == null)
            source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "Statistics");
        source.Stop();
        UIBG = transform.GetChild(0);
        Info = transform.GetChild(1);
        leftBG = UIBG.GetChild(0).GetComponent<Slider>();
        rigthBG = UIBG.GetChild(1).GetComponent<Slider>();
        infoG = Info.GetComponent<CanvasGroup>();
        title = Info.GetChild(0).GetChild(0).GetComponent<Text>();
        time_Number = Info.GetChild(1).GetComponent<Text>();
        statistics = Info.GetChild(2).GetComponent<Text>();
        heroImage = statistics.transform.GetChild(0).GetComponent<Image>();
        heroImage1 = heroImage.transform.GetChild(0).GetComponent<Image>();
        heroName = statistics.transform.GetChild(1).GetComponent<Text>();
        return_btn = Info.GetChild(3).GetComponent<Button>();
        return_btn.onClick.AddListener(() =>
        {
            // During guidance step 3, the guidance overlay is closed and the one-time flag at
            // index 10 makes sure the analytics event is sent only once.
            if (Data.GuidanceID == 3)
            {
                POPGuidance.Ins.CloseG(false);
                if (!Data.isOne[10])
                {
                    Data.isOne[10] = true;
                    if (SanGuoStatistics.Ins != null)
                        SanGuoStatistics.Ins.OnEventAndSave("10结算");
                }
            }
            // The first callback swaps the screens inside the transition. The second callback then
            // plays the city animation.
            UIYun.Ins.Play(() => 
            {
                UICombat.Ins.gameObject.SetActive(false);
                Singleton<ZXUIManager>.Instance.Close();
                UIHome.Ins.Show();
                // Occupied city 23 to 41 shows Maps[1] and 42 to 60 shows Maps[2]. Any other value
                // leaves the current map as it is. For example, occupyNumber 30 hides Maps[0] and
                // Maps[2].
                if (Data.occupyNumber > 22 && Data.occupyNumber <= 41)
                {
                    if (!UIHome.Ins.Maps[1].activeSelf)
                    {
                        UIHome.Ins.Maps[0].SetActive(false);
                        UIHome.Ins.Maps[1].SetActive(true);
                        UIHome.Ins.Maps[2].SetActive(false);
                    }
                }
                else if (Data.occupyNumber > 41 && Data.occupyNumber <= 60)
                {
                    if (!UIHome.Ins.Maps[2].activeSelf)
                    {
                        UIHome.Ins.Maps[0].SetActive(false);
                        UIHome.Ins.Maps[1].SetActive(false);
                        UIHome.Ins.Maps[2].SetActive(true);
                    }
                }
            }, () =>
             {
                 UIHome.Ins.CityAnimator();
             });
            if (Data.occupyNumber == 2)
                SanGuoTime.Ins.GetDate();
        });
    }

    void Awake()
    {
        Ins = this;
        Init();
    }

    /// <summary>
    /// Every enable grants the reward again: either the city's hero through AddHero, or 100 through
    /// Goods.AddSW. Enabling the popup twice for one battle gives the reward twice.
    /// </summary>
    void OnEnable()
    {
        UICombat.Ins.BGM.Stop();
        if (Data.Source_IsOn)
            source.Play();
        else
            source.Stop();
        infoG.alpha = 0;
        // Both sliders restart at 0.55 so the open animation plays from the same point every time.
        leftBG.value = rigthBG.value = 0.55f;
        StartCoroutine(IUIAnim(leftBG, rigthBG));
        title.text = DataList.City[Data.occupyNumber].Name + "攻略战";
        if (Data.GuidanceID == 3)
        {
            time_Number.alignment = TextAnchor.MiddleCenter;
            time_Number.text = "恭喜主公，占领寿春城，\n" + "将名将周泰收置麾下！";
        }
        else
        {
            time_Number.alignment = TextAnchor.UpperLeft;
            time_Number.text = "攻略总时长：" + Variable.time + "\n杀敌数量：" + Data.AllKills;
        }
        // The literal "null" string marks a city with no hero. Such a city shows the grade frame
        // with the item icon and a fixed x100 reward.
        if (DataList.City[Data.occupyNumber].heroID != "null")
        {
            statistics.text = "解锁武将：";
            heroImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", DataList.City[Data.occupyNumber].heroID);
            heroName.text = DataList.HeroData[DataList.City[Data.occupyNumber].heroID].Name;
            heroImage.SetNativeSize();
            if (heroImage1.gameObject.activeSelf)
                heroImage1.gameObject.SetActive(false);
            HeroContrler.Ins.AddHero(DataList.City[Data.occupyNumber].heroID);
        }
        else
        {
            if (!heroImage1.gameObject.activeSelf)
                heroImage1.gameObject.SetActive(true);
            heroImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", Tools.GetGoodsGrade("3").ToString());
            heroImage1.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID("3"));
            heroImage.SetNativeSize();
            heroImage1.SetNativeSize();
            heroName.text = "x100";
            statistics.text = "通关奖励：";
            Goods.AddSW(100);
        }
    }
    /// <summary>
    /// Calls itself once per roughly 0.01 s of real time, so it still runs when timeScale is 0.
    /// From 0.55 in steps of 0.025, it takes 18 steps to reach 1. It stops when either slider reads
    /// exactly 1, then starts the text fade.
    /// </summary>
    IEnumerator IUIAnim(Slider left, Slider right)
    {
        yield return new WaitForSecondsRealtime(0.01f);
        left.value += 0.025f;
        right.value += 0.025f;
        if (left.value != 1 && right.value != 1)
            StartCoroutine(IUIAnim(left, right));
        else
            StartCoroutine(ITextAnim());
    }

    /// <summary>
    /// Raises alpha by 0.1 per step, so it reaches 1 after 10 steps from 0. Only at that point does
    /// guidance step 2 continue.
    /// </summary>
    IEnumerator ITextAnim()
    {
        yield return new WaitForSecondsRealtime(0.01f);
        infoG.alpha += 0.1f;
        if (infoG.alpha != 1)
            StartCoroutine(ITextAnim());
        else
        {
            if (Data.GuidanceID == 2)
                POPGuidance.Ins.G_2_53();
        }
    }

    /// <summary>
    /// Does the same return-to-home work as the button, but only while UICombat is still active. If
    /// the return callback has already hidden UICombat before the popup is disabled, this block
    /// does nothing and the work is not repeated.
    /// </summary>
    void OnDisable()
    {
        if (UICombat.Ins.gameObject.activeSelf)
        {
            if (Data.occupyNumber > 22 && Data.occupyNumber <= 41)
            {
                if (!UIHome.Ins.Maps[1].activeSelf)
                {
                    UIHome.Ins.Maps[0].SetActive(false);
                    UIHome.Ins.Maps[1].SetActive(true);
                    UIHome.Ins.Maps[2].SetActive(false);
                }
            }
            else if (Data.occupyNumber > 41 && Data.occupyNumber <= 60)
            {
                if (!UIHome.Ins.Maps[2].activeSelf)
                {
                    UIHome.Ins.Maps[0].SetActive(false);
                    UIHome.Ins.Maps[1].SetActive(false);
                    UIHome.Ins.Maps[2].SetActive(true);
                }
            }
            UICombat.Ins.gameObject.SetActive(false);
            UIHome.Ins.Show();
            UIHome.Ins.CityAnimator();
            if (Data.occupyNumber == 2)
                SanGuoTime.Ins.GetDate();
        }
    }
}
