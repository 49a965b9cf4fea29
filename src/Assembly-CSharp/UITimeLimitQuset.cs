/*
 * Panel for timed conquest quests. Awake builds one row per Const.TimeLimitQusetInfo entry from a
 * template and fills in its time limit, target city and award slots. Rows are then restyled from
 * Data.arrTimeLimitQusetState, where -1 is failed, 0 pending, 1 done but unclaimed and 2 claimed.
 * The claim button is enabled only while some quest is in state 1. Each click claims one such
 * quest, grants its rewards, saves and refreshes, and TimeLimitCD sets the countdown text.
 */
using System;
using System.Collections.Generic;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;

public class UITimeLimitQuset : UIBase
{
    public static UITimeLimitQuset Ins;
    private Text txt_qusetTime;
    private List<GameObject> list_qusetItems;
    private Button btn_getAward;
    private Image img_btnGetAward;

    private void Awake()
    {
        //关闭
        transform.Find("Buttons").Find("Btn_ClosePanel").GetComponent<Button>().onClick.AddListener(() =>
         {
             ZXUIManager.Instance.ClosePanel<UITimeLimitQuset>(false);
         });

        //挑战时间
        Transform content = transform.Find("Contents");
        txt_qusetTime = content.Find("Txt_QusetTime").GetComponent<Text>();
        list_qusetItems = new List<GameObject>();
        Transform qusetItems = content.Find("QusetItems");
        GameObject go = qusetItems.Find("Obj_QusetItem").gameObject;
        for (int i = 0; i < Const.TimeLimitQusetInfo.Length; i++)
        {
            // The template itself serves as the first row; a clone is added whenever the container
            // has no child at index i.
            GameObject _go = go;
            if (qusetItems.childCount <= i)
            {
                _go = Instantiate(go, qusetItems);
            }
            SetQusetItems(_go, i);
            list_qusetItems.Add(_go);
        }

        btn_getAward = content.Find("Btn_GetAward").GetComponent<Button>();
        img_btnGetAward = btn_getAward.GetComponent<Image>();
        btn_getAward.onClick.AddListener(GetAward);
    }

    private void SetQusetItems(GameObject go, int index)
    {
        // The entry format is 'hours|cityIndex|awards', with awards separated by ';' and each
        // written as 'id:grade:count'.
        string[] _cityTimeInfoArr = Const.TimeLimitQusetInfo[index].Split('|');
        // The invariant culture keeps '.' as the decimal point whatever the device locale.
        float _time = float.Parse(_cityTimeInfoArr[0], System.Globalization.CultureInfo.InvariantCulture);
        int _cityIndex = int.Parse(_cityTimeInfoArr[1]);

        //设置信息
        string[] _strArr = _cityTimeInfoArr[2].Split(';');
        Transform content = go.transform.GetChild(1);
        string timeStr = string.Empty;
        // Limits under one hour are shown in minutes: 0.5 becomes 30.
        if (_time < 1f)
        {
            timeStr = string.Format("{0}分钟内", _time * 60);
        }
        else
        {
            timeStr = string.Format("{0}小时内", _time);
        }
        content.Find("QusetInfo").Find("Txt_Time").GetComponent<Text>().text = timeStr;
        content.Find("QusetInfo").Find("Txt_QusetInfo").GetComponent<Text>().text = string.Format("攻占{0}", DataList.City[_cityIndex].Name);

        Transform awardsObj = content.Find("Awards");
        GameObject awardsItem = awardsObj.GetChild(0).gameObject;
        for (int i = 0; i < _strArr.Length; i++)
        {
            string[] _aArr = _strArr[i].Split(':');
            GameObject award = null;
            // Award slots reuse existing children first and clone the first one for any extra
            // award.
            if (awardsObj.childCount <= i)
            {
                award = Instantiate(awardsItem, awardsObj);
            }
            else
            {
                award = awardsObj.GetChild(i).gameObject;
            }
            // The frame sprite is named after the grade field.
            award.GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", _aArr[1]);
            Image goodsIcon = award.transform.Find("Img_Goods").GetComponent<Image>();
            if (int.Parse(_aArr[0]) > 100)
            {
                goodsIcon.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(_aArr[0]));
            }
            else
            {
                goodsIcon.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(_aArr[0]));
            }
            goodsIcon.SetNativeSize();

            int number = int.Parse(_aArr[2]);
            Text txt_num = award.transform.Find("Txt_Number").GetComponent<Text>();
            // A count of 1 is left blank.
            if (number > 1)
                txt_num.text = _aArr[2];
            else
                txt_num.text = string.Empty;

