/*
 * Shows a hero's portrait and a list of bonus lines in a popup. Awake caches child UI by index and
 * wires the close button, so SetInfo only works after Awake has run. Each entry is a
 * "label|value|id" string. Entries whose id is tied to a faction or profession are dropped when
 * the hero does not match. The remaining entries are written into a pool of Text rows, and the
 * first row is cloned when the pool runs short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

public class POPEmbattle : PopUpBase
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken instance.
    /// </summary>
    public static POPEmbattle Ins;
    /// <summary>
    /// The pool starts with the prefab's first row, which is the template for clones. It only
    /// grows; rows beyond the current list are hidden.
    /// </summary>
    private List<Text> infoText = new List<Text>();
    private Image HeroImage;
    private Transform content;
    static UnityEngine.Events.UnityAction aly;
    // Use this for initialization
    void Awake()
    {
        Ins = this;
        // Child indices are fixed: 1 is the close button, 2 is the panel with the portrait at 0
        // and the scroll content at 1/0/0.
        transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Singleton<ZXUIManager>.Instance.ClosePanel<POPEmbattle>(false);
        });
        HeroImage = transform.GetChild(2).GetChild(0).GetComponent<Image>();
        content = transform.GetChild(2).GetChild(1).GetChild(0).GetChild(0);
        infoText.Add(content.GetChild(0).GetComponent<Text>());
    }
    public void SetInfo(List<string> Infos, string heroID)
    {
        HeroImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", heroID);
        HeroClass hero = DataList.HeroData[heroID];
        // Hide every row first, so rows left over from a longer previous list don't stay visible.
        for (int i = 0; i < infoText.Count; i++)
        {
            infoText[i].gameObject.SetActive(false);
        }

        List<string> infos = new List<string>();
        for (int i = 0; i < Infos.Count; i++)
        {
            // Each entry needs at least three parts, or parts[2] throws. For example,
            // "Atk|+10|ne12" is kept only for a Cavalryman hero.
            string[] parts = Infos[i].Split('|');
            string id = parts[2];
            if (id == "128" || id == "ne8")
            {
                if (hero.FS != "魏")
                {
                    continue;
                }
            }
            else if (id == "132" || id == "ne7")
            {
                if (hero.FS != "蜀")
                {
                    continue;
                }
            }
            else if (id == "135" || id == "ne9")
            {
                if (hero.FS != "吴")
                {
                    continue;
                }
            }
            else if (id == "ne10")
            {
                if (hero.FS != "群")
                {
                    continue;
                }
            }
            else if (id == "ne12")
            {
                if (hero.prof != EnumType.ProfType.Cavalryman)
                {
                    continue;
                }
            }
            else if (id == "ne13")
            {
                if (hero.prof != EnumType.ProfType.Infantry)
                {
                    continue;
                }
            }
            else if (id == "ne14")
            {
                if (hero.prof != EnumType.ProfType.Archer)
                {
                    continue;
                }
            }
            // Ids matched by no branch are always kept.
            infos.Add(Infos[i]);
        }
        for (int i = 0; i < infos.Count; i++)
        {
            string[] Info = infos[i].Split('|');
            if (infoText.Count > i)
            {
                // For example, "Atk|+10|x" becomes "Atk:<color=#E1DF6A>+10</color>", so the value
                // is coloured through rich text.
                infoText[i].text = Info[0] + ":<color=#E1DF6A>" + Info[1] + "</color>";
                infoText[i].gameObject.SetActive(true);
            }
            else
            {
                // The clone is parented under content and added to the pool, so later calls reuse
                // it.
                var text = Instantiate(infoText[0], content);
                text.text = Info[0] + ":<color=#E1DF6A>" + Info[1] + "</color>";
                text.gameObject.SetActive(true);

                infoText.Add(text);
            }
        }
    }
}
