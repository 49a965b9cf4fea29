/*
 * Runs a timed healing circle. OnPlay records the caster, the heal fraction Num and the duration.
 * SetFZ then puts one looping circle under each occupied, non-wdIsOpen cell of the 2×3
 * Variable.rowHero grid. Update rebuilds the circles whenever Variable.heroCombatNamber changes,
 * and heals those heroes once per second while the caster is alive and active. The skill ends
 * through IClose, which hides the circles and, one real second later, the whole object.
 */
using System.Collections;
using UnityEngine;

public class Skill_4 : MonoBehaviour
{
    public static Skill_4 Ins;
    /// <summary>
    /// There are six animations, one per cell of the 2×3 grid, so SetFZ cannot run out of them.
    /// </summary>
    public Spine.Unity.SkeletonAnimation[] anim = new Spine.Unity.SkeletonAnimation[6];//动画
    private MeshRenderer[] animMR = new MeshRenderer[6];
    private string play = "Fazhen_Lv";
    private int index = 6;
    public float Num, time;
    private bool isOpen;
    private Hero hero;
    private int heroNumber;
    private float healCD;
    void Awake()
    {
        Ins = this;
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i] = transform.GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>();
            anim[i].name = i.ToString();
            animMR[i] = anim[i].GetComponent<MeshRenderer>();
            anim[i].AnimationName = play;
            anim[i].loop = true;
            anim[i].gameObject.SetActive(false);
        }
    }
    void Start()
    {
        gameObject.SetActive(false);
        isOpen = false;
    }
    public void OnPlay(Hero _hero, float num, float _time)
    {
        gameObject.SetActive(true);
        isOpen = true;
        hero = _hero;
        time = _time;
        Num = num;
        healCD = 0;
        // This is a snapshot of Variable.heroCombatNamber; Update reruns SetFZ whenever the live
        // value differs from it.
        heroNumber = Variable.heroCombatNamber;
        SetFZ();

        for (int i = 0; i < animMR.Length; i++)
        {
            animMR[i].enabled = true;
        }
    }
    void SetFZ()
    {
        // Stops the sorting followers of the previous lineup before new ones start.
        StopAllCoroutines();
        // Circles are handed out from index 5 downward, so afterwards index is the highest unused
        // one. With four eligible heroes, anims 5 to 2 are placed, and 0 and 1 are returned to
        // this object and hidden.
        index = 5;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    if (Variable.rowHero[i, j].wdIsOpen)
                    {
                        continue;
                    }
                    StartCoroutine(IUpdate(Variable.rowHero[i, j], index));
                    anim[index].transform.parent = Variable.rowHero[i, j].HeroPos.GetChild(0);
                    anim[index].transform.localPosition = Vector2.zero;
                    anim[index].gameObject.SetActive(true);
                    index--;
                }
            }
        }
        for (int i = 0; i <= index; i++)
        {
            anim[i].transform.parent = transform;
            anim[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each frame keeps circle i one sorting order below its hero, then starts a fresh copy of
    /// itself. It runs until StopAllCoroutines or deactivation.
    /// </summary>
    IEnumerator IUpdate(Hero h, int i)
    {
        yield return null;
        animMR[i].sortingOrder = h.animMR.sortingOrder - 1;
        StartCoroutine(IUpdate(h, i));
    }
    void Update()
    {
        if (isOpen)
        {
            if (heroNumber != Variable.heroCombatNamber)
            {
                heroNumber = Variable.heroCombatNamber;
                SetFZ();
            }
            if (!hero.isDie && hero.gameObject.activeSelf)
            {
                if (healCD <= 0)
                {
                    Log.W_Green("小乔：回复");
                    // Heals continue while time is at least zero, so time + 1 heals happen in all.
                    // With time 2, heals come at 2, 1 and 0, and the check at -1 closes the skill.
                    // healCD then spaces heals one second apart, counted down by frame time.
                    if (time >= 0)
                    {
                        healCD = 1;
                        time--;
                    }
                    else
                    {
                        isOpen = false;
                        Log.W_Green("小乔：技能结束");
                        StartCoroutine(IClose());
                        return;
                    }

                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            if (Variable.rowHero[i, j] != null)
                            {
                                if (Variable.rowHero[i, j].wdIsOpen)
                                {
                                    continue;
                                }
                                // The heal is Num times max HP: Num 0.1 with max 5000 gives 500.
                                // HP is then capped at max.
                                double _hp = Variable.rowHero[i, j].MBHP * Num;
                                UICombat.Ins.TextAnim(Variable.rowHero[i, j].Hp_slider_transfrom.position, Tools.DoubleToAa(_hp), true, EnumType.IColor.g);
                                // The hero's heroHurt entry drops by the same amount, passes
                                // through float, and is floored at zero.
                                Variable.heroHurt[Variable.rowHero[i, j].h.ID] = Mathf.Max(0, (float)(Variable.heroHurt[Variable.rowHero[i, j].h.ID] - _hp));
                                Variable.rowHero[i, j].HP += _hp;
                                if (Variable.rowHero[i, j].HP > Variable.rowHero[i, j].MBHP)
                                {
                                    Variable.rowHero[i, j].HP = Variable.rowHero[i, j].MBHP;
                                }
                                Variable.rowHero[i, j].UpdateHPSlider();
                            }
                        }
                    }
                }
                else
                {
                    healCD -= Time.deltaTime;
                }
            }
            else
            {
                // If the caster is dead or inactive, the skill ends at once with no further heals.
                isOpen = false;
                Log.W_Green("小乔：技能关闭");
                StartCoroutine(IClose());
            }
        }
    }
    IEnumerator IClose()
    {
        for (int i = 0; i < animMR.Length; i++)
        {
            // Circles are reattached to this object before hiding, so none stay under hero
            // transforms.
            animMR[i].transform.parent = transform;
            animMR[i].gameObject.SetActive(false);
            Log.W_Green("小乔：阵法隐藏");
        }
        yield return new WaitForSecondsRealtime(1.0f);
        Log.W_Green("小乔：技能隐藏");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// If the object is deactivated while still open, the circle renderers are switched off; OnPlay
    /// switches them back on.
    /// </summary>
    private void OnDisable()
    {
        if (isOpen)
        {
            for (int i = 0; i < animMR.Length; i++)
            {
                animMR[i].enabled = false;
            }
            isOpen = false;
        }
    }
}