            //物品说明
            Text txt_goodsInfo = award.transform.Find("GoodsInfo").GetChild(1).GetComponent<Text>();
            txt_goodsInfo.alignment = TextAnchor.MiddleCenter;
            // IDs above 100 are equipment: the tooltip adds QHPro[0] to the grade's Pro value and
            // puts it into equipInfoArr at index id/100 - 1 (ID 305 uses index 2). Smaller IDs
            // show the count as 声望.
            if (int.Parse(_aArr[0]) > 100)
            {
                string _id = _aArr[0];
                EquipClass equip = DataList.EquipData[_id];
                float value = equip.QHPro[0] + equip.Pro[int.Parse(_aArr[1])];
                txt_goodsInfo.text = string.Format("{0}\n{1}", equip.Name, Const.equipInfoArr[int.Parse(_id) / 100 - 1].Replace("XXX", Tools.DoubleToE(value)));
            }
            else
            {
                txt_goodsInfo.text = string.Format("{0}声望", _aArr[2]);
            }
        }
    }

    private void OnEnable()
    {
        if (SanGuoStatistics.Ins)
            SanGuoStatistics.Ins.OnEvent("UI:限时任务");
        if (Ins)
        {
            UpdateContents();
        }
    }

    private void Start()
    {
        Ins = this;
        UpdateContents();
        // Only the first quest in state 1 is checked; if Variable.timeLimitQusetNumberS has
        // already run out, the timer text shows '任务结束'.
        for (int i = 0; i < Data.arrTimeLimitQusetState.Length; i++)
        {
            if (Data.arrTimeLimitQusetState[i] == 1)
            {
                if (Variable.timeLimitQusetNumberS <= 0)
                {
                    TimeLimitCD("任务结束");
                }
                break;
            }
        }
    }

    private void UpdateQusetItems(int index)
    {
        // Child 1 of the row holds the pending marker at child 0 and the state image at child 1.
        GameObject noComplet = list_qusetItems[index].transform.GetChild(1).GetChild(0).gameObject;
        Image stateImage = list_qusetItems[index].transform.GetChild(1).GetChild(1).GetComponent<Image>();
        // -1 shows the failed stamp, 0 the pending marker, and both 1 and 2 the done stamp; other
        // values leave the row as it was.
        switch (Data.arrTimeLimitQusetState[index])
        {
            case -1://超时
                noComplet.SetActive(false);
                stateImage.gameObject.SetActive(true);
                stateImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", "img_common_SB");
                break;
            case 0://未领取
                noComplet.SetActive(true);
                stateImage.gameObject.SetActive(false);
                break;
            case 1://完成
            case 2://已领取
                noComplet.SetActive(false);
                stateImage.gameObject.SetActive(true);
                stateImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", "img_common_DC");
                break;
            default:
                break;
        }
        stateImage.SetNativeSize();
    }

    //更新内容
    public void UpdateContents()
    {
        for (int i = 0; i < list_qusetItems.Count; i++)
        {
            UpdateQusetItems(i);
        }

        // Finding a state-1 quest enables the button and returns. Otherwise each pass switches it
        // off, so with no such quest it ends disabled, and with no rows it is left unchanged.
        for (int i = 0; i < list_qusetItems.Count; i++)
        {
            if (Data.arrTimeLimitQusetState[i] == 1)
            {
                img_btnGetAward.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
                btn_getAward.enabled = true;
                return;
            }

            img_btnGetAward.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
            btn_getAward.enabled = false;
        }
    }

    //领取奖励
    private void GetAward()
    {
        List<string> list = new List<string>();
        // Only the first quest in state 1 is claimed per click; UpdateContents at the end
        // re-enables the button if another remains.
        for (int i = 0; i < Data.arrTimeLimitQusetState.Length; i++)
        {
            if (Data.arrTimeLimitQusetState[i] == 1)
            {
                string[] _strArr = Const.TimeLimitQusetInfo[i].Split('|')[2].Split(';');
                for (int j = 0; j < _strArr.Length; j++)
                {
                    // The popup expects 'id|grade|count', so ':' is swapped for '|'.
                    list.Add(_strArr[j].Replace(':', '|'));
                    string[] _aArr = _strArr[j].Split(':');
                    string _id = _aArr[0];
                    int grade = int.Parse(_aArr[1]);
                    int number = int.Parse(_aArr[2]);
                    // One-character IDs are granted as 声望 by count; longer IDs add equipment of
                    // the given grade.
                    if (_id.Length == 1)
                    {
                        Goods.AddSW(number);
                    }
                    else
                    {
                        Goods.AddEquip(_id, grade);
                    }
                }
                // State 2 marks the quest claimed so it is not granted again, and its row keeps
                // the done stamp.
                Data.arrTimeLimitQusetState[i] = 2;
                if (SanGuoStatistics.Ins)
                    SanGuoStatistics.Ins.OnEvent("限时任务：领取奖励" + (i + 1));
                break;
            }
        }
        ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);

        // If POPAward.Ins is not set after opening the panel, only a hint is shown.
        if (POPAward.Ins)
        {
            POPAward.Ins.ShowAward(list);
        }
        else
        {
            UIManager.Ins.Hint("领取成功");
        }

        if (UIHome.Ins != null)
        {
            UIHome.Ins.dian_ZJHD.SetActive(false);
            UIHome.Ins.UpdateBtn();
        }
        ZXSaveManager.Instance.SaveAll();

        UpdateContents();
    }

    //倒计时
    public void TimeLimitCD(string cdStr)
    {
        // The given text goes in a smaller size tag below the title.
        txt_qusetTime.text = string.Format("挑战时间\n<size=50>({0})</size>", cdStr);
    }
}
