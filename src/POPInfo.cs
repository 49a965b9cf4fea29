/*
 * Shows one explanatory child chosen by Variable.PopInfoID. Awake indexes and hides every child of
 * the third child by GameObject name, OnEnable shows the one whose name matches the ID (an unknown
 * ID shows nothing), and OnDisable hides whatever is showing, so each opening starts with all of
 * them hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;
/// <summary>
/// 信息说明
/// </summary>
public class POPInfo : PopUpBase
{
    private Dictionary<string, GameObject> Info = new Dictionary<string, GameObject>();
    void Awake()
    {
        transform.GetChild(1).GetComponent<Button>().onClick.AddListener(Close);
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            GameObject go = transform.GetChild(2).GetChild(i).gameObject;
            // Two children with the same name would make Dictionary.Add throw here.
            Info.Add(go.name, go);
            go.SetActive(false);
        }
    }
    private void OnEnable()
    {
        if (Info.ContainsKey(Variable.PopInfoID))
        {
            Info[Variable.PopInfoID].SetActive(true);
        }
    }
    private void OnDisable()
    {
        foreach (var item in Info.Keys)
        {
            if (Info[item].activeSelf)
            {
                Info[item].SetActive(false);
            }
        }
    }
    private void Close()
    {
        Singleton<ZXUIManager>.Instance.ClosePanel<POPInfo>();
    }
}
