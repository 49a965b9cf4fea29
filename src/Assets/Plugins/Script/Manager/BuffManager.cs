/*
 * Runs timed buffs from the shared Data.buffCD array, which holds the seconds left for each buff
 * ID. Each ID gets one chain of coroutines that counts its time down and updates the icons and
 * timers on the home and combat UI. Start and OLBuff resume buffs whose time still exceeds
 * Variable.delta_t, and AddBuff extends a buff or begins one. StartBuff sets the Variable.buffAdd
 * multiplier, and IBuff sets it back to 1 when the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    public static BuffManager Ins;
    public bool IsBuff = false;

    // 攻击,暴击,经济
    private IEnumerator[] iBuff = new IEnumerator[4];

    private void Awake()
    {
        Ins = this;
    }

    private void Start()
    {
        IsBuff = false;
        if(Data.buffCD != null)
        {
            for (int i = 0; i < Data.buffCD.Length; i++)
            {
                if (Data.buffCD[i] - Variable.delta_t > 0)
                {
                    AddBuff(i, 0);
                }
            }
        }
    }

    public void OLBuff() {
        // Every countdown is stopped first so that each resumed buff runs a single chain; for
        // example, buffCD 100 with delta_t 40 resumes at 60.
        StopAllCoroutines();
        for (int i = 0; i < Data.buffCD.Length; i++) {
            if (Data.buffCD[i] - Variable.delta_t > 0) {
                Data.buffCD[i] -= Variable.delta_t;

                AddBuff(i, 0);
            }
        }
    }

    public void AddBuff(int ID, float times)
    {
        if (UICombat.Ins != null)
        {
            if(UICombat.Ins.Buff[ID].activeSelf == true)
            {
                if (Data.buffCD[ID] > 0)
                {
                    // When the icon is already shown and time is left, only the time is extended
                    // and the chain restarted; when no time is left, nothing happens.
                    StopCoroutine(iBuff[ID]);
                    Data.buffCD[ID] += times;
                    iBuff[ID] = IBuff(ID);
                    StartCoroutine(iBuff[ID]);
                }
            }
            else
            {
                StartBuff(ID, times);
            }
        }
        else
        {
            StartBuff(ID, times);
        }
    }
    private void StartBuff(int ID, float times)
    {
        // When time is left but no chain exists yet, as after loading, the stored time is kept, so
        // AddBuff(i, 0) resumes a saved buff.
        if (Data.buffCD[ID] <= 0)
        {
            Data.buffCD[ID] = times;
        }
        else if (iBuff[ID] != null)
        {
            // 已在计时：加上时间，只留一条计时
            StopCoroutine(iBuff[ID]);
            Data.buffCD[ID] += times;
        }
        if (UICombat.Ins)
            UICombat.Ins.Buff[ID].SetActive(true);
        UIHome.Ins.Buff[ID].SetActive(true);
        iBuff[ID] = IBuff(ID);
        StartCoroutine(iBuff[ID]);

        switch (ID){
            case (int)PUBuff.ATK:
                Variable.buffAdd[ID] = 2.0f;
                break;
            case (int)PUBuff.CRIT:
                Variable.buffAdd[ID] = 2.0f;
                HeroContrler.Ins.UpdateHero();
                break;
            case (int)PUBuff.ECO:
                break;
        }
    }

    private IEnumerator IBuff(int ID)
    {
        // t is read before the one-frame wait, and each frame starts a fresh IBuff that reads the
        // updated buffCD, so the chain counts down in unscaled time.
        float t = Data.buffCD[ID];

        yield return null;
        if (t <= 0)
        {
            switch (ID)
            {
                case (int)PUBuff.ATK:
                    Variable.buffAdd[ID] = 1f;
                    break;
                case (int)PUBuff.CRIT:
                    Variable.buffAdd[ID] = 1f;
                    HeroContrler.Ins.UpdateHero();
                    break;
                case (int)PUBuff.ECO:
                    break;
            }
            UIHome.Ins.Buff[ID].SetActive(false);
            if (UICombat.Ins != null)
            {
                UICombat.Ins.Buff[ID].SetActive(false);
                // IsBuff is cleared when any of the first three combat icons is hidden.
                if (!UICombat.Ins.Buff[0].activeSelf|| !UICombat.Ins.Buff[1].activeSelf|| !UICombat.Ins.Buff[2].activeSelf)
                {
                    IsBuff = false;
                }
                if(UICombat.Ins.Buff[ID].activeSelf || UIHome.Ins.Buff[ID].activeSelf)
                {
                    StartCoroutine(iBuff[ID]);
                    Log.E("Buff图片未消失");
                }
            }
        }
        else
        {
            t -= Time.unscaledDeltaTime;
            Data.buffCD[ID] = t;
            if (UICombat.Ins)
            {
                if (!UICombat.Ins.Buff[ID].activeSelf)
                {
                    UICombat.Ins.Buff[ID].SetActive(true);
                }
                UICombat.Ins.buffTime[ID].text = Tools.CDText(Data.buffCD[ID]);
            }
            UIHome.Ins.buffTime[ID].text = Tools.CDText(Data.buffCD[ID]);
            iBuff[ID] = IBuff(ID);
            StartCoroutine(iBuff[ID]);
        }
    }
}
