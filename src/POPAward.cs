/*
 * Reward popup that rolls box contents from weighted tables, grants them, and shows each reward as
 * a cell built from a "goodsID|grade|count" string. Play grants the rewards and saves, then passes
 * the strings to ShowAward, while PlayNewEquip fills one cell directly. Cells are clones of a
 * hidden template, and isNewEquip carries over from PlayNewEquip to the close button.
 */
using System.Collections.Generic;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 奖励窗：开宝箱发奖励，或显示已发的奖励
/// </summary>
public class POPAward : PopUpBase
{
    public static POPAward Ins;
    private Transform items;
    private GameObject item;
    private List<GameObject> itemList = new List<GameObject>();
    //获得新神器，关闭时刷新神器列表
    private bool isNewEquip;

    private void Awake()
    {
        Ins = this;
        Transform content = transform.Find("Content");
        items = content.Find("Items");
        // The first child is the template: it stays hidden, and only its clones are shown.
        item = items.GetChild(0).gameObject;
        item.SetActive(false);
        content.Find("Btn_Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            ZXUIManager.Instance.ClosePanel<POPAward>(false);
            if (isNewEquip)
            {
                isNewEquip = false;
                ZUINewEquip.Ins.UpdateItem_GetNewEquip();
            }
        });
    }

    /// <summary>
    /// 开宝箱
    /// </summary>
    /// <param name="type">1金币宝箱 2宝箱（声望宝箱、Boss宝箱、签到） 3声望（已加过）</param>
    /// <param name="id">宝箱ID（BoxData），声望时为数量</param>
    /// <param name="isBoss">Boss掉落</param>
    public void Play(string type, string id, bool isBoss = false)
    {
        List<string> list = new List<string>();
        switch (type)
        {
            case "1":
            case "2":
                // Types 1 and 2 take the same path: roll the item count, then for each item roll a
                // quality and a goods kind.
                BoxAw box = DataList.BoxData[id];
                int number = int.Parse(RandomValue(box.number));
                for (int i = 0; i < number; i++)
                {
                    int grade = int.Parse(RandomValue(box.quality));
                    switch (RandomValue(box.goods))
                    {
                        case "0":
                            //装备，已有则分解为升阶石
                            IList<string> keys = DataList.EquipData.Keys;
                            string equipID = keys[Random.Range(0, keys.Count)];
                            // Stone counts are snapshotted so that, if the equip is already owned
                            // and gets broken down, the difference shows which stones were gained.
                            var old = new Dictionary<string, double>(Data.Goods);
                            if (Goods.AddEquip(equipID, grade) != 0)
                            {
                                // A nonzero return is shown as one new equip. This break leaves
                                // only the inner switch, so the item loop goes on.
                                list.Add(equipID + "|" + grade + "|1");
                                break;
                            }
                            foreach (string stoneID in new[] { "1011", "1012", "1013" })
                            {
                                if (Data.Goods[stoneID] > old[stoneID])
                                {
                                    list.Add(stoneID + "|" + Tools.GetGoodsGrade(stoneID) + "|" + (Data.Goods[stoneID] - old[stoneID]));
                                }
                            }
                            break;
                        case "100":
                            //强化石
                            list.Add(AddStone("100", grade, box.id100));
                            break;
                        case "101":
                            //升阶石
                            list.Add(AddStone("101", grade, box.id101));
                            break;
                    }
                }
                // Saves once after every item of the box is granted; type 3 does not save here.
                ZXSaveManager.Instance.SaveAll();
                break;
            case "3":
                // Goods ID "3" with grade 3, where id carries the amount that was already granted.
                list.Add("3|3|" + id);
                break;
        }
        // An unknown type leaves the list empty, so every cell is hidden.
        ShowAward(list);
    }

    /// <summary>
    /// 按权重随机 value:weight
    /// </summary>
    private string RandomValue(List<string[]> list)
    {
        // Walks the cumulative weights. With a:1 and b:3, all is 4 and r is 0 to 3; r 0 gives a,
        // and r 1 to 3 give b.
        int all = 0;
        for (int i = 0; i < list.Count; i++)
        {
            all += int.Parse(list[i][1]);
        }
        int r = Random.Range(0, all);
        for (int i = 0; i < list.Count; i++)
        {
            r -= int.Parse(list[i][1]);
            if (r < 0)
            {
                return list[i][0];
            }
        }
        // Reached only if no subtraction drops r below 0.
        return list[list.Count - 1][0];
    }

    /// <summary>
    /// 加宝石，数量按品质 grade:count
    /// </summary>
    private string AddStone(string stone, int grade, List<string[]> counts)
    {
        // The stone ID is the kind followed by grade + 1, so kind "101" with grade 2 gives "1013".
        string stoneID = stone + (grade + 1);
        // counts must hold an entry for the rolled grade; otherwise Find yields null and indexing
        // it throws.
        int count = int.Parse(counts.Find(x => x[0] == grade.ToString())[1]);
        Goods.AddGoods(stoneID, count);
        return stoneID + "|" + Tools.GetGoodsGrade(stoneID) + "|" + count;
    }

    /// <summary>
    /// 获得神器
    /// </summary>
    /// <param name="ne"></param>
    public void PlayNewEquip(NewEquip ne)
    {
        ShowItems(1);
        // "null" is passed as the asset name of the frame sprite, and the icon comes from the
        // NewEquip bundle by equip ID.
        SetItem(itemList[0], "null", ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/NewEquip", ne.ID), ne.Name, string.Empty);
        isNewEquip = true;
    }

    /// <summary>
    /// 显示奖励 "物品ID|品质|数量"
    /// </summary>
    /// <param name="award"></param>
    public void ShowAward(string award)
    {
        ShowAward(new List<string> { award });
    }

    /// <summary>
    /// 显示多个奖励 "物品ID|品质|数量"
    /// </summary>
    /// <param name="awards"></param>
    public void ShowAward(List<string> awards)
    {
        ShowItems(awards.Count);
        for (int i = 0; i < awards.Count; i++)
        {
            string[] arr = awards[i].Split('|');
            // The name is looked up in the goods table first, and equip data is used for IDs not
            // found there.
            string name = DataList.Goods.ContainsKey(arr[0]) ? DataList.Goods[arr[0]].Name : DataList.EquipData[arr[0]].Name;
            SetItem(itemList[i], arr[1], ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(arr[0])), name, "x" + arr[2]);
        }
    }

    /// <summary>
    /// 显示n个奖励格子
    /// </summary>
    private void ShowItems(int n)
    {
        // Clones are added only as needed and never removed; surplus cells are just deactivated.
        while (itemList.Count < n)
        {
            itemList.Add(Instantiate(item, items));
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].SetActive(i < n);
        }
    }

    private void SetItem(GameObject go, string grade, Sprite icon, string name, string number)
    {
        go.GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", grade);
        go.transform.Find("Icon").GetComponent<Image>().sprite = icon;
        go.transform.Find("Name").GetComponent<Text>().text = name;
        go.transform.Find("Number").GetComponent<Text>().text = number;
    }
}
