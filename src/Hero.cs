/*
 * Runs one hero on a two-row by three-column battle grid: its stats, its attack cycle, the damage
 * it takes, death and revival. Awake caches child objects. SetHero binds the hero data and spawns
 * its Spine skeleton, SetSkillAndEquip resets the skill state and applies unlocked skills through
 * Buff, and HeroUpData then turns all bonuses into MBATT, HP and the attack interval AS, so it
 * must run after SetSkillAndEquip for skill values to count. Each frame, Update counts toward AS
 * and then attacks the first entry of Variable.EnemyArr. HeroAtt books the damage on the enemy at
 * once, and the damage lands later in OnAtt, from an animation end, an animation event or a
 * projectile tween callback. OnHurt, Die and Resurgence handle incoming damage and share grid
 * state through Variable.rowHero, Variable.heroHurt and Variable.heroCombatNamber.
 */
using System;
using Spine;
using DG.Tweening;
using System.Linq;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Spine.Unity.Examples;

/// <summary>
/// Expects a fixed child layout: child 0 holds the info panel, the death animation and the
/// skill-name group; child 1 holds the skeleton slot and the BoxCollider2D; child 2 is where
/// enemies attach; an optional child 3 holds ZF_Lv.
/// </summary>
public class Hero : MonoBehaviour
{
    /// <summary>
    /// Found on the fourth child only when the object has more than three children; it loops the
    /// "Fazhen_Lv" animation and starts hidden until ZF_Show.
    /// </summary>
    private SkeletonAnimation ZF_Lv;
    /// <summary>
    /// Renderer of ZF_Lv; Update keeps its sorting order one below the hero skeleton while it is
    /// visible.
    /// </summary>
    private MeshRenderer ZF_MR;
    /// <summary>
    /// 血条战斗信息
    /// </summary>
    private Transform HeroMess;
    /// <summary>
    /// 法术	
    /// </summary>
    private Transform ZF;
    /// <summary>
    /// Shows MBATT formatted through Tools.DoubleToAa after each HeroUpData.
    /// </summary>
    private Text Att_Mess;
    /// <summary>
    /// Value is HP / MBHP; OnHurt sets it to 0 when HP runs out, and Resurgence sets it to 1.
    /// </summary>
    private Slider Hp_slider;
    /// <summary>
    /// 血条矫正
    /// </summary>
    public Transform Hp_slider_transfrom;
    /// <summary>
    /// 攻击效果
    /// </summary>
    public float skillAtt = 1;
    /// <summary>
    /// 动画
    /// </summary>
    public SkeletonAnimation anim;
    /// <summary>
    /// 武将位置
    /// </summary>
    public Transform HeroPos;
    /// <summary>
    /// 敌人位置
    /// </summary>
    public Transform EnemeyPos;
    /// <summary>
    /// 行
    /// </summary>
    public int Hang;
    /// <summary>
    /// 列
    /// </summary>
    public int Lie;
    /// <summary>
    /// 默认武将缩放
    /// </summary>
    private Vector3 size;
    /// <summary>
    /// 道具
    /// </summary>
    public MeshRenderer animMR;
    /// <summary>
    /// 血条
    /// </summary>
    private GameObject HPInfo;
    /// <summary>
    /// 子弹发射点
    /// </summary>
    private Transform ArrowPos;
    /// <summary>
    /// 动画状态
    /// </summary>
    private string state;
    /// <summary>
    /// 攻击范围
    /// </summary>
    private BoxCollider2D box;
    /// <summary>
    /// 武将数据
    /// </summary>
    public HeroClass h;
    /// <summary>
    /// Set by Die and cleared by SetHero and Resurgence; while true, Update no longer registers
    /// this hero in Variable.rowHero and the heal pass skips it as the healer.
    /// </summary>
    public bool isDie;
    /// <summary>
    /// True while EnemeyPos has children; Update uses it to switch the tag back to "Hero" once the
    /// children are gone.
    /// </summary>
    public bool isHurt;
    /// <summary>
    /// Set by Buff's default branch for any skill ID it does not recognise; OnSkill does nothing
    /// unless it is true.
    /// </summary>
    public bool isSkill;
    /// <summary>
    /// 敌人数据
    /// </summary>
    public Enemy E { get; private set; }
    /// <summary>
    /// 默认攻击
    /// </summary>
    public double MBATT;
    /// <summary>
    /// 血量
    /// </summary>
    public double HP;
    /// <summary>
    /// 默认血量
    /// </summary>
    public double MBHP;
    /// <summary>
    /// 攻击速度
    /// </summary>
    public float AS;
    /// <summary>
    /// 默认攻击速度
    /// </summary>
    public float MBAS;
    /// <summary>
    /// 计算后
    /// </summary>
    private double JSATT;
    /// <summary>
    /// 武将布阵硬度
    /// </summary>
    public float Hard;
    /// <summary>
    /// 爵位信息
    /// </summary>
    public PublicOffice po;
    /// <summary>
    /// Death animation object, shown by Die with a sorting order 20 below the hero's layer and
    /// hidden again by SetHero or Resurgence.
    /// </summary>
    private GameObject DieAnim;
    private MeshRenderer DieAnimMR;
    /// <summary>
    /// Plays the "Att" clip loaded in Start, on each hit when Data.Source_IsOn is set and the
    /// combat mask is hidden.
    /// </summary>
    private AudioSource source;
    /// <summary>
    /// 技能提示
    /// </summary>
    private CanvasGroup skillName;
    /// <summary>
    /// Its alpha is driven by IFade; Awake starts it at 0.
    /// </summary>
    private Text skillNameText;
    private double ATT_base;
    /// <summary>
    /// Equipment attack multiplier from a type '1' equip; it stays 1 without one and is raised to
    /// the slot's heroEquipAtt power.
    /// </summary>
    private float bonus_WA;
    /// <summary>
    /// Office attack multiplier; it stays 1 unless Data.PO assigns an office to this hero.
    /// </summary>
    private float bonus_GZA;
    private float bonus_FHA;
    /// <summary>
    /// Copy of h.gift, used as the final HP multiplier in HeroUpData and GetHPAttPro.
    /// </summary>
    private float bonus_ZZ;
    /// <summary>
    /// Extra HP from a type '2' equip, equal to HP_base times bonus_DHP.
    /// </summary>
    private float FJMB;
    private float HP_base;
    private float bonus_GZHP;
    private float bonus_FHHP;
    private float bonus_DHP;
    private float AS_base;
    private float bonus_AS;
    private float bonus_LSAS;
    private float ATT_baowu;
    /// <summary>
    /// Reset to 0 on each OnHurt, so it never reduces damage as the code stands.
    /// </summary>
    private float bonusdef;
    /// <summary>
    /// Damage taken from the latest OnHurt, after all reductions and rounding up.
    /// </summary>
    private double WJSS;
    /// <summary>
    /// Type-matchup modifier on incoming damage: +0.3, -0.3 or 0.
    /// </summary>
    private float bonushurt0;
    /// <summary>
    /// 技能增加的基础攻击比例
    /// </summary>
    public double AttAllBuff;
    /// <summary>
    /// 技能增加的基础生命比例
    /// </summary>
    public double HPAllBuff;
    /// <summary>
    /// 装备（攻击）
    /// </summary>
    private float equip_301;
    /// <summary>
    /// 装备（攻速）
    /// </summary>
    private float equip_401;
    /// <summary>
    /// 技能CD时间
    /// </summary>
    public float SkillCDTime;
    /// <summary>
    /// 是否已经攻击
    /// </summary>
    public bool isAtt;
    /// <summary>
    /// Keeps the hero from joining Variable.orderHero more than once while it waits for enemies.
    /// </summary>
    private bool isAddOrder;
    /// <summary>
    /// Seconds since the last attack finished; compared with AS in Update and reset to 0 when an
    /// attack cycle ends.
    /// </summary>
    private float time;
    /// <summary>
    /// Records whether OnAttack tweened toward the enemy, so GoHome knows to flip the skeleton for
    /// the walk back.
    /// </summary>
    private bool isMovePos;
    /// <summary>
    /// Type-matchup modifier on outgoing damage from the last HeroAtt; GetHurt reuses it.
    /// </summary>
    private float bonushurt;
    /// <summary>
    /// 防止动死亡动画时重复减武将数量
    /// </summary>
    private bool isOne;
    /// <summary>
    /// 月天发动是否有眩晕
    /// </summary>
    public bool isSkill11;
    /// <summary>
    /// 月天sing
    /// </summary>
    public double skillHurt;
    /// <summary>
    /// 技能影响攻速
    /// </summary>
    public float skillAS;
    /// <summary>
    /// 主动技能是否增加基础攻击
    /// </summary>
    public bool isSkillAtt;
    /// <summary>
    /// Skill-added fractions from Buff; HeroUpData adds hpBuff to HP_base and attBuff to the attack
    /// sum.
    /// </summary>
    private float hpBuff;
    private float attBuff;
    /// <summary>
    /// Final damage bonus; skill "110" adds to it, and IHPATT adds or removes the low-HP bonus at
    /// run time.
    /// </summary>
    private float JSATT_buff;
    private float MBHP_buff;
    /// <summary>
    /// Bonus fraction applied only when the target's enemyType is boss.
    /// </summary>
    private float addBossHurt;
    private float IgnoreAtt;
    /// <summary>
    /// Percent cut on incoming damage, active only with isCounteract; 20 removes 20%.
    /// </summary>
    private float counteractHurt;
    private bool isCounteract;
    private bool isIgnore;
    /// <summary>
    /// Set by skill "117": at zero HP, OnHurt runs the IWD countdown instead of dying at once.
    /// </summary>
    private bool isWD;
    /// <summary>
    /// 目标状态：晕眩
    /// </summary>
    public bool isMB;
    /// <summary>
    /// 眩晕概率
    /// </summary>
    public float MBPro;
    /// <summary>
    /// 目标状态：击退
    /// </summary>
    public bool isJT;
    /// <summary>
    /// 击退概率
    /// </summary>
    public float JTPro;
    /// <summary>
    /// 目标状态：虚弱
    /// </summary>
    public bool isXR;
    /// <summary>
    /// 虚弱概率
    /// </summary>
    public float XRPro;
    /// <summary>
    /// 眩晕时间
    /// </summary>
    public float MBTime;
    /// <summary>
    /// 击退距离
    /// </summary>
    public float JTM;
    /// <summary>
    /// 虚弱值
    /// </summary>
    public float XRV;
    /// <summary>
    /// Set by skills "120", "121" and "122": the attack ends by enabling the box collider instead
    /// of calling OnAtt.
    /// </summary>
    private bool isScope;
    /// <summary>
    /// Whole-screen attack from skill "122"; HeroUpData adds two moveTime to AS for it.
    /// </summary>
    private bool isAll;
    /// <summary>
    /// 攻击距离修复
    /// </summary>
    public float ScopeM;
    /// <summary>
    /// Fixed 0.5 from skill "128" and fixed 0.5 from skill "135", added to the attack sum and to
    /// HP_base.
    /// </summary>
    private float attBuff_128;
    private float hpBuff_135;
    /// <summary>
    /// Bonus from skill "116" now being checked by IHPATT; 0 means no check has been started since
    /// SetHero or Resurgence.
    /// </summary>
    private float hpAtt;
    /// <summary>
    /// True while the low-HP bonus is added to JSATT_buff, so it is added or removed once per
    /// threshold crossing.
    /// </summary>
    private bool isOneAdd;
    /// <summary>
    /// 无敌
    /// </summary>
    public bool wdIsOpen;
    /// <summary>
    /// Seconds the hero stays up at zero HP, set by skill "117".
    /// </summary>
    private float WDtime;
    /// <summary>
    /// Heal fraction of MBHP, e.g. 0.05 from a parameter of 5.
    /// </summary>
    private float hpPrecent;
    private bool isIHPReply;
    /// <summary>
    /// Countdown to the next heal pass; HPReply sets it to 10.
    /// </summary>
    private float IHPReplyTime;
    /// <summary>
    /// Set by ZF_Show; while IZFTime is above 0, ZF_Lv follows the skeleton, then it is hidden and
    /// the timer goes back to 1.
    /// </summary>
    private bool IZF;
    private float IZFTime;
    void Awake()
    {
        source = GetComponent<AudioSource>();
        // Child 0 / child 0 is the info panel; its children 1, 2 and 3 are the attack text, the HP
        // slider and the projectile start point.
        HeroMess = transform.GetChild(0).GetChild(0);
        HPInfo = HeroMess.gameObject;
        Att_Mess = HeroMess.GetChild(1).GetComponent<Text>();
        Hp_slider = HeroMess.GetChild(2).GetComponent<Slider>();
        Hp_slider_transfrom = Hp_slider.transform;
        HeroPos = transform.GetChild(1);
        box = transform.GetChild(1).GetComponent<BoxCollider2D>();
        // Starts disabled; only the scope branch of OnEndAnim turns it on, for one real-time
        // second.
        box.enabled = false;
        EnemeyPos = transform.GetChild(2);

        // ZF_Lv, ZF_MR and ZF are set only here, so they stay null on objects with three or fewer
        // children.
        if (transform.childCount > 3)
        {
            ZF_Lv = transform.GetChild(3).GetComponent<SkeletonAnimation>();
            ZF_Lv.AnimationName = "Fazhen_Lv";
            ZF_Lv.loop = true;
            ZF_Lv.gameObject.SetActive(false);
            ZF_MR = ZF_Lv.GetComponent<MeshRenderer>();

            ZF = ZF_Lv.transform;
        }
        ArrowPos = HeroMess.GetChild(3);

        DieAnim = transform.GetChild(0).GetChild(1).gameObject;
        DieAnimMR = DieAnim.GetComponent<MeshRenderer>();

        skillName = transform.GetChild(0).GetChild(2).GetComponent<CanvasGroup>();
        skillNameText = skillName.transform.GetChild(0).GetComponent<Text>();
        // Hidden until SkiilNameAnim fades the group in.
        skillName.alpha = 0;
    }
    private void OnEnable()
    {
        // Restarts the attack timer. Resurgence re-enables the component after Die disabled it, so
        // this also runs on revival.
        time = 0;
        HPInfo.SetActive(true);
        source.Stop();
    }
    void Start()
    {
        // Start runs after Awake, so source is already cached; the clip is loaded once and never
        // loops.
        source.clip = ZXResourceManager.Instance.LoadAsset<AudioClip>("assetbundles/Music", "Att");
        source.loop = false;
        source.Stop();
    }
    /// <summary>
    /// Also runs when Die sets enabled = false, which removes the Spine handlers and hides the info
    /// panel; Resurgence adds the handlers again.
    /// </summary>
    private void OnDisable()
    {
        if (anim != null)
        {
            try
            {
                // Unsubscribing handlers that were never added does nothing, so this works even if
                // SetHeroAnimation added them once.
                anim.state.End -= OnEndAnim;
                anim.state.Event -= State_Event;
            }
            catch (Exception e)
            {
                Log.E("清除事件异常：" + e);
                // Logs the failure and then rethrows it.
                throw;
            }
        }
        if (HeroMess.gameObject.activeSelf)
        {
            HeroMess.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Binds hero data and grid slot and resets the per-battle flags; SetSkillAndEquip and
    /// HeroUpData are still needed to compute stats.
    /// </summary>
    public void SetHero(HeroClass _h, int hang, int lie)
    {
        h = _h;
        Hang = hang;
        Lie = lie;
        isDie = false;
        isAtt = false;
        // Lets the next Die lower Variable.heroCombatNamber once.
        isOne = true;
        isHurt = false;
        //低血量检查随对象停了，116重新开始
        hpAtt = 0;

        // Must come before the anim calls below, because this replaces anim with a freshly spawned
        // skeleton.
        SetHeroAnimation();
        DieAnim.SetActive(false);
        anim.gameObject.SetActive(true);
        tag = "Hero";
        SetAnim("yidong");
        // Creates the per-hero damage and flag entries once; existing entries keep their values,
        // so damage from earlier in the battle carries over.
        if (!Variable.heroHurt.ContainsKey(h.ID))
        {
            Variable.heroHurt.Add(h.ID, 0);
        }
        if (!Variable.heroAnew.ContainsKey(h.ID))
        {
            Variable.heroAnew.Add(h.ID, false);
        }

        state = "yidong";
    }
    /// <summary>
    /// 动画结束触发
    /// </summary>
    void OnEndAnim(TrackEntry t)
    {
        // Spine End callback: "gongji" ends an attack, and "shouji" returns to the looping
        // "yidong" animation.
        switch (t.animation.name)
        {
            case "gongji":
                // A normal attack delivers the booked damage now; archers fire a projectile whose
                // tween later calls OnAtt.
                if (!isScope)
                {
                    if (h.prof != EnumType.ProfType.Archer)
                    {
                        OnAtt();
                    }
                    else
                    {
                        // For the hero named "太史慈", nothing happens here; that hero fires only
                        // through the "11" animation event in State_Event.
                        if (h.Name != "太史慈")
                        {
                            ShootArrow();
                        }
                    }
                }
                else
                {
                    // The scope attack does not call OnAtt; it enables the box collider for one
                    // second and then ends the cycle right away.
                    box.enabled = true;
                    StartCoroutine(IAttBox());
                    if (h.prof != EnumType.ProfType.Archer)
                    {
                        GoHome();
                    }
                    else
                    {
                        // Archers stay in place, so the timer and HP panel are reset here; melee
                        // heroes reset them in GoHome's callback.
                        time = 0;
                        isAtt = false;
                        HPInfo.SetActive(true);
                        SetAnim("yidong");
                    }
                }
                break;
            case "shouji":
                SetAnim("yidong");
                break;
        }
    }
    IEnumerator IAttBox()
    {
        // Real-time wait, so the one second does not depend on Time.timeScale.
        yield return new WaitForSecondsRealtime(1);
        box.enabled = false;
    }
    /// <summary>
    /// 动画事件
    /// </summary>
    private void State_Event(TrackEntry t, Spine.Event e)
    {
        // Event "11" fires the projectile for any hero whose animation has it; "g_1" plays the
        // enemy's hit animation and the attack sound.
        if (e.Data.name == "11" && gameObject.activeSelf)
        {
            ShootArrow();
        }
        else if (e.Data.name == "g_1" && gameObject.activeSelf && gameObject.name == h.ID)
        {
            if (E!=null && E.anim.gameObject.activeSelf)
            {
                E.SetAnimSJ("_07");
            }
            if (!UICombat.Ins.mask.activeSelf)
            {
                //播放音效
                if (Data.Source_IsOn) source.Play();
                else source.Stop();
            }
        }
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    void SetAnim(string animName)
    {
        // Clearing the name first means the assignment below always sets a new value, even when
        // animName equals the current animation.
        anim.AnimationName = null;
        if (animName == "yidong")
        {
            // Only the move/idle animation "yidong" loops, so the attack and hit animations end
            // and fire OnEndAnim.
            anim.loop = true;
        }
        else
        {
            anim.loop = false;

        }
        state = animName;
        anim.AnimationName = state;
    }
    /// <summary>
    /// 设置动画
    /// </summary>
    public void SetHeroAnimation()
    {
        // anim stays null if h is null, so SetHero must be called with hero data before any
        // SetAnim call.
        anim = null;
        if (HeroPos.childCount > 0)
        {
            // Returns the previous skeleton to the pool before spawning the one for h.ID.
            ZXResourceManager.Instance.DespawnObj(HeroPos.GetChild(0).gameObject);
        }
        if (h != null)
        {
            var newHero = ZXResourceManager.Instance.SpawnObj(h.ID);
            newHero.transform.parent = HeroPos;
            newHero.transform.localPosition = Vector2.zero;
            anim = HeroPos.GetChild(0).GetComponent<SkeletonAnimation>();
            anim.transform.localScale = Vector3.one;
            animMR = anim.GetComponent<MeshRenderer>();
            // Removing each handler before adding it keeps a repeated call from subscribing twice.
            anim.state.End -= OnEndAnim;
            anim.state.End += OnEndAnim;
            anim.state.Event -= State_Event;
            anim.state.Event += State_Event;
        }
    }
    /// <summary>
    /// 设置相关信息(技能解锁转这里，新增设置技能)
    /// </summary> 
    public void SetSkillAndEquip()
    {
        if (h != null)
        {
            // Level comes from Data.HeroLv, and it decides which skills are unlocked below.
            h.lv = Data.HeroLv[h.ID];
            // Clears all skill effects first so repeated calls do not stack; isSkillAtt, isXR,
            // isSkill11, hpAtt and hpPrecent are not reset here.
            attBuff = 0f;
            hpBuff = 0f;
            counteractHurt = 0f;
            attBuff_128 = 0f;
            hpBuff_135 = 0f;
            JSATT_buff = 0f;
            MBHP_buff = 0f;
            addBossHurt = 0f;
            IgnoreAtt = 0f;
            MBPro = 0;
            JTPro = 0;
            ScopeM = 0;
            MBTime = 0;
            JTM = 0;
            XRV = 0;
            isOneAdd = false;
            isIgnore = false;
            isMB = false;
            wdIsOpen = false;
            isSkill = false;
            isJT = false;
            isCounteract = false;
            isIHPReply = false;
            isScope = false;
            isAll = false;
            // Applies skills in enumeration order and stops at the first one above the level, e.g.
            // keys 1, 5 and 10 at level 6 apply 1 and 5 only.
            foreach (var item in h.skill)
            {
                if (item.Key <= h.lv)
                {
                    Buff(item.Value[0], item.Value[1]);
                }
                else
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 状态更新
    /// </summary>
    public void HeroUpData()
    {
        // Rebuilds MBATT, HP, MBHP, AS, MBAS and SkillCDTime from level tables, office, equipment,
        // slot bonuses and the skill fields set by Buff.
        if (h != null)
        {
            //自检（名字、技能解锁之后的额外加成、最终伤害提升、最终生命提升、对Boss的伤害提升、忽视兵种克制、抵消伤害、抵消伤害技能状态、忽视兵种技能状态、无敌状态）
            Log.L(string.Format(h.Name + "状态加成：技能解锁基础属性加成:{0}|{1}，最终伤害提升:{2}，最终生命提升:{3}，对Boss的伤害提升：{4}，" +
                "忽视兵种克制：{5}，抵消伤害：{6}是否有抵消伤害技能：{7}，是否有忽视兵种技能：{8}是否有无敌技能：{9}", hpBuff, attBuff,
                JSATT_buff, MBHP_buff, addBossHurt, IgnoreAtt, counteractHurt, isCounteract, isIgnore, isWD));
            //更新状态=> 武将硬度(测试用状态)
            Hard = h.hard;
            //更新状态=> 官位加成
            bonus_GZA = 1;
            bonus_GZHP = 0;
            // Takes the first Data.PO entry whose value is this hero's ID; its key selects the
            // office record.
            foreach (var item in Data.PO)
            {
                if (item.Value == h.ID)
                {
                    po = DataList.POData[item.Key];
                    Log.L(h.Name + "就任" + po.Name);
                    // The first addPro value is a percent, e.g. "20" gives 1.2; raised to
                    // heroPOPro 2 it gives 1.44.
                    bonus_GZA = 1 + float.Parse(DataList.POData[item.Key].addPro[0][1]) * 0.01f;
                    bonus_GZA = Mathf.Pow(bonus_GZA, CombatManager.Ins.row_place[Hang, Lie].heroPOPro);
                    // The second addPro value is a percent scaled linearly by heroPOPro, e.g. "10"
                    // with heroPOPro 2 gives 0.2.
                    bonus_GZHP = float.Parse(DataList.POData[item.Key].addPro[1][1]) * 0.01f * CombatManager.Ins.row_place[Hang, Lie].heroPOPro;
                    break;
                }
            }
            //更新状态=> 装备加成
            bonus_WA = 1;
            bonus_DHP = 0;
            equip_301 = 0;
            equip_401 = 0;
            for (int i = 0; i < h.equipID.Length; i++)
            {
                // The first character of the equip ID picks the stat: '1' attack, '2' HP, '3'
                // skill cooldown, '4' attack interval.
                var type = h.equipID[i][0];
                // Only equipment present in Data.dicEquip counts; its SXLv and QHLv index the two
                // value tables.
                if (Data.dicEquip.ContainsKey(h.equipID[i]))
                {
                    switch (type)
                    {
                        case '1':
                            // A later type '1' item in equipID overwrites an earlier one instead
                            // of stacking with it.
                            bonus_WA = DataList.EquipData[h.equipID[i]].Pro[Data.dicEquip[h.equipID[i]].SXLv]
                                + DataList.EquipData[h.equipID[i]].QHPro[Data.dicEquip[h.equipID[i]].QHLv];
                            bonus_WA = Mathf.Pow(bonus_WA, CombatManager.Ins.row_place[Hang, Lie].heroEquipAtt);
                            break;
                        case '2':
                            bonus_DHP = (DataList.EquipData[h.equipID[i]].Pro[Data.dicEquip[h.equipID[i]].SXLv]
                               + DataList.EquipData[h.equipID[i]].QHPro[Data.dicEquip[h.equipID[i]].QHLv])
                                * CombatManager.Ins.row_place[Hang, Lie].heroEquipHP;
                            break;
                        case '3':
                            // Percent to fraction, e.g. 10 gives 0.1, which cuts SkillCDTime by
                            // 10%.
                            equip_301 = (DataList.EquipData[h.equipID[i]].Pro[Data.dicEquip[h.equipID[i]].SXLv]
                               + DataList.EquipData[h.equipID[i]].QHPro[Data.dicEquip[h.equipID[i]].QHLv]) * 0.01f;
                            break;
                        case '4':
                            // Percent to fraction, which shortens the attack interval AS by that
                            // share.
                            equip_401 = (DataList.EquipData[h.equipID[i]].Pro[Data.dicEquip[h.equipID[i]].SXLv]
                              + DataList.EquipData[h.equipID[i]].QHPro[Data.dicEquip[h.equipID[i]].QHLv]) * 0.01f;
                            break;
                        default:
                            break;
                    }
                }
            }
            #region 数据校准（原武侠计算）
            //数据校准 基础攻击
            float HeroAtt = (float)h.att * h.gift;
            ATT_base = DataList.LvData[h.lv - 1][0];
            //军团各属性加成
            float fsAttPercent = 0f;
            float fsSQAttPercent = 0f;
            // fsSQAttPercent is a multiplier in AttAllBuff, so it stays 0 when FS matches no case.
            switch (h.FS)
            {
                case "蜀":
                    fsAttPercent = CombatManager.Ins.row_place[Hang, Lie].AttPercent_Shu;
                    fsSQAttPercent = CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent_Shu;
                    break;
                case "吴":
                    fsAttPercent = CombatManager.Ins.row_place[Hang, Lie].AttPercent_Wu;
                    fsSQAttPercent = CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent_Wu;
                    break;
                case "魏":
                    fsAttPercent = CombatManager.Ins.row_place[Hang, Lie].AttPercent_Wei;
                    fsSQAttPercent = CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent_Wei;
                    break;
                case "群":
                    fsSQAttPercent = CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent_Qun;
                    break;
                default: break;
            }
            //兵种加成
            var heroProfAtt = 1f;
            switch (h.prof)
            {
                case EnumType.ProfType.Infantry:
                    heroProfAtt = CombatManager.Ins.row_place[Hang, Lie].heroProfAtt_B;
                    break;
                case EnumType.ProfType.Cavalryman:
                    heroProfAtt = CombatManager.Ins.row_place[Hang, Lie].heroProfAtt_Q;
                    break;
                case EnumType.ProfType.Archer:
                    heroProfAtt = CombatManager.Ins.row_place[Hang, Lie].heroProfAtt_G;
                    break;
                default: break;
            }
            //军团技能
            AttAllBuff = HeroAtt *
                bonus_WA * bonus_GZA *
                (1 + CombatManager.Ins.row_place[Hang, Lie].heroAttPercent + attBuff_128 + attBuff + CombatManager.Ins.row_place[Hang, Lie].heroAttPercent_132 + fsAttPercent) *
                Variable.buffAdd[1] * fsSQAttPercent *
                //增加基础攻击队伍
                CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent1 *
                CombatManager.Ins.row_place[Hang, Lie].SQ_AttPercent2 *
                CombatManager.Ins.row_place[Hang, Lie].SQ_heroAttAll * heroProfAtt;
            //计算
            MBATT = Math.Ceiling(DataList.LvData[h.lv - 1][0] * AttAllBuff);
            //增加主动技能攻击
            if (isSkillAtt)
            {
                // isSkillAtt is set from outside this class; when true, skillAtt multiplies the
                // rounded attack, and the result is rounded up again.
                MBATT = Math.Ceiling(MBATT * skillAtt);
            }
            // Base HP: level table HP times h.hp, raised by the skill fractions, e.g. 500 × 2 ×
            // 1.5 = 1500.
            HP_base = (float)DataList.LvData[h.lv - 1][1] * h.hp * (1 + hpBuff + hpBuff_135);
            bonus_ZZ = h.gift;
            FJMB = HP_base * bonus_DHP;
            // Equipment, office and bonus_FHHP each add a fraction of HP_base before the gift,
            // MBHP_buff and slot percent multiply the total; the result is rounded up.
            HP = MBHP = Math.Ceiling((HP_base + FJMB
                + HP_base * bonus_GZHP + HP_base * bonus_FHHP) * bonus_ZZ * (1 + MBHP_buff)
                //伏寿军团加成
                * (1 + CombatManager.Ins.row_place[Hang, Lie].heroHPPercent));
            //增加生命倍数
            HP *= CombatManager.Ins.row_place[Hang, Lie].heroHPMul;
            // e.g. attack_delay 2.0 with equip_401 0.1 gives 1.8 before the additions below.
            AS = h.attack_delay * (1 - equip_401);
            //特殊武将（降低CD时间）
            SkillCDTime = DataList.SkillData[h.ID].CD * (1 - equip_301);
            if (isAll)
            {
                // Whole-screen and archer attacks add travel time to the wait, then skillAS
                // shrinks the total by its fraction.
                AS += h.moveTime * 2;
            }
            if (h.prof == EnumType.ProfType.Archer) AS += h.moveTime;
            AS *= (1 - skillAS);
            //0.0上
            AS = (int)(AS * 10) * 0.1f;
            //计算攻击力信息
            Att_Mess.text = Tools.DoubleToAa(MBATT);
            //总攻击=武将被动+技能
            //总	生命=武将被动+技能+装备
            if (Variable.heroAnew.ContainsKey(h.ID) && Variable.heroAnew[h.ID])
            {
                Log.L(h.Name + ":当前血量" + HP + " 本场受到的伤害：" + Variable.heroHurt[h.ID]);
                HP = Mathf.Max(1, (float)(HP - Variable.heroHurt[h.ID]));
            }
            //生命滑动条数值
            UpdateHPSlider();
            //计算CD时间
            if (h.prof == EnumType.ProfType.Archer) MBAS = AS + h.moveTime * 2;
            else MBAS = AS + h.moveTime;
            MBAS = (int)(MBAS * 10) * 0.1f;
            #endregion
        }
    }
    /// <summary>
    /// 用等级获取生命比攻击
    /// </summary>
    public double GetHPAttPro(int lv)
    {
        // Mirrors the MBHP formula for a given level without heroHPPercent; lv here indexes LvData
        // directly, with no - 1, and the bonus fields come from the last HeroUpData.
        double hp_base = (float)DataList.LvData[lv][1] * h.hp * (1 + hpBuff + hpBuff_135);
        //总=官职（×上一步计算的%之和）+战友情谊（×上一步计算）
        return Math.Ceiling((hp_base + hp_base * bonus_DHP
                + hp_base * bonus_GZHP + hp_base * bonus_FHHP) * bonus_ZZ * (1 + MBHP_buff));
    }
    public void UpdateHPSlider()
    {
        // MBHP must be nonzero; HeroUpData sets it before this is called.
        Hp_slider.value = (float)(HP / MBHP);
    }
    /// <summary>
    /// Drives the attack timer, hurt tagging, sorting and scale, grid registration, periodic
    /// healing, ZF_Lv display and hiding the panel after death.
    /// </summary>
    void Update()
    {
        #region 攻击CD
        //遍历攻击
        if (!isAtt)//攻击CD是否冷却
        {
            // Once time reaches AS it stops counting and waits here until an attack can start.
            if (time >= AS)//到了攻速
            {
                if (Variable.EnemyArr != null)
                {
                    // A queue forms while no enemies exist; afterwards only the queue head may
                    // attack, so waiting heroes attack in the order they joined.
                    if (Variable.orderHero.Count != 0)
                    {
                        if (Variable.orderHero[0] == h.ID)
                        {
                            isAtt = true;
                            // Always targets the first enemy in Variable.EnemyArr.
                            E = Variable.EnemyArr[0].GetComponent<Enemy>();
                            HeroAtt();
                            Variable.orderHero.Remove(h.ID);
                            isAddOrder = false;
                        }
                    }
                    else
                    {
                        isAtt = true;
                        E = Variable.EnemyArr[0].GetComponent<Enemy>();
                        HeroAtt();
                    }
                }
                else
                {
                    // With no enemies, the hero joins the queue once; isAddOrder is cleared when
                    // its queued attack starts.
                    if (!isAddOrder)
                    {
                        Variable.orderHero.Add(h.ID);
                        isAddOrder = true;
                    }
                }
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        #endregion

        if (EnemeyPos.childCount > 0)
        {
            // Enemies attached under EnemeyPos mark the hero as being hit, switching its tag to
            // "HeroHurt" once.
            if (gameObject.CompareTag("Hero"))
            {
                tag = "HeroHurt";
                isHurt = true;
                SetAnim("yidong");
            }
        }
        else if (isHurt)
        {
            tag = "Hero";
            isHurt = false;
            SetAnim("yidong");
        }

        if (animMR != null)
        {
            // Sorting order rises with the layer from the y position plus the grid indices, so
            // heroes in different slots at the same height still get distinct orders.
            var layer = Tools.LayerNum(anim.transform.position.y);
            animMR.sortingOrder = layer + Hang + Lie;
            size = Tools.SetScale(anim.transform.position.y);
            HeroPos.transform.localScale = size;
            ZF.localScale = size;
            // The ZF_Lv scale grows slightly with the layer, e.g. a layer of 100 gives 0.6 + 150 ×
            // 0.000002 = 0.6003.
            ZF_Lv.transform.localScale = Vector3.one * (0.6f + (layer + 50) * 0.000002f);
            HeroMess.localScale = Vector3.one * (0.01f + (Tools.LayerNum(transform.position.y) + 50) * 0.000002f);

            if (ZF_MR.gameObject.activeSelf)
            {
                ZF_MR.sortingOrder = animMR.sortingOrder - 1;
            }

        }




        //设置打击武将
        if (Variable.rowHero[Hang, Lie] != this && !isDie) Variable.rowHero[Hang, Lie] = this;

        //小乔：每隔十秒恢复武将兵力
        if (isIHPReply && !isDie)
        {
            if (IHPReplyTime <= 0)
            {
                Log.W_Green("小乔：被动回复");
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
                            // e.g. MBHP 1000 with hpPrecent 0.05 heals 50.
                            var allHp = Variable.rowHero[i, j].MBHP * hpPrecent;
                            Log.W_Green(Variable.rowHero[i, j].h.Name + "恢复" + allHp);
                            UICombat.Ins.TextAnim(Variable.rowHero[i, j].Hp_slider_transfrom.position, Tools.DoubleToAa(allHp), true, EnumType.IColor.g);

                            // Capped at MBHP, and the battle damage record drops by the same
                            // amount but not below 0, so a later heroAnew recompute does not
                            // subtract healed damage.
                            var hp = Mathf.Min((float)Variable.rowHero[i, j].HP + (float)allHp, (float)Variable.rowHero[i, j].MBHP);
                            Variable.heroHurt[Variable.rowHero[i, j].h.ID] = Mathf.Max(0, (float)(Variable.heroHurt[Variable.rowHero[i, j].h.ID] - allHp));
                            Variable.rowHero[i, j].HP = hp;

                            Variable.rowHero[i, j].ZF_Show();
                            Variable.rowHero[i, j].UpdateHPSlider();
                        }

                    }
                }
                // The first pass comes 10 seconds after HPReply, because HPReply also starts the
                // timer at 10.
                IHPReplyTime = 10;
            }
            else
            {
                IHPReplyTime -= Time.deltaTime;
            }
        }

        if (IZF)
        {
            // IZF stays true after hiding; the timer just resets to 1 and counts down again.
            if (IZFTime > 0)
            {
                IZFTime -= Time.deltaTime;
                ZF_Lv.transform.position = anim.transform.position;
            }
            else
            {
                ZF_Lv.gameObject.SetActive(false);
                IZFTime = 1;
            }
        }

        if (isDie)
        {
            // Hides the panel again if it was reactivated after death while the death animation is
            // showing.
            if (DieAnim.activeSelf == true && HeroMess.gameObject.activeSelf == true)
            {
                HeroMess.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 攻击
    /// </summary>
    private void HeroAtt()
    {
        // Computes and books the hit before any animation, so other attackers see the enemy's
        // total pending damage immediately.
        if (E != null)
        {

            // Profession ordinals form a three-way cycle: a difference of 1 or -2 adds 30%, -1 or
            // 2 removes 30%; e.g. hero 1 and enemy 0 gives +0.3.
            var bias = (int)h.prof - (int)E.ec.prof;
            if (bias == 1 || bias == -2)
            {
                bonushurt = 0.3f;
            }
            else if (bias == -1 || bias == 2)
            {
                bonushurt = -0.3f;
            }
            else
            {
                bonushurt = 0;
            }

            //忽视兵种
            if (isIgnore)
            {
                Log.E(h.Name + " 克制所有兵种");
                // With isIgnore, the matchup is always treated as advantageous.
                bonushurt = 0.3f;
            }
            //白字的伤害
            double heroAtt = (MBATT * (1 + bonushurt) + ATT_baowu) * (1 + IgnoreAtt);
            //对BOSS是否增加伤害
            JSATT = heroAtt * (1 + JSATT_buff);

            // e.g. 338 with JSATT_buff 0.2 gives 405.6; a boss with addBossHurt 0.5 makes it
            // 608.4, rounded up to 609.
            if (E.ec.enemyType == EnumType.EnemyType.boss)
            {
                JSATT *= (1 + addBossHurt);
            }
            JSATT = Math.Ceiling(JSATT);
            // Adds to the enemy's pending damage; once it reaches HPMax, the enemy is retagged
            // "NotEnemy" so it is no longer treated as an enemy before the hit lands.
            E.AllHurt += JSATT;
            if (E.HPMax <= E.AllHurt)
            {
                E.isDie = true;
                E.tag = "NotEnemy";
            }


            // Archers play the attack animation in place; other heroes first tween to the target.
            switch (h.prof)
            {
                case EnumType.ProfType.Archer:
                    OnShoot();
                    break;
                default:
                    OnAttack();
                    break;
            }
        }
        else
        {
            // With no target, the cycle is abandoned; time is still at or above AS, so another
            // attempt follows next frame.
            isAtt = false;
        }
    }
    /// <summary>
    /// 放箭
    /// </summary>
    private void OnShoot()
    {
        // The projectile is fired later, from the animation end or the "11" event.
        SetAnim("gongji");
        anim.loop = false;
        anim.AnimationName = state;
    }
    /// <summary>
    /// 放箭（动画事件下调）
    /// </summary>
    void ShootArrow()
    {
        // Spawns a projectile at ArrowPos and tweens it to the enemy's position for h.moveTime;
        // the hit lands in the tween callback.
        SetAnim("yidong");
        GameObject arrow;
        if (h.Name == "太史慈")
            arrow = ZXResourceManager.Instance.SpawnObj("Arrow_Prefab");
        else
            arrow = ZXResourceManager.Instance.SpawnObj("dao_Prefab");
        arrow.transform.SetParent(transform);
        arrow.transform.position = ArrowPos.position;
        //计算方向
        var _pos = E.MovePos(h.moveTime, false, true);
        var _dir = _pos - ArrowPos.position;
        int minus = 0;
        // The sign is positive, negative or zero depending on whether the target is more than one
        // unit above or below the start point.
        if (ArrowPos.position.y - _pos.y > 1) //发射点在上边
            minus = -1;
        else if (ArrowPos.position.y - _pos.y < -1) //发射点在下面
            minus = +1;
        else //不用转
            minus = 0; arrow.transform.rotation = Quaternion.Euler(Vector3.forward * Vector3.Angle(arrow.transform.forward, _dir) * minus);

        //矢量移动方向
        arrow.transform.DOMove(_pos, h.moveTime).onComplete = new TweenCallback(() =>
          {
              ZXResourceManager.Instance.DespawnObj(arrow);
              // If the hero was deactivated during flight, the projectile is still despawned but
              // no damage is dealt and the timer is not reset.
              if (gameObject.activeSelf == true)
              {
                  if (E != null && E.anim.gameObject.activeSelf)
                  {
                      E.SetAnimSJ("_07");
                  }
                  time = 0;
                  isAtt = false;
                  OnAtt();
                  if (!UICombat.Ins.mask.activeSelf)
                  {
                      //播放音效
                      if (Data.Source_IsOn) source.Play();
                      else source.Stop();
                  }
              }
          });
    }
    /// <summary>
    /// 攻击
    /// </summary>
    private void OnAttack()
    {
        // Melee approach: hides the HP panel, walks with the looping animation, then switches to a
        // one-shot "gongji" on arrival, whose end calls OnAtt.
        if (gameObject.name == h.ID)
        {
            HPInfo.SetActive(false);
            SetAnim("yidong");
            anim.loop = true;
            anim.AnimationName = state;
            //计算方向
            var _pos = E.MovePos(h.moveTime, true, false);
            //攻击
            if ((_pos - HeroPos.position).magnitude > 0.5)
            {
                isMovePos = true;
                anim.transform.DOMove(_pos, h.moveTime).onComplete = new TweenCallback(() =>
                  {
                      // Resetting to the setup pose keeps bones from the walk cycle out of the
                      // attack animation.
                      anim.skeleton.SetToSetupPose();
                      anim.loop = false;
                      state = "gongji";
                      anim.AnimationName = state;
                  });
            }
            else
            {
                isMovePos = false;
                anim.transform.DOMove(transform.position, h.moveTime).onComplete = new TweenCallback(() =>
                {
                    anim.skeleton.SetToSetupPose();
                    anim.loop = false;
                    state = "gongji";
                    anim.AnimationName = state;

                });
            }
        }
    }
    /// <summary>
    /// 回家
    /// </summary>
    void GoHome()
    {
        // Walks the skeleton back to HeroPos and, on arrival, restarts the attack timer and shows
        // the HP panel.
        if (gameObject.name == h.ID)
        {
            if (isMovePos)
            {
                // Faces back only when the hero actually moved toward the enemy.
                anim.skeleton.flipX = true;
            }
            anim.loop = true;
            state = "yidong";
            anim.AnimationName = state;
            //返回
            anim.transform.DOMove(HeroPos.position, h.moveTime).onComplete = new TweenCallback(() =>
              {
                  // Snaps to the exact slot position to remove any tween drift.
                  anim.transform.position = HeroPos.position;
                  anim.loop = false;
                  anim.skeleton.flipX = false;
                  anim.AnimationName = state;

                  time = 0;
                  isAtt = false;
                  HPInfo.SetActive(true);
              });
        }
    }
    /// <summary>
    /// 敌人收到攻击
    /// </summary>
    void OnAtt()
    {
        // Uses the JSATT booked in HeroAtt; enough damage to empty GWHP takes the death path,
        // anything less takes the hurt path with this hero as source.
        if (E.GWHP - JSATT <= 0)
        {
            E.OnAttDie(JSATT);
        }
        else
        {
            E.OnHurt(JSATT, this);
        }

        // Melee heroes end the cycle after walking home; archers end it here.
        if (h.prof != EnumType.ProfType.Archer)
        {
            GoHome();
        }
        else
        {
            time = 0;
            isAtt = false;
            HPInfo.SetActive(true);
        }

    }

    /// <summary>
    /// 能被打击
    /// </summary>
    public double OnHurt(double GWAZZ, int prof)
    {
        // Applies enemy damage GWAZZ from attacker profession prof and returns the remaining HP.
        tag = "HeroHurt";
        // Reversed from HeroAtt: an attacker one step ahead in the cycle deals 30% more, e.g.
        // enemy 2 against hero 1 gives +0.3.
        var bias = prof - (int)h.prof;
        if (bias == 1 || bias == -2)
        {
            bonushurt0 = 0.3f;
        }
        else if (bias == -1 || bias == 2)
        {
            bonushurt0 = -0.3f;
        }
        else
        {
            bonushurt0 = 0;
        }

        //忽视兵种
        if (isIgnore)
        {
            Log.E(h.Name + " 克制所有兵种");
            // With isIgnore, incoming hits are always treated as disadvantaged for the attacker.
            bonushurt0 = -0.3f;
        }
        //防御加成
        bonusdef = 0;
        //白字的真实伤害
        WJSS = GWAZZ * (1 - bonusdef) * (1 + bonushurt0);
        //计算减少伤害
        if (isCounteract)
        {
            WJSS *= (1 - counteractHurt * 0.01f);
            Log.E("抵消了" + WJSS * (1 - counteractHurt * 0.01f) + "伤害");
        }
        if (isSkill11)
        {
            // skillHurt is a fraction, e.g. 0.1 makes 56 into 50.4, which rounds up to 51.
            WJSS *= (1 - skillHurt);
            Log.E("抵消了" + WJSS * (1 - skillHurt) + "伤害");
        }
        WJSS = Math.Ceiling(WJSS);
        HP -= WJSS;
        // Kept per hero ID so HeroUpData can reapply it when heroAnew is set.
        Variable.heroHurt[h.ID] += WJSS;
        UICombat.Ins.TextAnim(Hp_slider_transfrom.position, Tools.DoubleToAa(WJSS), false, EnumType.IColor.r);
        Log.L_HeroHurt(h.Name, "受到了", ((int)WJSS).ToString());

        if (HP > 0)
        {
            Hp_slider.value = (float)(HP / MBHP);
            // The hit animation plays only while the hero is not attacking, so it does not cut an
            // attack short.
            if (!isAtt)
            {
                //受击动画
                SetAnim("shouji");
            }

        }
        else
        {
            HP = 0;
            Hp_slider.value = 0;
            // With the invincibility skill, the first drop to zero starts a WDtime countdown and
            // later hits leave the countdown alone; IWD calls Die when it ends.
            if (!isWD)
            {
                Die();
            }
            else
            {
                if (!wdIsOpen)
                {
                    wdIsOpen = true;
                    StartCoroutine(IWD(WDtime));
                }
            }
        }
        // Refreshes the info panel only when it is showing this hero.
        if (UIHeroInfo.Ins && UIHeroInfo.Ins.nowHeroID.ToString() == h.ID)
        {
            UIHeroInfo.Ins.UpdateHP(Hang, Lie, h.ID);
        }
        return HP;
    }
    /// <summary>
    /// 死亡
    /// </summary>
    void Die()
    {
        // Disabling the component stops Update and triggers OnDisable, which removes the Spine
        // handlers.
        tag = "HeroDie";
        isDie = true;
        HeroMess.gameObject.SetActive(false);
        DieAnim.SetActive(true);
        DieAnimMR.sortingOrder = Tools.LayerNum(transform.position.y) - 20;
        anim.gameObject.SetActive(false);
        Variable.rowHero[Hang, Lie] = null;
        CombatManager.Ins.UpdateHeroInfo();
        UICombat.Ins.StopSkillCD(h.ID);
        UICombat.Ins.CloseSkill(Hang, Lie, h.ID);
        enabled = false;
        //boss死亡检测，并且只走一次
        if (isOne)
        {
            isOne = false;
            CombatManager.Ins.IsOver();
            //在场武将数量-1
            Variable.heroCombatNamber--;
            Log.W(h.Name + "死亡减少在场武将数：" + Variable.heroCombatNamber);
        }
    }
    /// <summary>
    /// 无敌复活
    /// </summary>
    public void Resurgence()
    {
        // Revives at full MBHP; the count and handlers are restored only if the hero had died.
        if (isDie)
        {
            //将场上武将数量加回来
            Variable.heroCombatNamber++;
            Log.W(h.Name + "复活增加在场武将数：" + Variable.heroCombatNamber);
            //死亡动画关闭
            if (DieAnim.activeSelf)
            {
                DieAnim.SetActive(false);
                anim.gameObject.SetActive(true);
                //注册动画结束后事件
                anim.state.End += OnEndAnim;
                anim.state.Event += State_Event;
            }
        }
        isOne = true;
        HP = MBHP;
        Hp_slider.value = 1;
        isAtt = false;
        enabled = true;
        tag = "Hero";
        isDie = false;
        Variable.rowHero[Hang, Lie] = this;
        // Also stops the low-HP coroutine and any pending IWD; hpAtt = 0 lets skill "116" restart
        // the check.
        StopAllCoroutines();
        //低血量检查停了，116重新开始
        hpAtt = 0;
        SetAnim("yidong");
        tag = "Hero";
    }
    #region 主动技能

    /// <summary>
    /// Fires the hero's active skill; the damage is MBATT times the skill 10 parameter as a
    /// percent, e.g. 260 with "150" gives 390.
    /// </summary>
    public void OnSkill()
    {
        var hurt = MBATT * (int.Parse(h.skill[10][1]) * 0.01f);
        Log.E("技能ID：" + h.skill[10][0] + "\n值：" + h.skill[10][1]);
        hurt = Math.Ceiling(hurt);
        // isSkill is set only when Buff met an unrecognised skill ID.
        if (isSkill)
        {
            SkiilNameAnim(DataList.SkillData[h.ID].Name);
            // Some skill handlers get a raw fraction and a count instead of the computed damage.
            switch (h.ID)
            {
                case "4": Skill_4.Ins.OnPlay(this, int.Parse(h.skill[10][1]) * 0.01f, 5); break;
                case "12": Skill_12.Ins.OnPlay(this, int.Parse(h.skill[10][1]) * 0.01f, 10); break;
                case "16": Skill_16.Ins.OnPlay(this, int.Parse(h.skill[10][1]) * 0.01f, 10); break;
                case "13": Skill_13.Ins.OnPlay(this, int.Parse(h.skill[10][1]) * 0.01f, 10); break;
                case "0":
                    // During guidance step 1 with the game paused, using the skill resumes time,
                    // closes the guidance popup and records the step once.
                    if (Data.GuidanceID == 1 && Time.timeScale == 0)
                    {
                        Time.timeScale = 1;
                        POPGuidance.Ins.CloseG(true);
                        if (!Data.isOne[8])
                        {
                            Data.isOne[8] = true;
                            if (SanGuoStatistics.Ins != null) SanGuoStatistics.Ins.OnEventAndSave("08引导技能");
                        }
                    }
                    Skill_0.Ins.OnPlay(hurt, transform.parent.position.y, Lie); break;
                case "1": Skill_1.Ins.OnPlay(hurt); break;
                case "2": Skill_2.Ins.OnPlay(hurt, MBATT); break;
                case "3": Skill_3.Ins.OnPlay(hurt); break;
                case "5": Skill_5.Ins.OnPlay(hurt); break;
                case "7": Skill_7.Ins.OnPlay(hurt); break;
                case "6": Skill_6.Ins.OnPlay(hurt); break;
                case "9": Skill_9.Ins.OnPlay(hurt, 2); break;
                case "8": Skill_8.Ins.OnPlay(hurt); break;
                case "11": Skill_11.Ins.OnPlay(hurt); break;
                case "10": Skill_10.Ins.OnPlay(hurt, 2); break;
                case "14": Skill_14.Ins.OnPlay(hurt); break;
                case "15": Skill_15.Ins.OnPlay(hurt, MBATT); break;
                case "17": Skill_17.Ins.OnPlay(hurt, 3); break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 技能名字动画
    /// </summary>
    private void SkiilNameAnim(string skillNameStr)
    {
        // Starts 1.5 units up, fades in and rises to 2 units in 0.3 s, then after a further 0.5 s
        // real time fades out through ITime.
        skillName.transform.localPosition = Vector2.up * 1.5f;
        skillNameText.text = skillNameStr;
        StartCoroutine(IFade(skillName, 0.1f, true));
        skillName.alpha = 1;
        skillName.transform.DOLocalMove(Vector2.up * 2, 0.3f).onComplete = new TweenCallback(() =>
          {
              // Only starts the fade-out if the hero is still active, because coroutines cannot
              // start on an inactive object.
              if (gameObject.activeSelf) StartCoroutine(ITime());
          });
    }
    /// <summary>
    /// Steps alpha by 0.1 every time × 0.1 seconds, restarting itself until alpha reaches exactly 0
    /// or 1.
    /// </summary>
    IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        if (fadeIn) cg.alpha = Mathf.Min(cg.alpha += 0.1f, 1);
        else cg.alpha = Mathf.Min(cg.alpha -= 0.1f, 1);
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if (cg.alpha != 1 && cg.alpha != 0)
        {
            StartCoroutine(IFade(cg, time, fadeIn));
        }
    }
    /// <summary>
    /// Holds the name on screen for half a real-time second before fading it out.
    /// </summary>
    IEnumerator ITime()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        StartCoroutine(IFade(skillName, 0.5f, false));
    }

    #endregion

    /// <summary>
    /// 技能buff
    /// </summary>
    void Buff(string skillID, string num)
    {
        // Parameters are parsed with the invariant culture, so a dot decimal works whatever the
        // device locale is.
        switch (skillID)
        {
            #region 主动技能
            case "120":
                {
                    // Turns the attack into a collider hit; box.name carries the skill ID.
                    isScope = true;
                    box.name = "120";
                    ScopeM = float.Parse(num, CultureInfo.InvariantCulture);
                    break;
                }
            //鼠标拖动攻击
            case "126":
                {
                    MouseAtt.Ins.mouseAttSkill = float.Parse(num, CultureInfo.InvariantCulture);
                    break;
                }
            //全体武将加基础攻击
            case "127":
                {
                    SkillManager.Ins.SetAttAll(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //进入战斗所有【魏将】加个基础攻击
            case "128":
                {
                    // The local bonus is fixed at 0.5 whatever num is; num goes only to the
                    // faction-wide SkillManager call.
                    attBuff_128 = 0.5f;
                    SkillManager.Ins.Set_FS_Att(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), h.FS);
                    break;
                }
            //晕眩
            case "129":
                {
                    isMB = true;
                    // Chance and duration are fixed here; num goes only to SkillManager.
                    MBPro = 50;
                    MBTime = 1;
                    SkillManager.Ins.SetPlaceAtt_XL_SZ(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), Hang, Lie);
                    break;
                }
            //进入战斗，随机两列，本队全部武将增加50%兵力值。
            case "130":
                {
                    SkillManager.Ins.SetPlaceHP_LC(float.Parse(num, CultureInfo.InvariantCulture), Hang, Lie, skillID, h.Name);
                    break;
                }
            //进入战斗，随机一排，本排所有武将基础攻击增加40%。
            case "131":
                {
                    SkillManager.Ins.SetPlaceAtt_BP(float.Parse(num, CultureInfo.InvariantCulture), Hang, skillID, h.Name);
                    break;
                }
            //本列所有武将基础攻击增加30%。
            case "132":
                {
                    //太史慈 加成
                    for (int i = 0; i < 2; i++)
                    {
                        CombatManager.Ins.row_place[i, Lie].heroAttPercent_132 = 0.3f;
                        var info = h.Name + "|132|本路武将基础攻击增加30%|30";
                        if (!CombatManager.Ins.row_place[i, Lie].info.Exists(_info => _info == info))
                        {
                            Log.W("本路武将基础攻击增加30%|只走2遍 多了要检测一下");
                            CombatManager.Ins.row_place[i, Lie].info.Add(info);
                        }
                    }
                    SkillManager.Ins.Set_FS_Att(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), h.FS);
                    break;
                }
            //张飞
            case "133":
                {
                    isJT = true;
                    JTPro = 50;
                    JTM = 2;
                    SkillManager.Ins.SetPlaceAtt_XL_SZ(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), Hang, Lie);
                    break;
                }
            //进入战斗，随机两路，本队全部武将速度提升10%。
            case "134":
                {
                    SkillManager.Ins.SetPlaceAtt_SX(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //所有【魏将】生命额外增加50%。
            case "135":
                {
                    hpBuff_135 = 0.5f;
                    SkillManager.Ins.Set_FS_Att(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), h.FS);
                    break;
                }
            //虚弱
            case "136":
                {
                    isXR = true;
                    XRPro = 50;
                    XRV = 0.3f;
                    SkillManager.Ins.SetPlaceAtt_XL_SZ(h.Name, skillID, float.Parse(num, CultureInfo.InvariantCulture), Hang, Lie);
                    break;
                }
            //进入战斗，随机一排，本排所有武将增加30%兵力值。
            case "137":
                {
                    SkillManager.Ins.SetPlaceHP_BP(float.Parse(num, CultureInfo.InvariantCulture), Hang, skillID, h.Name);
                    break;
                }
            #endregion

            #region 被动技能
            //后续加成
            case "101":
                {
                    // Adds up across repeated unlocks, unlike IgnoreAtt in "112", which
                    // overwrites.
                    attBuff += SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    Log.L("基础攻击");
                    break;
                }
            //后续加成
            case "102":
                {
                    hpBuff += SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    Log.L("基础生命");
                    break;
                }
            //武将攻击力提升x%。
            case "103":
                {
                    SkillManager.Ins.SetPlaceAtt_ALL(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    Log.L("全体基础攻击");
                    break;
                }
            //武将所在列攻击提升x%。
            case "104":
                {
                    SkillManager.Ins.SetPlaceAtt_LC(float.Parse(num, CultureInfo.InvariantCulture), Hang, Lie, skillID, h.Name);
                    break;
                }
            //音色（原））
            case "105":
                {
                    SkillManager.Ins.SetPlaceAtt_QP(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //明媚(原))
            case "106":
                {
                    SkillManager.Ins.SetPlaceAtt_HP(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //武将所在列生命提升x%
            case "107":
                {
                    SkillManager.Ins.SetPlaceAtt_SL(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //武将所在行生命提升x%。
            case "108":
                {
                    SkillManager.Ins.SetPlaceAtt_ZL(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            //伏寿（增加）
            case "109":
                {

                    SkillManager.Ins.SetPlaceAtt_XL(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            case "123":
                {
                    SkillManager.Ins.SetPlaceAtt_XL(float.Parse(num, CultureInfo.InvariantCulture), skillID, h.Name);
                    break;
                }
            case "124":
                {
                    // Recognised so that it does not fall into the default branch and count as an
                    // active skill.
                    break;
                }
            //刘备
            case "110":
                {
                    JSATT_buff += SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    break;
                }
            //太史慈(原（不增加护盾）)
            case "111":
                {
                    MBHP_buff += SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    break;
                }
            //忽视对方兵种克制
            case "112":
                {
                    IgnoreAtt = SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    isIgnore = true;
                    break;
                }
            //针对BOSS的伤害提升x%
            case "113":
                {
                    addBossHurt += SkillManager.Ins.AddPro(float.Parse(num, CultureInfo.InvariantCulture));
                    break;
                }
            //眩晕概率
            case "114":
                {
                    isMB = true;
                    MBTime = float.Parse(num, CultureInfo.InvariantCulture);
                    break;
                }
            //刘备击退
            case "115":
                {
                    isJT = true;
                    JTM = float.Parse(num, CultureInfo.InvariantCulture);
                    Log.E("解锁击退效果：" + num);
                    break;
                }
            //兵力低于10%时触发输出提高
            case "116":
                {
                    // Restarts the low-HP check only when the value changed; StopAllCoroutines
                    // also cancels other coroutines, such as IWD, IAttBox and the fades.
                    if (hpAtt != float.Parse(num, CultureInfo.InvariantCulture))
                    {
                        StopAllCoroutines();
                        HPATT(float.Parse(num, CultureInfo.InvariantCulture));
                    }
                    break;
                }
            //无敌
            case "117":
                {
                    // Enables invincibility for the next drop to zero HP; WDtime is updated only
                    // when the value differs.
                    isWD = true;
                    wdIsOpen = false;
                    if (WDtime != float.Parse(num, CultureInfo.InvariantCulture))
                    {
                        WDtime = int.Parse(num);
                    }
                    break;
                }
            //抵消伤害
            case "118":
                {
                    isCounteract = true;
                    counteractHurt = float.Parse(num, CultureInfo.InvariantCulture);
                    break;
                }
            //每隔x秒场上本列所有武将恢复y%兵力。
            case "119":
                {
                    // Resets the heal pass through HPReply, again stopping all of this hero's
                    // coroutines.
                    if (hpPrecent != float.Parse(num, CultureInfo.InvariantCulture))
                    {
                        StopAllCoroutines();
                        HPReply(float.Parse(num, CultureInfo.InvariantCulture));
                    }

                    break;
                }
            //变长矛攻击
            case "121":
                {
                    isScope = true;
                    box.name = "121";
                    break;
                }
            //全屏攻击
            case "122":
                {
                    isScope = true;
                    isAll = true;
                    Log.E("全屏攻击");
                    box.name = "122";
                    break;
                }
            // Any ID not listed above counts as the active skill: it sets isSkill, adds a cooldown
            // entry with 0 if missing, and creates the skill button.
            default:
                {
                    isSkill = true;
                    if (!Data.HeroSkillCD.ContainsKey(skillID))
                    {
                        Data.HeroSkillCD.Add(skillID, 0);
                    }
                    UICombat.Ins.SetSkillBtn(Hang, Lie, this);
                    break;
                }
                #endregion
        }

    }
    /// <summary>
    /// 被buff技能获得的技能，影响下武将攻击属性
    /// </summary>
    public double GetHurt(Enemy _e)
    {
        //影响下武将攻击属性
        double heroAtt = UnityEngine.Random.Range(0.8f, 1.2f) * MBATT * (1 + bonushurt) + ATT_baowu;
        //局部的，不改普攻已记下的伤害
        double JSATT = heroAtt * (1 + JSATT_buff);

        // Damage for skill hits: a random factor from 0.8 to 1.2 times MBATT with the last matchup
        // bonus, e.g. 260 × 1.1 = 286; boss bonus applies, no rounding, and nothing is booked on
        // the enemy.
        if (_e.ec.enemyType == EnumType.EnemyType.boss)
        {
            JSATT *= (1 + addBossHurt);
        }

        return JSATT;
    }
    /// <summary>
    /// Stores the bonus so Buff can tell when it changes, and starts the per-frame check from the
    /// "off" state.
    /// </summary>
    public void HPATT(float att)
    {
        hpAtt = att;
        isOneAdd = false;
        StartCoroutine(IHPATT(att));
    }
    IEnumerator IHPATT(float att)
    {
        // Checked once per frame: dropping below 10% of MBHP adds att to JSATT_buff, and climbing
        // back to 10% or more removes it; e.g. MBHP 1000 adds at HP 90 and removes at HP 150.
        yield return null;
        if (!isOneAdd)
        {
            if (HP < MBHP * 0.1f && !isOneAdd)
            {
                Log.E("生命值低于10%，增加最终输出");
                JSATT_buff += att;
                isOneAdd = true;
            }
        }
        else
        {
            if (HP >= MBHP * 0.1f && isOneAdd)
            {
                JSATT_buff -= att;
                isOneAdd = false;
            }
        }
        //每帧检查
        StartCoroutine(IHPATT(att));
    }
    IEnumerator IWD(float time)
    {
        // Real-time wait, so a paused game still counts down; Die ends the invincible state.
        yield return new WaitForSecondsRealtime(time);
        Die();
        Log.E("无敌结束");
    }
    public void HPReply(float HPPrecent)
    {
        // Converts a percent to a fraction, e.g. 5 gives 0.05, and the first heal comes 10 seconds
        // later.
        hpPrecent = HPPrecent * 0.01f;
        IHPReplyTime = 10;
        isIHPReply = true;
    }
    public void ZF_Show()
    {
        // Shows ZF_Lv for one second; Update then moves it with the skeleton and hides it again.
        ZF_Lv.gameObject.SetActive(true);
        IZF = true;
        IZFTime = 1;
    }
}
