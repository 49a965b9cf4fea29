/*
 * Runs a pop-up for destroying the new equipment whose id is in Variable.desNewEquipId. It shows
 * that item's image, name and an SW cost that grows with each earlier destruction. The destroy
 * button does not act at once: it writes a confirmation text and a TrueAction callback into
 * Variable and opens POPTrueRoFalse, and the callback does the actual work. Awake caches the child
 * widgets, Start registers Ins and fills the texts, and OnEnable refills them on every later
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

public class POPDestroy : PopUpBase
{
    public static POPDestroy Ins;

    /**内容*/
    private Transform content;

    /**装备圖片*/
    private Image Img_NewEquipImage;
    /**装备名字*/
    private Text Txt_NewEquipNameText;
    /**消耗声望数量*/
    private Text Txt_ExpendSWNumber;
    /**目前拥有声望数量*/
    private Text Txt_HaveSWNumber;

    /**销毁需要的声望*/
    private double desNewEquipExpendSWNumber;

    #region 方法
    /// <summary>
    /// Widgets are found by child name, so renaming them in the prefab breaks these lookups.
    /// </summary>
    private void Awake()
    {
        content = transform.Find("Content");
        Img_NewEquipImage = content.Find("Img_NewEquipImage").GetComponent<Image>();
        Txt_NewEquipNameText = content.Find("Txt_NewEquipNameText").GetComponent<Text>();
        Txt_ExpendSWNumber = content.Find("Txt_ExpendSWNumber").GetComponent<Text>();
        Txt_HaveSWNumber = content.Find("Txt_HaveSWNumber").GetComponent<Text>();
        content.Find("btn_DestroyEquip").GetComponent<Button>().onClick.AddListener(DesteoyNewEquip);
        transform.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MelneLix.ZXUIManager>.Instance.ClosePanel<POPDestroy>(false);
        });

    }
    private void Start()
    {
        Ins = this;
        UpdateInfo();

    }
    private void OnEnable()
    {
        // Ins is set only in Start, which runs after the first OnEnable, so the first opening is
        // filled by Start and later openings are filled here.
        if (Ins != null)
        {
            UpdateInfo();
        }
    }
    private void UpdateInfo()
    {
        UIManager.Ins.UpdateSW();

        Img_NewEquipImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/NewEquip", Variable.desNewEquipId);
        Txt_NewEquipNameText.text = Data.dicNewEquips[Variable.desNewEquipId].Name;
        // The int cast covers only the level term. Example: a max level of 45 gives 100 + 10 *
        // 1.87 = 118.7, cast to 118, and with two earlier destructions 118 * 3 = 354.
        desNewEquipExpendSWNumber = (int)(100+(Tools.GetNowMaxLevelNumber()-35)*1.87f)*(1+Data.desNewEquipNumber);
        Txt_ExpendSWNumber.text = desNewEquipExpendSWNumber.ToString();
    }

    /// <summary>
    /// The caller supplies the text up to the closing parenthesis, which is appended here.
    /// </summary>
    public void UpdateSW(string _swTxt)
    {
        Txt_HaveSWNumber.text = _swTxt + ")";
    }
    /// <summary>
    /// 销毁新装备
    /// </summary>
    private void DesteoyNewEquip()
    {
        // The SW is only compared here; it is subtracted later, inside TrueAction, when the player
        // confirms.
        if (desNewEquipExpendSWNumber <= Goods.GetSW)
        {
            // The QH reward is computed once and captured by the callback, so the amount shown in
            // the message is the amount added.
            double _qhNumber = Goods.GetNewEquipExpendQHNumber(Variable.desNewEquipId);

            Variable.trueRoFalseInfo = string.Format("消耗{0}声望来销毁\n{1}(等级:{2})\n并获得{3}器魂", desNewEquipExpendSWNumber, Data.dicNewEquips[Variable.desNewEquipId].Name
           ,Data.dicNewEquips[Variable.desNewEquipId].lv, Tools.DoubleToAa(_qhNumber));
            Variable.TrueAction = () =>
            {
                Goods.SubSW(desNewEquipExpendSWNumber);
                // Raising desNewEquipNumber makes the next destruction cost more. Lowering
                // payNewEquipNumber moves ZUINewEquip's purchase price back one step in
                // Const.PaySQ_qh.
                Data.desNewEquipNumber++;
                Data.payNewEquipNumber--;
                Goods.DesNewEquip(Variable.desNewEquipId);
                Singleton<MelneLix.ZXUIManager>.Instance.ClosePanel<POPDestroy>(false);
                Singleton<MelneLix.ZXUIManager>.Instance.ClosePanel<POPTrueRoFalse>(false);
                // This rebuilds the list of visible items and the purchase price after the item
                // has been removed from dicNewEquips.
                ZUINewEquip.Ins.UpdateItem_DesNewEquip();
                Goods.AddQH(_qhNumber);
                UIManager.Ins.UpdateSW();
                UIManager.Ins.Hint("销毁成功");
                Singleton<ZXSaveManager>.Instance.SaveAll(); 
            };
            Singleton<MelneLix.ZXUIManager>.Instance.OpenPanel<POPTrueRoFalse>(MelneLix.UIType.WINDOW);
        }
        else
        {
            UIManager.Ins.Hint("声望不足");
        }
     
    }
    #endregion
}
