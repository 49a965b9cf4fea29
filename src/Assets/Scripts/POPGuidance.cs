/*
 * Runs a scripted tutorial overlay in which each child of this object is one guide panel, and
 * SetArr shows one panel or none. Public step methods, called from other screens, pick a panel and
 * can open a dialog through UIAnimPlay. The dialog's sliders open, IUIAnim and ITextAnim fade in
 * its content and type its text, and then a pointing hand and a pulsing ring loop over a target.
 * That hand and ring are shared transforms moved and reparented from panel to panel, and flag
 * pairs keep their self-repeating DOTween chains alive until cleared. Closing a dialog runs its
 * onClose and afterClose callbacks, and when onClose exists CloseG first advances and saves
 * Data.GuidanceID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

/// <summary>
/// 弹出式引导
/// </summary>
public class POPGuidance : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the step methods only after this component has
    /// woken; a later instance replaces the reference.
    /// </summary>
    public static POPGuidance Ins;
    /// <summary>
    /// Direct children in sibling order at Awake. The steps address panels by fixed indexes from 0
    /// to 25, so reordering children in the scene changes which panel each step shows.
    /// </summary>
    private GameObject[] arr;

    private void Awake()
    {
        // Init must run before SetArr because SetArr walks arr; SetArr(-1) then hides every panel,
        // since no index equals -1.
        Ins = this;
        Init();
        SetArr(-1);
    }

    private void Start()
    {
        // The opening guide plays only for GuidanceID values above -2 and up to 1. Once
        // CloseG(true) has lifted the saved value to 2 or more, it no longer runs.
        if(Data.GuidanceID <= 1 && Data.GuidanceID > -2)
            G_1_0();
    }

    #region 初始化
    /// <summary>
    /// The shared pointing hand. Steps reparent it into whichever panel or dialog is active, so its
    /// parent at any moment depends on the last step run.
    /// </summary>
    Transform shou;
    Transform APos_0, BPos_0;
    /// <summary>
    /// Welcome badge on panel 0, set transparent in Init and faded in and out by IFade.
    /// </summary>
    CanvasGroup hlep;
    /// <summary>
    /// The shared pulsing ring, read from panel 2 but moved into other panels by later steps.
    /// </summary>
    Transform quan;
    Transform APos_2, BPos_2;
    /// <summary>
    /// The numeric suffix is the arr index of the panel. Q is mostly where the ring goes and A/B
    /// are the hand's bob endpoints or start point, read from children 1, 2 and 3 of that panel.
    /// </summary>
    Transform QPos_3, APos_3, BPos_3;
    Transform QPos_4, APos_4, BPos_4;
    Transform QPos_5, APos_5, BPos_5;
    Transform UIAnim;
    Text txt;
    Text txt_img;
    /// <summary>
    /// These two sliders open the dialog: they start at 0.535 and grow to full in IUIAnim.
    /// </summary>
    Slider leftImage, rigthImage;
    CanvasGroup infoG;
    Button closeBtn;
    Image img0_0, img0_1, img1;
    Transform tiShi, animInfo, txtAndImg;
    Transform skillPos;
    Transform QPos_6, APos_6, BPos_6;
    Transform QPos_7, APos_7, BPos_7;
    GameObject G8_0, G8_1;
    Transform QPos_8, APos_8, BPos_8;
    Transform QPos_8_0, APos_8_0, BPos_8_0;
    Transform FHPos;
    Transform QPos_9, APos_9, BPos_9;
    Transform QPos_10, APos_10, BPos_10;
    Transform QPos_11, APos_11, BPos_11;
    Transform QPos_12, APos_12, BPos_12;
    Transform QPos_13, APos_13, BPos_13;
    Transform QPos_14, APos_14, BPos_14;
    Transform QPos_15, APos_15, BPos_15;
    Transform QPos_17, APos_17, BPos_17;
    Transform QPos_18, APos_18, BPos_18;
    /// <summary>
    /// The five stage sub-panels of the formation guide (panel 21), each holding its hand target as
    /// child 1.
    /// </summary>
    GameObject[] arr21 = new GameObject[5];
    Transform[] APos_21 = new Transform[5];
    Transform QPos_22, APos_22;
    Transform QPos_23, APos_23;
    void Init()
    {
        // Init hard-codes the scene layout, indexing panels up to 23 and fixed child slots inside
        // each. A shorter hierarchy makes GetChild throw, and Awake then stops before SetArr.
        arr = new GameObject[transform.childCount];
        for(int i = 0; i < arr.Length; i++)
        {
            arr[i] = transform.GetChild(i).gameObject;
        }
        // Panel 0 holds the hand at child 1, its endpoints at children 2 and 3, and the badge at
        // child 4.
        shou = arr[0].transform.GetChild(1);
        APos_0 = arr[0].transform.GetChild(2);
        BPos_0 = arr[0].transform.GetChild(3);
        shou.gameObject.SetActive(false);
        hlep = arr[0].transform.GetChild(4).GetComponent<CanvasGroup>();
        hlep.alpha = 0;
        // Panels 3 to 18 follow this same child 1/2/3 layout, except panels 6, 8 and 9.
        quan = arr[2].transform.GetChild(1);
        APos_2 = arr[2].transform.GetChild(2);
        BPos_2 = arr[2].transform.GetChild(3);
        QPos_3 = arr[3].transform.GetChild(1);
        APos_3 = arr[3].transform.GetChild(2);
        BPos_3 = arr[3].transform.GetChild(3);

        QPos_4 = arr[4].transform.GetChild(1);
        APos_4 = arr[4].transform.GetChild(2);
        BPos_4 = arr[4].transform.GetChild(3);

        QPos_5 = arr[5].transform.GetChild(1);
        APos_5 = arr[5].transform.GetChild(2);
        BPos_5 = arr[5].transform.GetChild(3);

        // Panel 6 holds the dialog itself. UIAnimPlay later reparents UIAnim under whichever panel
        // opens a dialog; the cached references stay valid while its parent changes.
        UIAnim = arr[6].transform.GetChild(1);
        leftImage = UIAnim.GetChild(0).GetComponent<Slider>();
        rigthImage = UIAnim.GetChild(1).GetComponent<Slider>();

        animInfo = UIAnim.GetChild(3);
        infoG = animInfo.GetComponent<CanvasGroup>();
        infoG.alpha = 0;

        closeBtn = animInfo.GetChild(0).GetComponent<Button>();
        tiShi = animInfo.GetChild(1);
        txtAndImg = animInfo.GetChild(2);

        img0_0 = txtAndImg.GetChild(0).GetComponent<Image>();
        img0_1 = txtAndImg.GetChild(0).GetChild(0).GetComponent<Image>();
        img1 = txtAndImg.GetChild(1).GetComponent<Image>();
        txt_img = txtAndImg.GetChild(2).GetComponent<Text>();
        // txt carries text-only dialogs and txt_img sits beside the images; UIAnimPlay enables one
        // group or the other.
        txt = animInfo.GetChild(3).GetComponent<Text>();
        // The skill anchors are children of skillPos, so G_2_4 moves both at once by moving
        // skillPos onto a skill button.
        skillPos = arr[6].transform.GetChild(2);
        QPos_6 = skillPos.GetChild(0);
        APos_6 = skillPos.GetChild(1);
        BPos_6 = UIAnim.transform;

        QPos_7 = arr[7].transform.GetChild(1);
        APos_7 = arr[7].transform.GetChild(2);
        BPos_7 = arr[7].transform.GetChild(3);
        // Panel 8 has two alternative sub-panels, each with its own ring and hand anchors; G_2_52
        // and G_2_53 toggle between them.
        G8_0 = arr[8].transform.GetChild(0).gameObject;
        G8_1 = arr[8].transform.GetChild(1).gameObject;
        QPos_8 = arr[8].transform.GetChild(0).GetChild(1);
        APos_8 = arr[8].transform.GetChild(0).GetChild(2);
        BPos_8 = arr[8].transform.GetChild(0).GetChild(3);

        QPos_8_0 = arr[8].transform.GetChild(1).GetChild(1);
        APos_8_0 = arr[8].transform.GetChild(1).GetChild(2);
        BPos_8_0 = arr[8].transform.GetChild(1).GetChild(3);

        // Panel 9 has an extra child at index 1, so its anchors shift to children 2 to 4.
        FHPos = arr[9].transform.GetChild(1);
        QPos_9 = arr[9].transform.GetChild(2);
        APos_9 = arr[9].transform.GetChild(3);
        BPos_9 = arr[9].transform.GetChild(4);

        QPos_10 = arr[10].transform.GetChild(1);
        APos_10 = arr[10].transform.GetChild(2);
        BPos_10 = arr[10].transform.GetChild(3);

        QPos_11 = arr[11].transform.GetChild(1);
        APos_11 = arr[11].transform.GetChild(2);
        BPos_11 = arr[11].transform.GetChild(3);

        QPos_12 = arr[12].transform.GetChild(1);
        APos_12 = arr[12].transform.GetChild(2);
        BPos_12 = arr[12].transform.GetChild(3);

        QPos_13 = arr[13].transform.GetChild(1);
        APos_13 = arr[13].transform.GetChild(2);
        BPos_13 = arr[13].transform.GetChild(3);

        QPos_14 = arr[14].transform.GetChild(1);
        APos_14 = arr[14].transform.GetChild(2);
        BPos_14 = arr[14].transform.GetChild(3);

        QPos_15 = arr[15].transform.GetChild(1);
        APos_15 = arr[15].transform.GetChild(2);
        BPos_15 = arr[15].transform.GetChild(3);

        QPos_17 = arr[17].transform.GetChild(1);
        APos_17 = arr[17].transform.GetChild(2);
        BPos_17 = arr[17].transform.GetChild(3);

        QPos_18 = arr[18].transform.GetChild(1);
        APos_18 = arr[18].transform.GetChild(2);
        BPos_18 = arr[18].transform.GetChild(3);
        // Each formation stage's hand target is child 1 of that stage.
        for (int i = 0; i < arr21.Length; i++)
        {
            arr21[i] = arr[21].transform.GetChild(i).gameObject;
            APos_21[i] = arr21[i].transform.GetChild(1);
        }
        // Panels 22 and 23 have no leading child, so their anchors are children 0 and 1.
        QPos_22 = arr[22].transform.GetChild(0);
        APos_22 = arr[22].transform.GetChild(1);
        QPos_23 = arr[23].transform.GetChild(0);
        APos_23 = arr[23].transform.GetChild(1);
        // The listener acts only while the Button is enabled, which ITextAnim allows once typing
        // ends. With onClose set, CloseG(true) first hides every panel, clears the loop flags and
        // advances and saves GuidanceID, and only then does onClose run. That order is why several
        // onClose callbacks switch their own panel back on.
        closeBtn.onClick.AddListener(() =>
        {
            if (action != null)
            {
                CloseG(true);
                action();
                action = null;
            }
            // ITextAnim parented the hand to UIAnim, so parent.parent lifts it to the panel
            // hosting the dialog before the dialog is hidden. SetParent keeps its world position.
            shou.rotation = Quaternion.identity;
            shou.SetParent(shou.parent.parent);
            UIAnim.gameObject.SetActive(false);
            // Clearing isMove_UI lets the dialog hand's bob chain stop after its current leg.
            isMove_UI = false;
            closeBtn.enabled = false;
            // afterClose runs last, once the hand sits in the host panel, so its positioning and
            // SetSiblingIndex calls act on that panel's children.
            if (action1 != null)
            {
                action1();
                action1 = null;
            }
        });
    }

    /// <summary>
    /// Turns on only the panel at index and turns off all others. An index outside 0 to
    /// arr.Length-1, such as -1, hides them all, including panels that callbacks had switched back
    /// on.
    /// </summary>
    void SetArr(int index)
    {
        for(int i = 0; i < arr.Length; i++)
        {
            if(i == index)
            {
                arr[i].SetActive(true);
            }
            else
            {
                arr[i].SetActive(false);
            }
        }
    }
    #endregion

    #region 动画
    /// <summary>
    /// Loop flags for the first hand and ring chain. Steps set both to true before starting the
    /// chains; CloseG, G_1_21_Close and the C_ and G_*_0 methods clear them.
    /// </summary>
    bool isMove_0, isScale0;
    /// <summary>
    /// 移动动画
    /// </summary>
    void Move_A_0(Vector2 A, Vector2 B)
    {
        // Moves the hand to A in 0.6 s, then Move_B_0 takes it to B in 0.7 s, each completion
        // starting the next leg while isMove_0 stays true. SetUpdate(true) runs in unscaled time,
        // so the hand keeps moving at Time.timeScale 0. Clearing the flag does not kill the leg in
        // progress: the chain stops only when that leg ends, and if the flag is set again first,
        // the old chain continues.
        shou.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_0)
            {
                Move_B_0(A, B);
            }
        };
    }
    void Move_B_0(Vector2 A, Vector2 B)
    {
        shou.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_0)
            {
                Move_A_0(A, B);
            }
        };
    }
    bool isMove_1, isScale1;
    /// <summary>
    /// Same ping-pong as Move_A_0 but keyed to isMove_1, so steps using this set start and stop
    /// independently of the _0 chain.
    /// </summary>
    void Move_A_1(Vector2 A, Vector2 B)
    {
        shou.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_1)
            {
                Move_B_1(A, B);
            }
        };
    }
    void Move_B_1(Vector2 A, Vector2 B)
    {
        shou.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_1)
            {
                Move_A_1(A, B);
            }
        };
    }
    bool isMove_2, isScale2;
    /// <summary>
    /// Same ping-pong keyed to isMove_2.
    /// </summary>
    void Move_A_2(Vector2 A, Vector2 B)
    {
        shou.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_2)
            {
                Move_B_2(A, B);
            }
        };
    }
    void Move_B_2(Vector2 A, Vector2 B)
    {
        shou.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_2)
            {
                Move_A_2(A, B);
            }
        };
    }
    /// <summary>
    /// 缩放动画
    /// </summary>
    void Scale_A0()
    {
        // Pulses the ring back to scale 1 in 0.6 s, then Scale_B_0 grows it to 1.2 in 0.7 s,
        // repeating in unscaled time while isScale0 is true.
        quan.DOScale(Vector3.one, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isScale0)
            {
                Scale_B_0();
            }
        };
    }
    void Scale_B_0()
    {
        quan.DOScale(Vector3.one * 1.2f, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isScale0)
            {
                Scale_A0();
            }
        };
    }
    void Scale_A1()
    {
        // Same pulse keyed to isScale1.
        quan.DOScale(Vector3.one, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isScale1)
            {
                Scale_B_1();
            }
        };
    }
    void Scale_B_1()
    {
        quan.DOScale(Vector3.one * 1.2f, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isScale1)
            {
                Scale_A1();
            }
        };
    }
    void Scale_A2()
    {
        // Same pulse keyed to isScale2.
        quan.DOScale(Vector3.one, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isScale2)
            {
                Scale_B_2();
            }
        };
    }
    void Scale_B_2()
    {
        quan.DOScale(Vector3.one * 1.2f, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isScale2)
            {
                Scale_A2();
            }
        };
    }
    #endregion

    #region UI动画引导
    /// <summary>
    /// action is the open dialog's onClose and action1 its afterClose. The close button runs and
    /// clears both; a second UIAnimPlay before closing overwrites them.
    /// </summary>
    Action action, action1;
    /// <summary>
    /// Opens the shared dialog under parent: resets text and visuals, stores the callbacks and
    /// starts IUIAnim, which chains into ITextAnim to type str. If any sprite is given, the image
    /// layout is used and str goes into txt_img; with all three null only txt is shown. The close
    /// button stays disabled until typing ends.
    /// </summary>
    void UIAnimPlay(Action onClose, Action afterClose, Transform parent, string str, Sprite sp0_0 = null, Sprite sp0_1 = null, Sprite sp1 = null)
    {
        txt_img.text = txt.text = string.Empty;
        shou.gameObject.SetActive(false);
        // Set here, before the chain starts, so the bob that ITextAnim starts on completion keeps
        // looping.
        isMove_UI = true;
        action = onClose;
        action1 = afterClose;
        UIAnim.gameObject.SetActive(true);
        UIAnim.SetParent(parent);
        closeBtn.enabled = false;
        // Both sliders start at 0.535 and IUIAnim adds 0.02 per tick: 0.995 after 23 ticks, then
        // 1.015 on the 24th, which a slider with maxValue 1 clamps to 1, ending the opening.
        leftImage.value = rigthImage.value = 0.535f;
        infoG.alpha = 0;
        StartCoroutine(IUIAnim(leftImage, rigthImage, str, sp0_0, sp0_1, sp1));
        // Each image whose sprite is null is hidden; each other image takes its sprite and is
        // resized to the sprite's native size.
        if (sp0_0 != null || sp0_1 != null || sp1 != null)
        {
            txt.gameObject.SetActive(false);
            txtAndImg.gameObject.SetActive(true);
            if (sp0_0 == null)
            {
                img0_0.gameObject.SetActive(false);
            }
            else
            {
                img0_0.gameObject.SetActive(true);
                img0_0.sprite = sp0_0;
                img0_0.SetNativeSize();
            }
            if (sp0_1 == null)
            {
                img0_1.gameObject.SetActive(false);
            }
            else
            {
                img0_1.gameObject.SetActive(true);
                img0_1.sprite = sp0_1;
                img0_1.SetNativeSize();
            }
            if (sp1 == null)
            {
                img1.gameObject.SetActive(false);
            }
            else
            {
                img1.gameObject.SetActive(true);
                img1.sprite = sp1;
                img1.SetNativeSize();
            }
        }
        else
        {
            txt.gameObject.SetActive(true);
            txtAndImg.gameObject.SetActive(false);
        }
    }
    IEnumerator IUIAnim(Slider s1,Slider s2,string str, Sprite sp0_0, Sprite sp0_1, Sprite sp1)
    {
        // Each tick waits at least 0.01 s of real time and then widens both sliders. Every tick
        // starts a fresh coroutine instead of looping inside one.
        yield return new WaitForSecondsRealtime(0.01f);
        s1.value += 0.02f;
        s2.value += 0.02f;
        // The opening ends when a slider reads exactly 1, which depends on Slider clamping value
        // to its maxValue; the content fade-in starts after that.
        if (s1.value != 1 && s2.value != 1)
        {
            StartCoroutine(IUIAnim(leftImage, rigthImage, str, sp0_0, sp0_1, sp1));
        }
        else
        {
            StartCoroutine(ITextAnim(str,sp0_0, sp0_1, sp1));
        }
    }
    IEnumerator ITextAnim(string str, Sprite sp0_0, Sprite sp0_1, Sprite sp1)
    {
        yield return new WaitForSecondsRealtime(0.01f);
        // CanvasGroup clamps alpha at 1, so after about ten 0.1 steps it reads exactly 1 and the
        // fade ends.
        infoG.alpha += 0.1f;
        if (infoG.alpha != 1)
        {
            StartCoroutine(ITextAnim(str, sp0_0, sp0_1, sp1));
        }
        else
        {
            // Text is typed at 15 characters per second of real time, so a 45-character string
            // takes 3 s. Rich-text tag characters count toward Length too.
            float time = str.Length / 15f;
            Log.L("时间" + time);
            Tween tw;
            if (sp0_0 != null || sp0_1 != null || sp1 != null)
            {
                tw = txt_img.DOText(str, time).SetEase(Ease.Linear).SetUpdate(true);
            }
            else
            {
                tw = txt.DOText(str, time).SetEase(Ease.Linear).SetUpdate(true);
            }
            // When typing finishes, the hand moves under the dialog, is flipped 180 degrees about
            // X and bobs between 2 and 1 units below the tiShi marker; only then is the close
            // button enabled.
            tw.onComplete = () =>
            {
                shou.gameObject.SetActive(true);
                shou.transform.SetParent(UIAnim);
                shou.transform.position = new Vector2(tiShi.position.x, tiShi.position.y - 1);
                shou.rotation = Quaternion.Euler(Vector3.right * 180);
                Move_A_UI(new Vector2(tiShi.position.x, tiShi.position.y - 2), new Vector2(tiShi.position.x, tiShi.position.y - 1));
                closeBtn.enabled = true;
            };
        }
    }
    /// <summary>
    /// Loop flag for the dialog hand. The close button clears it; CloseG does not touch it.
    /// </summary>
    bool isMove_UI = false;
    /// <summary>
    /// 移动动画
    /// </summary>
    void Move_A_UI(Vector2 A, Vector2 B)
    {
        // Same ping-pong as Move_A_0, keyed to isMove_UI.
        shou.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_UI)
            {
                Move_B_UI(A, B);
            }
        };
    }
    void Move_B_UI(Vector2 A, Vector2 B)
    {
        shou.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
        {
            if (isMove_UI)
            {
                Move_A_UI(A, B);
            }
        };
    }
    #endregion

    #region 引导步骤
    /// <summary>
    /// 游戏开始-游戏引导
    /// </summary>
    public void G_1_0()
    {
        // Shows panel 0 and fades the welcome badge in over about 0.2 s. IFade then chains the
        // pulse, the fade-out and the opening dialog.
        SetArr(0);
        StartCoroutine(IFade(hlep, 0.2f, true));
    }
    IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        // Steps alpha by 0.1 toward the target, waits time*0.1 s of real time (0.02 s for 0.2),
        // and recurses until alpha reads exactly 0 or 1. CanvasGroup clamping makes those values
        // reachable. The end branches act on hlep, not on cg.
        if (fadeIn)
        {
            // The compound assignment writes alpha before Mathf.Min reads it. The fade-out branch
            // likewise depends on CanvasGroup clamping at 0.
            cg.alpha = Mathf.Min(cg.alpha += 0.1f, 1);
        }
        else
        {
            cg.alpha = Mathf.Min(cg.alpha -= 0.1f, 1);
        }
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if(cg.alpha != 1 && cg.alpha != 0)
        {
            StartCoroutine(IFade(cg, time, fadeIn));
        }
        else
        {
            if (fadeIn)
            {
                if (cg.alpha == 1)
                {
                    // After a full fade-in, the badge scales 0.8, 1, 0.8, 1, 0.8 in five 0.2 s
                    // tweens. These run in scaled time, unlike the other guide tweens. It then
                    // fades out while the home screen refreshes its buttons.
                    hlep.transform.DOScale(Vector3.one * 0.8f, 0.2f).onComplete = () =>
                    {
                        hlep.transform.DOScale(Vector3.one, 0.2f).onComplete = () =>
                        {
                            hlep.transform.DOScale(Vector3.one * 0.8f, 0.2f).onComplete = () =>
                            {
                                hlep.transform.DOScale(Vector3.one, 0.2f).onComplete = () =>
                                {
                                    hlep.transform.DOScale(Vector3.one * 0.8f, 0.2f).onComplete = () =>
                                    {
                                        StartCoroutine(IFade(hlep, 0.2f, false));
                                        if (UIHome.Ins != null)
                                        {
                                            UIHome.Ins.UpdateBtn();
                                        }
                                    };
                                };
                            };
                        };
                    };
                }
            }
            else
            {
                if (cg.alpha == 0)
                {
                    // After the fade-out, the opening dialog plays with no onClose, so closing it
                    // neither calls CloseG nor changes GuidanceID. afterClose starts the _0 ring
                    // and hand loops on panel 0, with the hand bobbing between one unit above
                    // APos_0 and APos_0, then hides the badge.
                    UIAnimPlay(null, () =>
                    {
                        isMove_0 = true;
                        isScale0 = true;
                        Scale_A0();
                        // The ring moves into panel 0 at sibling index 0, so it draws behind the
                        // panel's other children.
                        quan.SetParent(arr[0].transform);
                        quan.position = BPos_0.position;
                        shou.position = APos_0.position;
                        quan.transform.SetSiblingIndex(0);
                        Move_A_0(new Vector2(APos_0.position.x, APos_0.position.y + 1), APos_0.position);
                        hlep.gameObject.SetActive(false);
                    }, arr[0].transform, "天选者，欢迎来到三国乱世，汉室忠良被魔王董卓击溃，需要您召集名将，攻城掠地，拯救汉室江山！");
                }
            }
        }
    }
    /// <summary>
    /// 乱世征战场景-攻击敌人引导
    /// </summary>
    /// <param name="a">击杀回调</param>
    public void G_1_2(Action a)
    {
        // The hand moves into panel 0 before SetArr(1). Here a is onClose, so closing this dialog
        // advances GuidanceID through CloseG before a runs, and no pointer follows.
        shou.SetParent(arr[0].transform);
        SetArr(1);
        UIAnimPlay(a, null, arr[1].transform, "乱世征战中，除了武将会对敌人造成伤害外，点击屏幕也可以帮助武将消灭敌人。<color=#2f8937>点击屏幕</color>一起消灭敌人吧！");
    }
    /// <summary>
    /// 乱世征战场景-挑战魔王引导
    /// </summary>
    bool isNextLvHandShown;
    public void G_1_21()
    {
        // Runs at most once per component, since nothing here resets isNextLvHandShown. A clone of
        // the hand goes under UICombat's next-level button, flipped about X, and bobs between 1
        // and 2 units below it on the isMove flag, apart from the shared hand.
        if (!isNextLvHandShown)
        {
            isNextLvHandShown = true;
            Transform nextLvBtn = UICombat.Ins.nextLvBtnT;
            nextLvHand = GameObject.Instantiate(shou.gameObject, nextLvBtn);
            // Instantiate under a parent copies the original's local values, so the clone's scale
            // is reset to one.
            nextLvHand.transform.localScale = Vector3.one;
            nextLvHand.transform.rotation = Quaternion.Euler(Vector3.right * 180);
            nextLvHand.transform.position = new Vector2(nextLvBtn.position.x, nextLvBtn.position.y - 2);
            isMove = true;
            Move_A(new Vector2(nextLvBtn.position.x, nextLvBtn.position.y - 1), new Vector2(nextLvBtn.position.x, nextLvBtn.position.y - 2), nextLvHand.transform);
        }
    }
    /// <summary>
    /// 移动动画
    /// </summary>
    bool isMove;
    void Move_A(Vector2 A, Vector2 B,Transform s)
    {
        // A destroyed Unity object compares equal to null. So after G_1_21_Close destroys the
        // clone, a pending completion ends here instead of tweening a dead transform.
        if (s != null)
        {
            s.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
            {
                if (isMove)
                {
                    Move_B(A, B, s);
                }
            };
        }
    }
    void Move_B(Vector2 A, Vector2 B, Transform s)
    {
        if (s != null)
        {
            s.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
            {
                if (isMove)
                {
                    Move_A(A, B, s);
                }
            };
        }
    }
    GameObject nextLvHand;
    public void G_1_21_Close()
    {
        // Clears every move flag, shared ones included, but no scale flag, so a ring pulse started
        // earlier keeps running.
        isMove_0 = isMove_1 = isMove_2 = isMove = false;
        GameObject.Destroy(nextLvHand);
    }
    /// <summary>
    /// 乱世征战场景-提升武将等级引导
    /// </summary>
    public void G_1_31()
    {
        int index = 2;
        SetArr(index);
        // Panel 2's dialog shows three bundle sprites. afterClose sets ring and hand to BPos_2
        // before reparenting (SetParent keeps world position) and puts the ring behind the panel's
        // content. The hand then bobs between 1 and 2 units above APos_2 on the _1 flags.
        UIAnimPlay(null, () =>
        {
            isScale1 = true;
            isMove_1 = true;
            shou.position = BPos_2.position;
            quan.position = BPos_2.position;
            quan.SetParent(arr[index].transform);
            shou.SetParent(arr[index].transform);
            quan.transform.SetSiblingIndex(0);
            Scale_A1();
            Move_A_1(new Vector2(APos_2.position.x, APos_2.position.y + 1), new Vector2(APos_2.position.x, APos_2.position.y + 2));
        }, arr[index].transform, "点击技能栏右侧的箭头，可以提升上阵武将的等级，获得更强大的能力和被动技能！",
            ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "up"),
            ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "BTN"),
            ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "LvUpHint"));
    }

    /// <summary>
    /// 提升武将等级引导-关闭引导
    /// </summary>
    public void G_1_32()
    {
        // Forwards to G_1_33 with no extra work.
        G_1_33();
    }
    public void G_1_33()
    {
        // Panel 4 has no dialog. The ring sits at QPos_4 and the hand starts 2 units above APos_4,
        // bobbing between 1 and 2 units above it on the _0 flags. Positions are world-space, so
        // setting them before SetArr activates the panel still works.
        isScale0 = true;
        isMove_0 = true;
        int index = 4;
        quan.position = QPos_4.position;
        shou.position = new Vector2(APos_4.position.x, APos_4.position.y + 2);
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        quan.transform.SetSiblingIndex(0);
        SetArr(index);
        Scale_A0();
        Move_A_0(new Vector2(APos_4.position.x, APos_4.position.y + 1), new Vector2(APos_4.position.x, APos_4.position.y + 2));
    }
    /// <summary>
    /// 提升武将等级引导-关闭武将信息界面后的引导
    /// </summary>
    public void G_1_34()
    {
        // Panel 5 on the _1 flags; the hand starts at BPos_5 and then bobs 1 to 2 units above
        // APos_5.
        int index = 5;

        quan.position = QPos_5.position;
        shou.position = BPos_5.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(new Vector2(APos_5.position.x, APos_5.position.y + 1), new Vector2(APos_5.position.x, APos_5.position.y + 2));
    }
    /// <summary>
    /// 技能释放引导
    /// </summary>
    public void G_2_4()
    {
        int index = 6;
        SetArr(index);
        UIAnimPlay(null, () =>
        {
            // Sets hero slot "0"'s entry in Data.HeroSkillCD to 0 and refreshes the skill buttons
            // before the pointer appears.
            Data.HeroSkillCD["0"] = 0; UICombat.Ins.UpdateSkillBtn();
            isScale2 = true;
            isMove_2 = true;
            // Scans the 2×3 hero grid row by row and moves skillPos, with the anchors inside it,
            // onto the skill button of the first occupied slot. Setting i to 2 before break ends
            // the outer loop too. Example: row 0 empty and [1,0] occupied moves the anchors to
            // skillT[1,0]; with no hero they stay where they were.
            for (int i = 0; i < 2; i++)
            {
                for (int q = 0; q < 3; q++)
                {
                    if (Variable.rowHero[i, q] != null)
                    {
                        skillPos.position = UICombat.Ins.skillT[i, q].transform.position;
                        i = 2;
                        break;
                    }
                }
            }
            shou.position = APos_6.position;
            quan.position = QPos_6.position;
            quan.SetParent(arr[index].transform);
            // The close listener has already parented the hand to the dialog's host panel, so this
            // index makes it that panel's last child, drawn on top.
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            Scale_A2();
            Move_A_2(new Vector2(APos_6.position.x, APos_6.position.y + 1), APos_6.position);
            // The panel's own Image is switched off once the dialog has closed.
            arr[index].GetComponent<Image>().enabled = false;

        }, arr[6].transform, "Boss出现了，武将技能可对敌方造成大幅伤害。<color=#56974C>点击左下角的技能图标释放武将技能!</color>", null, null,
            ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "0"));
    }
    /// <summary>
    /// 关卡宝箱引导
    /// </summary>
    public void G_2_51()
    {
        int index = 7;
        SetArr(index);
        // The dialog's third image is the hand's own sprite. afterClose shows the hand explicitly,
        // makes it the last child of panel 7, and bobs it between APos_7 and BPos_7.
        UIAnimPlay(null, () =>
        {
            quan.position = QPos_7.position;
            shou.position = BPos_7.position;
            quan.SetParent(arr[index].transform);
            shou.SetParent(arr[index].transform);
            shou.gameObject.SetActive(true);
            shou.SetSiblingIndex(shou.parent.childCount - 1);
            isScale0 = true;
            isMove_0 = true;
            Scale_A0();
            Move_A_0(APos_7.position, BPos_7.position);
        }, arr[index].transform, "击杀关卡BOSS会掉落宝箱。点击宝箱可获得声望、装备等奖励！"
            , ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "Box"), null, shou.GetComponent<Image>().sprite);
    }
    public void G_2_52()
    {
        // Shows the first of panel 8's sub-panels on the _1 flags. G_2_53 shows the second on the
        // _2 flags, reusing one panel with different anchors.
        int index = 8;
        G8_0.SetActive(true);
        G8_1.SetActive(false);
        quan.position = QPos_8.position;
        shou.position = BPos_8.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(APos_8.position, BPos_8.position);
    }
    public void G_2_53()
    {
        int index = 8;
        G8_0.SetActive(false);
        G8_1.SetActive(true);
        quan.position = QPos_8_0.position;
        shou.position = BPos_8_0.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale2 = true;
        isMove_2 = true;
        Scale_A2();
        Move_A_2(APos_8_0.position, BPos_8_0.position);
    }
    /// <summary>
    /// 关卡宝箱引导-关闭宝箱提示界面后引导
    /// </summary>
    public void G_3_62()
    {
        int index = 9;
        SetArr(index);
        // Disables panel 9's Image and points ring and hand. It records a statistics event only if
        // the statistics singleton exists, since a missing or destroyed instance converts to
        // false.
        UIAnimPlay(null, () =>
        {
            arr[9].GetComponent<Image>().enabled = false;
            quan.position = QPos_9.position;
            shou.position = APos_9.position;
            quan.SetParent(arr[index].transform);
            shou.SetParent(arr[index].transform);
            shou.gameObject.SetActive(true);
            shou.SetSiblingIndex(shou.parent.childCount - 1);
            isScale1 = true;
            isMove_1 = true;
            Scale_A1();
            Move_A_1(new Vector2(APos_9.position.x, APos_9.position.y + 1), APos_9.position);
            if (SanGuoStatistics.Ins)
            {
                SanGuoStatistics.Ins.OnEventAndSave("11_关闭建设对话框");
            }
        }, arr[index].transform, "城池建设功能开放！\n建设可提升城池的金币税收，让我们开始建设吧！"
            ,null,null,ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "JS"));
    }
    /// <summary>
    /// 关卡宝箱引导-关闭开始建设界面后引导
    /// </summary>
    public void G_3_63()
    {
        // Panel 10 has no dialog; the hand bobs between APos_10 and BPos_10 on the _2 flags.
        int index = 10;
        SetArr(index);
        quan.position = QPos_10.position;
        shou.position = BPos_10.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        isScale2 = true;
        isMove_2 = true;
        Scale_A2();
        Move_A_2(APos_10.position, BPos_10.position);
    }
    /// <summary>
    /// 关卡宝箱引导-关闭武将图鉴界面后引导
    /// </summary>
    public void G_3_64()
    {
        int index = 11;
        // Rotate adds 180 degrees about X to the current rotation, so a hand already flipped turns
        // back upright; CloseG and the close button reset it. G_4_84 and G_5_93 reuse this step,
        // and its bob starts at BPos_11.
        shou.Rotate(Vector3.right * 180);
        quan.position = QPos_11.position;
        shou.position = BPos_11.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale0 = true;
        isMove_0 = true;
        Scale_A0();
        Move_A_0(BPos_11.position, APos_11.position);
    }
    /// <summary>
    /// 进攻城池引导
    /// </summary>
    public void G_4_7()
    {
        int index = 12;
        SetArr(index);
        UIAnimPlay(null, () =>
        {
            quan.position = QPos_12.position;
            shou.position = APos_12.position;
            quan.SetParent(arr[index].transform);
            // The hand is not reparented here because the close listener already placed it in
            // panel 12.
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            isScale1 = true;
            isMove_1 = true;
            Scale_A1();
            Move_A_1(new Vector2(APos_12.position.x, APos_12.position.y + 1), APos_12.position);
        }, arr[12].transform, "让我们向下一个城池进攻吧，早日结束这乱世！");
    }
    /// <summary>
    /// 次要武将引导
    /// </summary>
    public void G_4_81()
    {
        // APos_13 is replaced by UICombat's WJ_btn transform, so this step ignores the anchor read
        // in Init.
        APos_13 = UICombat.Ins.WJ_btn;
        int index = 13;
        SetArr(index);
        // Pauses scaled time. The dialog waits use WaitForSecondsRealtime and the pointer tweens
        // use unscaled time, so the guide still animates while the game is frozen.
        Time.timeScale = 0;
        UIAnimPlay(null, () =>
        {
            quan.position = APos_13.position;
            shou.position = new Vector2(APos_13.position.x, APos_13.position.y + 1);
            quan.SetParent(arr[index].transform);
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            isScale2 = true;
            isMove_2 = true;
            Scale_A2();
            Move_A_2(new Vector2(APos_13.position.x, APos_13.position.y + 1), new Vector2(APos_13.position.x, APos_13.position.y + 2));
        }, arr[index].transform, "主公，周泰请求出战！");
    }
    /// <summary>
    /// 次要武将引导-关闭UI动画引导
    /// </summary>
    public void G_4_82()
    {
        // Disables UIHeroInfo's YinDao component, then points at panel 14 on the _0 flags.
        UIHeroInfo.Ins.YinDao.enabled = false;
        int index = 14;
        quan.position = QPos_14.position;
        shou.position = BPos_14.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale0 = true;
        isMove_0 = true;
        Scale_A0();
        Move_A_0(APos_14.position, BPos_14.position);
    }
    /// <summary>
    /// 次要武将引导-关闭武将信息引导后引导
    /// </summary>
    public void G_4_83()
    {
        // Panel 15 on the _1 flags, bobbing between APos_15 and BPos_15.
        int index = 15;
        quan.position = QPos_15.position;
        shou.position = BPos_15.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(APos_15.position, BPos_15.position);
    }
    /// <summary>
    /// 次要武将引导-关闭武将图鉴界面引导后引导
    /// </summary>
    public void G_4_84()
    {
        // Reuses G_3_64's panel 11 pointer, including its relative 180-degree flip.
        G_3_64();
    }
    /// <summary>
    /// 装备强化引导
    /// </summary>
    public void G_5_91()
    {
        // APos_17 is replaced by UICombat's QH_btn transform before the dialog opens.
        APos_17 = UICombat.Ins.QH_btn;
        int index = 17;
        SetArr(index);
        UIAnimPlay(null, () =>
        {
            quan.position = APos_17.position;
            shou.position = new Vector2(APos_17.position.x, APos_17.position.y + 1);
            quan.SetParent(arr[index].transform);
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            isScale2 = true;
            isMove_2 = true;
            Scale_A2();
            Move_A_2(new Vector2(APos_17.position.x, APos_17.position.y + 1), new Vector2(APos_17.position.x, APos_17.position.y + 2));
        }, arr[index].transform, "工欲善其事，必先利其器。让我们来强化一下装备提升武将的攻击吧！"
            , null, null,ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "QH"));
    }
    /// <summary>
    /// 装备强化引导-强化武器后
    /// </summary>
    public void G_5_92()
    {
        // Disables UIEquip's Equip_QH_info component, then points at panel 18 on the _1 flags.
        UIEquip.Ins.Equip_QH_info.enabled = false;
        int index = 18;
        quan.position = QPos_18.position;
        shou.position = BPos_18.position;
        quan.SetParent(arr[index].transform);
        shou.SetParent(arr[index].transform);
        SetArr(index);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(APos_18.position, BPos_18.position);
    }
    /// <summary>
    /// 武将图鉴引导-强化武器后引导
    /// </summary>
    public void G_5_93()
    {
        // Reuses G_3_64, with the same relative flip.
        G_3_64();
    }
    /// <summary>
    /// 装备进阶引导
    /// </summary>
    public void G_10()
    {
        // Clears all six shared loop flags, so the running chains stop after their current legs;
        // this step starts no pointer.
        isMove_0 = false;
        isScale0 = false;
        isMove_1 = false;
        isScale1 = false;
        isMove_2 = false;
        isScale2 = false;
        // The dialog is placed at the world origin before UIAnimPlay reparents it under panel 20,
        // and SetParent keeps that world position.
        UIAnim.position = Vector3.zero;
        SetArr(20);
        // onClose hides the hand and sets Data.isGuidance[0]. Because onClose is set, closing
        // first runs CloseG(true), which advances and saves GuidanceID before the flag changes.
        UIAnimPlay(()=> { shou.gameObject.SetActive(false); Data.isGuidance[0] = true; }, null, arr[20].transform, "主公，装备进阶可使装备获得更高的强化等级上限，各品阶进阶石可通过击杀BOSS获取的声望兑换宝箱获取。");
    }
    /// <summary>
    /// 布阵引导
    /// </summary>
    public void G_21_1()
    {
        // Starts the formation guide with only stage 0 visible. The stages then run G_11_0,
        // G_21_2, C_21_2, G_21_3, C_21_3, G_21_4, C_21_4, G_21_5, C_21_5. Each C_ method hides its
        // stage, clears that stage's flags and starts the next; the flag sets rotate _0, _1, _2,
        // _0, _1.
        arr21[0].SetActive(true);
        arr21[1].SetActive(false);
        arr21[2].SetActive(false);
        arr21[3].SetActive(false);
        arr21[4].SetActive(false);

        int index = 21;
        // The home formation button is disabled during the dialog unless the formation guide is
        // already marked done. afterClose re-enables it without that check.
        if (UIHome.Ins != null && !Data.isGuidance[1])
        {
            UIHome.Ins.BZ_Btn.enabled = false;
        }
        SetArr(index);
        UIAnimPlay(()=>
        {
            // CloseG(true) has just hidden every panel, so onClose turns panel 21 back on and arms
            // G_11_0.
            isShow_11 = true;
            arr[index].SetActive(true);
        }, () =>
        {
            UIHome.Ins.BZ_Btn.enabled = true;
            Vector2 p = new Vector2(APos_21[0].position.x, APos_21[0].position.y);
            quan.position = p;
            shou.position = p;
            quan.SetParent(arr[index].transform);
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            isScale0 = true;
            isMove_0 = true;
            Scale_A0();
            Move_A_0(new Vector2(APos_21[0].position.x, APos_21[0].position.y + 2), new Vector2(APos_21[0].position.x, APos_21[0].position.y + 1));
        }, arr[index].transform, "布阵系统开放！\n让我们将新解锁的武将安排上阵吧！", null,null, ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "BZ"));
    }
    /// <summary>
    /// 布阵引导-关闭解锁次要武将引导后引导
    /// </summary>
    public void G_11_0()
    {
        // Acts only once after G_21_1's dialog closes; later calls do nothing until G_21_1 runs
        // again.
        if (isShow_11)
        {
            arr21[0].SetActive(false);
            isScale0 = false;
            isMove_0 = false;
            isShow_11 = false;
            G_21_2();
        }
    }
    void G_21_2()
    {
        // Ring and hand share the target point and are parented into the stage, so hiding the
        // stage hides them too. The hand bobs between 2 and 1 units above the target.
        arr21[1].SetActive(true);
        Vector2 p = new Vector2(APos_21[1].position.x, APos_21[1].position.y);
        quan.position = p;
        shou.position = p;
        quan.SetParent(arr21[1].transform);
        shou.SetParent(arr21[1].transform);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(new Vector2(APos_21[1].position.x, APos_21[1].position.y + 2), new Vector2(APos_21[1].position.x, APos_21[1].position.y + 1));
    }
    /// <summary>
    /// 布阵引导-选好文将以后
    /// </summary>
    public void C_21_2()
    {
        // No state check here, so each call hides stage 1 and starts stage 2 whenever it comes.
        arr21[1].SetActive(false);
        isScale1 = false;
        isMove_1 = false;
        G_21_3();
    }
    void G_21_3()
    {
        // Stage 2 on the _2 flags, same placement as stage 1.
        arr21[2].SetActive(true);
        Vector2 p = new Vector2(APos_21[2].position.x, APos_21[2].position.y);
        quan.position = p;
        shou.position = p;
        quan.SetParent(arr21[2].transform);
        shou.SetParent(arr21[2].transform);
        isScale2 = true;
        isMove_2 = true;
        Scale_A2();
        Move_A_2(new Vector2(APos_21[2].position.x, APos_21[2].position.y + 2), new Vector2(APos_21[2].position.x, APos_21[2].position.y + 1));
    }
    /// <summary>
    /// 布阵引导-选文将详情面板，到上阵
    /// </summary>
    public void C_21_3()
    {
        arr21[2].SetActive(false);
        isScale2 = false;
        isMove_2 = false;
        G_21_4();
    }
    void G_21_4()
    {
        arr21[3].SetActive(true);
        Vector2 p = new Vector2(APos_21[3].position.x, APos_21[3].position.y);
        quan.position = p;
        shou.position = p;
        // This stage flips the hand about X and bobs it 2 to 1 units below the target; G_21_5
        // resets the rotation to zero.
        shou.Rotate(Vector3.right * 180);
        quan.SetParent(arr21[3].transform);
        shou.SetParent(arr21[3].transform);
        isScale0 = true;
        isMove_0 = true;
        Scale_A0();
        Move_A_0(new Vector2(APos_21[3].position.x, APos_21[3].position.y - 2), new Vector2(APos_21[3].position.x, APos_21[3].position.y - 1));
    }
    /// <summary>
    /// 布阵引导-上阵以后关闭详情，到保存
    /// </summary>
    public void C_21_4()
    {
        arr21[3].SetActive(false);
        isScale0 = false;
        isMove_0 = false;
        G_21_5();
    }
    void G_21_5()
    {
        // Final stage on the _1 flags with the hand upright, bobbing above the target.
        arr21[4].SetActive(true);
        Vector2 p = new Vector2(APos_21[4].position.x, APos_21[4].position.y);
        quan.position = p;
        shou.position = p;
        shou.rotation = Quaternion.Euler(Vector3.zero);
        quan.SetParent(arr21[4].transform);
        shou.SetParent(arr21[4].transform);
        isScale1 = true;
        isMove_1 = true;
        Scale_A1();
        Move_A_1(new Vector2(APos_21[4].position.x, APos_21[4].position.y + 2), new Vector2(APos_21[4].position.x, APos_21[4].position.y + 1));
    }
    /// <summary>
    /// 布阵引导-保存以后
    /// </summary>
    public void C_21_5()
    {
        // Ends the formation guide: hides every panel and sets Data.isGuidance[1], which G_21_1
        // reads before disabling the home button. GuidanceID is not changed here.
        arr21[4].SetActive(false);
        isScale1 = false;
        isMove_1 = false;
        SetArr(-1);
        Data.isGuidance[1] = true;
    }
    bool isShow_11;
    /// <summary>
    /// 任务解锁引导
    /// </summary>
    public void G_12()
    {
        int index = 22;
        SetArr(index);
        // Same pattern as G_21_1: onClose turns panel 22 back on after CloseG and sets isShow for
        // G_12_0. afterClose flips the hand, bobs it from APos_22 to one unit below on the _0
        // flags, and records a statistics event.
        UIAnimPlay(() =>
        {
            isShow = true;
            arr[index].SetActive(true);
        }, () =>
        {
            quan.position = QPos_22.position;
            shou.position = APos_22.position;
            quan.SetParent(arr[index].transform);
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            shou.rotation = Quaternion.Euler(Vector3.right * 180);
            isScale0 = true;
            isMove_0 = true;
            Scale_A0();
            Move_A_0(new Vector2(APos_22.position.x, APos_22.position.y), new Vector2(APos_22.position.x, APos_22.position.y - 1));
            if (SanGuoStatistics.Ins)
            {
                SanGuoStatistics.Ins.OnEventAndSave("20_关闭任务对话框");
            }
        }, arr[index].transform, "任务系统开放！\n完成任务可以领取不少奖励哦！",null,null, ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "RW"));
    }
    bool isShow;
    public void G_12_0()
    {
        if (isShow)
        {
            // Returns panel 22 to this object as its last child, hides it and stops the _0 loops;
            // isShow makes this run once per G_12.
            arr[22].transform.SetParent(this.transform);
            arr[22].SetActive(false);
            isScale0 = false;
            isMove_0 = false;
            isShow = false;
        }
    }
    /// <summary>
    /// 西南征讨引导
    /// </summary>
    public void G_13()
    {
        int index = 23;
        SetArr(index);
        // Panel 23 version of G_12's pattern, with no images and no statistics event.
        UIAnimPlay(() =>
        {
            isShow13 = true;
            arr[index].SetActive(true);
        }, () =>
        {
            quan.position = QPos_23.position;
            shou.position = APos_23.position;
            quan.SetParent(arr[index].transform);
            shou.transform.SetSiblingIndex(UIAnim.transform.parent.childCount - 1);
            shou.rotation = Quaternion.Euler(Vector3.right * 180);
            isScale0 = true;
            isMove_0 = true;
            Scale_A0();
            Move_A_0(new Vector2(APos_23.position.x, APos_23.position.y), new Vector2(APos_23.position.x, APos_23.position.y - 1));
        }, arr[index].transform, "恭喜主公一统中原，新的征途南蛮之地已开启！");
    }
    bool isShow13;
    public void G_13_0()
    {
        if (isShow13)
        {
            // Mirrors G_12_0 for panel 23 and isShow13.
            arr[23].transform.SetParent(this.transform);
            arr[23].SetActive(false);
            isScale0 = false;
            isMove_0 = false;
            isShow13 = false;
        }
    }
    bool isShow14;
    /// <summary>
    /// 转生引导
    /// </summary>
    public void G_14()
    {
        int index = 24;
        SetArr(index);
        // The rebirth button's position is read when G_14 is called, not when the dialog closes,
        // and afterClose uses that captured point.
        Vector2 pos = UICombat.Ins.RebirthBtnT.transform.position;
        UIAnimPlay(() =>
        {
            isShow14 = true;
            arr[index].SetActive(true);
        }, () =>
        {
            // Ring on the button and the flipped hand bobbing between 1 and 2 units below it, on
            // the _1 flags.
            quan.position = new Vector2(pos.x, pos.y);
            shou.position = new Vector2(pos.x, pos.y - 1);
            quan.SetParent(arr[index].transform);
            shou.SetParent(arr[index].transform);
            quan.transform.SetSiblingIndex(0);
            shou.rotation = Quaternion.Euler(Vector3.right * 180);
            isScale1 = true;
            isMove_1 = true;
            Scale_A1();
            Move_A_1(new Vector2(pos.x, pos.y - 1), new Vector2(pos.x, pos.y - 2));
        }, arr[index].transform, "主公，当感觉攻打费劲时，可以转生重来，转生奖励的器魂，可购买神器，增强武将实力！");
    }
    public void G_14_0()
    {
        if (isShow14)
        {
            // Guarded by isShow14 like G_12_0; clears the _1 flags.
            arr[24].transform.SetParent(this.transform);
            arr[24].SetActive(false);
            isScale1 = false;
            isMove_1 = false;
            isShow14 = false;
        }
    }
    bool isShow15;
    /// <summary>
    /// 神器引导
    /// </summary>
    public void G_15()
    {
        int index = 25;
        SetArr(index);
        // Position captured before the dialog, as in G_14. The hand stays upright and bobs 1 to 2
        // units above, on the _2 flags.
        Vector2 pos = UIHome.Ins.NewEquip_BtnT.position;
        UIAnimPlay(() =>
        {
            isShow15 = true;
            arr[index].SetActive(true);
        }, () =>
        {
            quan.position = new Vector2(pos.x, pos.y);
            shou.position = new Vector2(pos.x, pos.y + 1);
            quan.SetParent(arr[index].transform);
            shou.SetParent(arr[index].transform);
            quan.transform.SetSiblingIndex(0);
            shou.rotation = Quaternion.Euler(Vector3.right * 0);
            isScale2 = true;
            isMove_2 = true;
            Scale_A2();
            Move_A_2(new Vector2(pos.x, pos.y + 1), new Vector2(pos.x, pos.y + 2));
        }, arr[index].transform, "神器系统开放！\n神器可以提升武将实力，购买一件试试！",null, null, ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Guidance", "SQ"));
    }
    public void G_15_0()
    {
        if (isShow15)
        {
            // Guarded by isShow15; clears the _2 flags that G_15 started.
            arr[25].transform.SetParent(this.transform);
            arr[25].SetActive(false);
            isScale2 = false;
            isMove_2 = false;
            isShow15 = false;
        }
    }
    #endregion
    /// <summary>
    /// 关闭引导
    /// </summary>
    public void CloseG(bool isAdd)
    {
        // Shared teardown: hides the dialog and every panel, resets the hand's rotation and clears
        // all six shared loop flags, leaving isMove_UI and isMove alone. With isAdd, GuidanceID
        // rises by one and everything is saved. For example, 1 becomes 2, after which Start no
        // longer replays the opening guide.
        UIAnim.gameObject.SetActive(false);
        shou.rotation = Quaternion.Euler(Vector3.zero);
        isMove_0 = false;
        isScale0 = false;
        isMove_1 = false;
        isScale1 = false;
        isMove_2 = false;
        isScale2 = false;
        SetArr(-1);
        if (isAdd)
        {
            Data.GuidanceID += 1;
            ZXSaveManager.Instance.SaveAll();
        }
    }
}
