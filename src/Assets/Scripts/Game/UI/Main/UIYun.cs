/*
 * Plays a cloud transition: Play shows the mask, stores two callbacks and runs Close, which slides
 * four clouds from their stored positions to the centre. When that finishes, the first callback
 * runs. After a 0.5-second mask tween, Open slides the clouds back out, runs the second callback,
 * hides the mask and clears IsPlay. The tweens use SetUpdate(true), so they keep running while
 * Time.timeScale is 0.
 */
using System;
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Core;

public class UIYun : MonoBehaviour
{
    public static UIYun Ins;
    RectTransform[] yun = new RectTransform[4];
    Vector2[] pos = new Vector2[4];
    CanvasGroup[] yunG = new CanvasGroup[4];
    private bool isOpen = false, isClose = false;
    private Action aciton1, aciton2;
    private GameObject mask;
    [NonSerialized]
    public bool IsPlay = false;
    private Tween tw;
    void Awake()
    {
        Ins = this;
        for (int i = 0; i < yun.Length; i++)
        {
            yun[i] = transform.GetChild(0).GetChild(i) as RectTransform;
            yunG[i] = transform.GetChild(0).GetChild(i).GetChild(0).GetComponent<CanvasGroup>();
            // Target positions come from the matching children of child 1; Start later moves the
            // clouds onto them.
            pos[i] = (transform.GetChild(1).GetChild(i) as RectTransform).anchoredPosition;
        }
        mask = transform.GetChild(2).gameObject;
        isOpen = false;
        isClose = false;
        mask.SetActive(false);
    }
    void Start()
    {
        for (int i = 0; i < yun.Length; i++)
        {
            yun[i].anchoredPosition = pos[i];
        }
        // Moves this object to the second-to-last sibling index under Canvas.
        transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount - 2);
    }
    public void Play(Action _aciton1, Action _aciton2)
    {
        //卡开始动画
        IsPlay = true;
        mask.SetActive(true);
        aciton1 = _aciton1;
        aciton2 = _aciton2;
        Close();
    }

    private void Open(bool runAfterOpen)
    {

        // isOpen and isClose make a new run do nothing while a tween in the same direction is
        // still in progress.
        if (!isOpen)
        {
            isOpen = true;
            for (int i = 0; i < yun.Length; i++)
            {
                yun[i].anchoredPosition = Vector2.zero;
                yunG[i].alpha = 1;
                tw = yun[i].DOLocalMove(pos[i], 1f).SetUpdate(true);
            }

            //执行完成动画
            tw.onComplete = () =>
            {
                Log.E("这个回调存在问题");
                isOpen = false;
                if (aciton2 != null && !isOpen && runAfterOpen)
                {
                    aciton2();
                    aciton2 = null;
                }
                if (POPGuidance.Ins != null)
                {
                    // In one specific tutorial state this pauses time and shows a guidance step.
                    if (Data.GuidanceID == 6 && Data.occupyNumber == 1 && Data.nowLevel == 2 && UICombat.Ins.gameObject.activeSelf)
                    {
                        Time.timeScale = 0;
                        POPGuidance.Ins.G_5_91();
                    }
                }
                mask.SetActive(false);
                IsPlay = false;
            };
        }
    }
    private void Close()
    {
        if (!isClose)
        {
            isClose = true;
            for (int i = 0; i < yun.Length; i++)
            {
                yun[i].anchoredPosition = pos[i];
                yunG[i].alpha = 1;
                tw = yun[i].DOLocalMove(Vector2.zero, 1f).SetUpdate(true);
            }
            tw.onComplete = () =>
            {
                isClose = false;
                if (aciton1 != null && !isClose)
                {
                    aciton1();
                    // Each callback is cleared after it runs, so one Play triggers it once.
                    aciton1 = null;
                }
                mask.transform.DOMove(Vector3.zero, 0.5f).SetUpdate(true).onComplete = () =>
                  {
                      Open(true);
                  };
            };
        }
    }
}
