/*
 * Shows a transient hint whose text comes from Variable.hint. Awake hides the popup and caches its
 * parts, and Start plays it once. POPMove fades in while DOTween slides the popup up past zero and
 * back. One second later it fades out and closes the panel through ZXUIManager. All timing uses
 * unscaled time, so it still runs while the game is paused.
 */
using DG.Tweening;
using String_Tool;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

public class POPHint : PopUpBase
{
    public static POPHint Ins;
    private CanvasGroup popG;
    GameObject pop;
    private Text popText;
    // Use this for initialization
    void Awake()
    {
        pop = this.gameObject;
        popG = pop.GetComponent<CanvasGroup>();
        pop.gameObject.SetActive(false);
        popG.alpha = 0;
        popText = pop.transform.GetChild(0).GetComponent<Text>();
        Ins = this;
    }
    void Start()
    {
        POPMove();
    }
    /// <summary>
    /// Blocks re-entry while the slide tweens run. It is cleared when the second tween completes.
    /// </summary>
    bool isPlay = false;
    public void POPMove()
    {
        if (!isPlay)
        {
            isPlay = true;
            // Cancels a pending fade-out from an earlier hint so it cannot close this one.
            StopAllCoroutines();
            pop.transform.position = Vector2.down;
            popG.alpha = 0;
            popText.text = Variable.hint;
            StartCoroutine(IFade(popG, 0.2f, true));
            pop.SetActive(true);
            pop.transform.DOMove(Vector2.up * 0.3f, 0.2f).SetUpdate(true).onComplete = delegate ()
            {
                pop.transform.DOMove(Vector2.zero, 0.1f).SetUpdate(true).onComplete = delegate ()
                {
                    if(gameObject.activeSelf) StartCoroutine(ITime());
                    isPlay = false;
                };
            };
        }
    }
    /// <summary>
    /// Each call moves alpha 0.1 and waits time*0.1 seconds before restarting itself. For example,
    /// time 0.5 gives about ten 0.05s steps.
    /// </summary>
    IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        if (fadeIn)
        {
            cg.alpha = Mathf.Min((cg.alpha += 0.1f), 1);
        }
        else
        {
            cg.alpha = Mathf.Max((cg.alpha -= 0.1f), 0);
        }
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if (cg.alpha != 1 && this.gameObject.activeSelf)
        {
            StartCoroutine(IFade(cg, time, fadeIn));
        }
        if(cg.alpha == 0 && !fadeIn)
        {
            Singleton<ZXUIManager>.Instance.ClosePanel<POPHint>(false);
        }
    }
    IEnumerator ITime()
    {
        yield return new WaitForSecondsRealtime(1f);
        if(this.gameObject.activeSelf)
        StartCoroutine(IFade(popG, 0.5f, false));
    }
}
