/*
 * Drives one pooled enemy through its life: spawn, walking toward the hero grid, attacking, taking
 * damage, dying and paying out rewards. SetEnemy must run before anything else does. It builds ec
 * from the tables, and EnemyInit then resets all per-spawn state, mounts a fresh Spine skeleton
 * and finally sets isEnemyInit, which gates Update. Each frame Update moves the enemy toward a
 * slot in the shared 2x3 Variable.rowHero grid and, once engaged, runs the attack timer; the
 * skeleton's End and Event callbacks apply melee hits, fire arrows and despawn the corpse. Skill
 * colliders entering the trigger add to AllHurt and end in either OnHurt or OnAttDie, and DiaoLuo
 * settles gold, progress and boss boxes once per spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using MelneLix;

/// <summary>
///  怪物移动等处理
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Last world position recorded while the object is active and not yet tagged "EnemyDie";
    /// damage text, gold popups and MovePos fall back to it once the object has been disabled.
    /// </summary>
    private Vector3 DiePos;

    // 攻击范围
    private Transform HeroPos;

    /// <summary>
    /// Main body skeleton. EnemyInit replaces it on every spawn with a pooled object mounted under
    /// the dogface or boss child.
    /// </summary>
    public SkeletonAnimation anim;
    /// <summary>
    /// Overlay skeleton for hit effects, taken from child 3 in Awake. SetAnimSJ shows it, and it is
    /// hidden again whenever one of its animations completes.
    /// </summary>
    public SkeletonAnimation anim_sj;   // 受击动作
    /// <summary>
    /// Renderer of the body skeleton; Update sets its sortingOrder every frame from the enemy's y
    /// position.
    /// </summary>
    public MeshRenderer anim_MR;
    /// <summary>
    /// Renderer of the overlay, always drawn one sorting step above the body.
    /// </summary>
    public MeshRenderer anim_sj_MR;


    // 敌人的结构体
    public EnemyClass ec;

    // 被击杀的伤害
    public double AllHurt;

    // 血量显示
    private GameObject Dogface;

    // Boss背景
    private GameObject Boss;

    // 最大血量
    public double HPMax;

    // 血量条
    private Slider HP_0, HP_1;

    // 血量条锚点
    private Transform HP_Pos;

    // 霸体
    private float Hard;

    // BSTS
    private float hardTime;

    // 霸体判定
    public bool isHard;

    // 用第几层通关的关卡

    public int NowLevel;

    // 攻击对象
    public Hero hero;

    // 攻击时间
    private float time;

    // 行
    public int pathNum;

    // 状态
    private string state;

    // 是否攻击过了
    private bool isATT;

    // 是否死亡过了
    public bool isDie;

    // 敌人生成后可以进行后续操作:例如设置为杀死敌人
    private bool isEnemyInit;

    // 父物体
    private Transform parent;

    // Boss是否攻击要塞
    private bool bossIsAtt;

    // Boss进攻要塞的次数
    private int BossAddNumber;

    // Boss进攻要塞的数字
    private int BossAddPro;

    // 攻击值
    private float GWA;

    // 攻速
    private float asp;

    // 移动速度
    private float speed;

    // 最大血量
    private float hp;

    // 金钱加成基础
    private float bonus_ITEMLEA;

    // 怪物血量
    public double GWHP;

    // 怪物攻击力,根据敌人数量与关卡等级增加而增加的攻击力
    public double GWAZZ;

    // 怪物攻击力初始值
    private double GWAZZ_conset;

    /// <summary>
    /// Cleared in SetEnemy and set in Update as soon as the enemy is outside the fast entry band,
    /// so it marks that path-finding movement has begun.
    /// </summary>
    public bool isX;

    // 是否播放受击的时候播放了受击动画
    private bool SJHD;

    // 计时
    private float closeTime;

    // 动画播放状态
    private string _state;

    // 方向
    private Vector2 dir;

    // 是否移动
    private bool isMove;

    // 弓兵用的
    private bool firstLine;

    /// <summary>
    /// True while a single swing or shot is in progress. It is distinct from isATT, which means the
    /// enemy has reached a target and is in attack mode. OnAttack or the arrow callback clears it,
    /// and the attack timer only runs while it is false.
    /// </summary>
    private bool isAtt;

    // 位置
    public Vector3 pos;

    // 弓兵离英雄最近的小怪用的z值，找英雄时获得
    private float z;

    /// <summary>
    /// Guards DiaoLuo so that kill rewards are paid once per spawn, even though both OnAttDie and
    /// OnDisable call it.
    /// </summary>
    private bool isOne;

    // 英雄序号
    public int n;





    // 是否播放受击动画结束了
    public bool isSJPlayEnd;



    /// <summary>
    /// 假象抗性吗？
    /// </summary>
    private float XRV;

    // 是否被眩晕了
    private bool isMB;
    /// <summary>
    /// Realtime timestamp at which the latest stun from MB expires; overlapping stuns push it later
    /// and never earlier.
    /// </summary>
    private float mbEnd;

    // 是否被嘲讽了
    private bool isJT;

    // boss计时
    private float bossTime;

    // 字典
    private static Dictionary<string, int> sj;

    // 字典
    private static Dictionary<string, int> sk;

    /// <summary>
    /// Relies on a fixed child order in the prefab: 0 dogface bar, 1 boss bar, 2 HeroPos anchor, 3
    /// hit overlay. Reordering the children breaks every lookup here.
    /// </summary>
    private void Awake()
    {
        Dogface = transform.GetChild(0).gameObject;
        Boss = transform.GetChild(1).gameObject;
        HeroPos = transform.GetChild(2);
        anim_sj = transform.GetChild(3).GetComponent<SkeletonAnimation>();
        anim_sj_MR = anim_sj.GetComponent<MeshRenderer>();

    }

    /// <summary>
    /// Unity calls Start once per component lifetime, so this subscription survives pool reuse and
    /// is never added twice.
    /// </summary>
    private void Start()
    {
        anim_sj.state.Complete += OnEndAnimSJ;
    }

    /// <summary>
    /// 设置敌人
    /// </summary>
    /// <param name="ID">读表的ID</param>
    public void SetEnemy(String ID)
    {
        // Reset comes first. With isEnemyInit false, Update skips all movement and attack logic
        // until EnemyInit finishes rebuilding state.
        isX = false; 
        isSetDespawnObj = false;
        isEnemyInit = false;
        dir = Vector2.zero;
        ec = null;

        // ec is built from the table row under the original ID. Every later lookup, including the
        // pictureID read in SetAnim, uses ec.ID, which may be shifted below.
        ec = new EnemyClass
        {
            ID = ID,
            prof = DataList.EnemyTableData[ID].prof,
            enemyType = DataList.EnemyTableData[ID].enemyType,
            JGnum  = DataList.EnemyTableData[ID].JGnum,
            SCID = DataList.EnemyTableData[ID].SCID
        };


        // For dogface cavalry and archers the ID is lowered before the property lookup, so those
        // rows share stats keyed by a smaller ID. For example, "100105" becomes "105" and "200105"
        // becomes "105".
        if (ec.enemyType == EnumType.EnemyType.dogface)
        {
            switch (ec.prof)
            {
                case EnumType.ProfType.Cavalryman:
                    ec.ID = (int.Parse(ec.ID) - 100000).ToString();
                    break;
                case EnumType.ProfType.Archer:
                    ec.ID = (int.Parse(ec.ID) - 200000).ToString();
                    break;
                default:
                    break;
            }
        }

        // Per-profession multiplier on table hp: Cavalryman 0.7 and Archer 0.6, Infantry and NULL
        // 1. Other values leave the hp field as the previous spawn left it.
        switch (ec.prof)
        {
            case EnumType.ProfType.NULL:
                hp = 1f;
                break;
            case EnumType.ProfType.Infantry:
                hp = 1f;
                break;
            case EnumType.ProfType.Cavalryman:
                hp = 0.7f;
                break;
            case EnumType.ProfType.Archer:
                hp = 0.6f;
                break;
            default:
                break;

        }

        // Attack and hp are only loaded during combat; otherwise ec.att and ec.hp keep the
        // defaults of a fresh EnemyClass.
        if (Variable.IsCombat)
        {
            ec.att = DataList.EnemyProData[ec.ID].att;
            ec.hp = DataList.EnemyProData[ec.ID].hp * hp;
        }

        // Read here, but EnemyInit later replaces ec.spe with a fixed value per profession, so
        // this table value has no effect on movement.
        ec.spe = DataList.EnemyProData[ec.ID].spe;

        

        // 清除buff

        Hard = 0f;

        // Status effects from the previous life are cleared before EnemyInit, so a pooled object
        // never respawns stunned, taunted or with a leftover XRV reduction.
        CloseDebuff();

        EnemyInit();
    }

    /// <summary>
    /// 初始化敌人
    /// 需要与对象池分离
    /// </summary>
    private void EnemyInit()
    {
        // On the first spawn anim and HP_0 are still null and this is skipped. On reuse it
        // re-enables the visuals that the previous life hid.
        if (anim != null && HP_0 != null)
        {
            anim.gameObject.SetActive(true);
            HP_0.gameObject.SetActive(true);
            if (HP_1 != null)
            {
                HP_1.gameObject.SetActive(true);
            }
        }
        isSJPlayEnd = false;
        // 父物体
        parent = transform.parent;

        isOne = false;

        // 敌人属性
        AllHurt = 0;

        // 人物TAG
        tag = "NotEnemy";

        // Targeting always starts with row 0 of the hero grid; Move and OnShoot switch to row 1
        // when row 0 is empty.
        firstLine = true;

        // 是否前进
        isMove = true;

        // 敌人状态
        isDie = false;


        // 下面移动需要判断
        anim = null;

        hero = null;

        // 敌人攻击状态
        isAtt = false;
        isATT = false;

        // Boss攻击准备
        bossIsAtt = false;

        // 怪物类型
        switch (ec.enemyType)
        {
            case EnumType.EnemyType.dogface:
                Dogface.SetActive(true);
                Boss.SetActive(false);
                HP_1 = null;
                HP_0 = Dogface.transform.GetChild(0).GetChild(0).GetComponent<Slider>();
                // The Transform overload despawns any skeleton left under the mount point before
                // spawning the new one.
                anim = SetAnim(Dogface.transform.GetChild(1), false);
                HP_0.value = 1;
                break;
            case EnumType.EnemyType.boss:
                Dogface.SetActive(false);
                Boss.SetActive(true);

                HP_0 = Boss.transform.GetChild(0).GetChild(0).GetComponent<Slider>();
                HP_1 = Boss.transform.GetChild(0).GetChild(1).GetComponent<Slider>();

                //开启boss动画
                anim = SetAnim(Boss.transform.GetChild(1), true);

                HP_0.value = HP_1.value = 1;
                break;
            default:
                break;
        }
        // Floating damage numbers are anchored just above HP_0, so dogfaces and bosses both use
        // their lower bar.
        HP_Pos = HP_0.transform;

        // 动画记录状态
        SetAnim("yidong");

        GWAZZ = 0;

        // Remove-then-add guarantees exactly one subscription of this enemy's handlers, even if
        // the same pooled skeleton was already attached to this enemy before.
        anim.state.End -= OnEndAnim;
        anim.state.End += OnEndAnim;

        anim.state.Event -= State_Event;
        anim.state.Event += State_Event;

        anim_MR = anim.GetComponent<MeshRenderer>();


        // The hit overlay starts hidden; SetAnimSJ turns it on when a skill connects.
        anim_sj.gameObject.SetActive(false);
        anim.transform.localScale = Vector3.one;

        // 移动速度
        switch (ec.prof)
        {
            case EnumType.ProfType.Infantry:
                ec.spe = 1.3f;
                break;
            case EnumType.ProfType.Cavalryman:
                ec.spe = 2f;
                break;
            case EnumType.ProfType.Archer:
                ec.spe = 1f;
                break;
            default:
                ec.spe = 1.3f;
                break;
        }

        // 攻击力

        GWA = ec.att;

        // The rounded base attack is kept separately so that IBoss always multiplies from the
        // base. For example, att 12.3 rounds to 13, and after two boosts GWAZZ is 13 × 4 = 52, not
        // a compounded value.
        GWAZZ_conset = GWAZZ = Math.Ceiling(GWA);

        // 血量

        GWHP = Math.Ceiling(ec.hp);

        // HPMax is the kill threshold for AllHurt and the denominator for the health bars.
        HPMax = GWHP;


        // 攻速
        ec.asp = 4f;
        time = ec.asp;
        asp = ec.asp;

        speed = ec.spe;

        // 初始化完成绕过瞬移bug
        isEnemyInit = true;

    }

    /// <summary>
    /// Builds the pooled prefab name from profession plus a tier prefix chosen by
    /// Data.occupyNumber: no prefix below 22, "N" from 22 to 40, "X" from 41. Bosses append "Boss".
    /// For example, an Archer boss at occupyNumber 30 spawns "NgongBoss".
    /// </summary>
    private Spine.Unity.SkeletonAnimation SetAnim(Transform parent, bool isBoss)
    {
        if (parent.childCount > 0)
        {
            // Only the first child is despawned, so the mount point is expected to hold at most
            // one skeleton.
            ZXResourceManager.Instance.DespawnObj(parent.GetChild(0).gameObject);
        }

        GameObject animObj;

        string animName = string.Empty;

        switch (ec.prof)
        {
            case EnumType.ProfType.Infantry:
                animName = "dao";
                break;
            case EnumType.ProfType.Cavalryman:
                animName = "qi";
                break;
            case EnumType.ProfType.Archer:
                animName = "gong";
                break;
            default:
                animName = "dao";
                break;
        }

        if (Data.occupyNumber >= 22 && Data.occupyNumber < 41)
        {
            animName = "N" + animName;
        }
        else if (Data.occupyNumber >= 41)
        {
            animName = "X" + animName;
        }

        // Boss独有动作
        if (isBoss)
        {
            animName += "Boss";

            Log.W(animName);
        }

        // 创建动画
        animObj = ZXResourceManager.Instance.SpawnObj(animName);
        animObj.transform.parent = parent;
        animObj.transform.localPosition = Vector2.zero;

        // 缩放
        animObj.transform.localScale = Vector3.one;

        // 绑定
        return animObj.GetComponent<SkeletonAnimation>();
    }

    private Spine.Unity.SkeletonAnimation SetSJAnim(Transform parent)
    {
        GameObject animObj;

        // 创建动画
        animObj = ZXResourceManager.Instance.SpawnObj("SJ");
        animObj.transform.parent = parent;
        animObj.transform.localPosition = Vector2.zero;

        // 绑定
        return animObj.GetComponent<SkeletonAnimation>();

    }


    /// <summary>
    /// Handler for the skeleton's End event, which Spine raises when a track entry stops playing,
    /// including when SetAnim replaces it. Names are matched exactly, so only the suffixes _1 to _4
    /// produced from pictureID trigger any branch.
    /// </summary>
    private void OnEndAnim(TrackEntry t)
    {
        string animName = t.animation.name;

        if (animName == null)
        {
            return;
        }

        // The lookup table is static and built lazily, then shared by every enemy: shouji maps to
        // 0, gongji to 1 and siwang to 2.
        if (sj == null)
        {
            sj = new Dictionary<string, int>(12)
            {
                {"shouji_1", 0}, {"shouji_2", 0}, {"shouji_3", 0}, {"shouji_4", 0},
                {"gongji_1", 1}, {"gongji_2", 1}, {"gongji_3", 1}, {"gongji_4", 1},
                {"siwang_1", 2}, {"siwang_2", 2}, {"siwang_3", 2}, {"siwang_4", 2}
            };
        }


        if (sj.TryGetValue(animName, out int key))
        {
            switch (key)
            {
                case 0:
                    // 播放受击动画时回到移动动画
                    if (GWHP <= 0)
                    {
                        SetAnim("siwang");
                        isEnemyInit = false;
                    }
                    else
                    {
                        SJHD = true;
                    }
                    break;

                case 1:
                    // Melee damage lands when the attack animation ends. Archers are skipped here
                    // because their damage comes from the arrow's tween callback.
                    if (gameObject.activeSelf && isAtt)
                    {
                        // 攻击动画结束伤害判定处理
                        if (ec.prof != EnumType.ProfType.Archer)
                        {
                            OnAttack();
                        }


                        // Boss战攻打要塞后就会变强
                        if (ec.enemyType == EnumType.EnemyType.boss)
                        {
                            if (!bossIsAtt)
                            {
                                // Boss empowerment starts on the first completed attack, but only
                                // on levels divisible by 5, or on level 3 while occupyNumber is 0.
                                // For example, level 10 qualifies and level 7 does not. bossIsAtt
                                // keeps it to one IBoss chain per spawn.
                                if (Data.nowLevel % 5 == 0 || (Data.nowLevel == 3 && Data.occupyNumber == 0))
                                {
                                    BossAddPro = BossAddNumber = 0;
                                    UICombat.Ins.BossIntensify.SetActive(true);
                                    UICombat.Ins.BossSlider.value = 0;
                                    UICombat.Ins.numberImage[0].sprite = Variable.NumImage_Boss[0];
                                    UICombat.Ins.numberImage[0].gameObject.SetActive(true);
                                    UICombat.Ins.numberImage[1].gameObject.SetActive(false);
                                    UICombat.Ins.numberImage[2].gameObject.SetActive(false);

                                    StartCoroutine(IBoss());

                                    bossIsAtt = true;
                                }
                            }
                        }
                    }
                    break;

                case 2:
                    // 死亡结束后回收
                    if (isDie && GWHP <= 0 && gameObject.activeSelf)
                    {
                        if (!isSetDespawnObj)
                        {
                            QusetManager.Ins.Completed(1);

                            Log.L("正常死亡，回收小兵尸体");
                            MelneLix.ZXResourceManager.Instance.DespawnObj(gameObject);
                        }
                    }
                    break;
            }
        }
    }

    // Events

    private void State_Event(TrackEntry t, Spine.Event e)
    {
        if (gameObject.activeSelf && ec.prof == EnumType.ProfType.Archer)
        {
            ShootArrow();
        }
    }

    /// <summary>
    /// Clearing AnimationName first forces Spine to accept the new name, even when it repeats the
    /// current one. The full name is the base plus "_" plus pictureID; for example, "gongji" with
    /// pictureID 2 plays "gongji_2". A null name only clears, and leaves state unchanged.
    /// </summary>
    private void SetAnim(string animName)
    {
        anim.AnimationName = null;

        bool isLoop = false;

        if (animName == "yidong")
        {
            isLoop = true;
        }

        if (animName != null)
        {
            state = animName;

            try
            {
                _state = state + "_" + DataList.EnemyTableData[ec.ID].pictureID;
                anim.state.SetAnimation(0, _state, isLoop);
            }
            catch (Exception ex)
            {
                Log.E("敌人动画设置错误：" + ex);
                Close();
                throw;
            }
        }
    }

    /// <summary>
    /// Main loop, run only after EnemyInit. It handles movement or the attack timer, then hit
    /// recovery, then sorting and scaling, then target acquisition. The death-position update and
    /// the health check below run on every frame that the target search does not end early.
    /// </summary>
    private void Update()
    {
  
        if (isEnemyInit)
        {
            // 霸体判定

            if (!isMB && !isJT && !isHard)
            {
                // 移动攻击
                if (!isATT)
                {
                    try
                    {
                        // 人物TAG
                        if (CompareTag("NotEnemy"))
                        {
                            if (transform.position.x <= CombatManager.Ins.Apos.x)
                            {
                                if (!isDie)
                                {
                                    tag = "Enemy";
                                }
                            }
                        }


                        // 怪物停留引导
                        if (Data.GuidanceID == 1 && ec.enemyType == EnumType.EnemyType.boss)
                        {
                            if (transform.position.x < CombatManager.Ins.Apos.x)
                            {
                                if (Time.timeScale != 0)
                                {
                                    POPGuidance.Ins.G_2_4();
                                }
                                Time.timeScale = 0;
                            }
                        }

                        // Between Apos.x and ScreenX + 6 enemies slide left at a fixed 5 units per
                        // second, ignoring their speed. Enemies left of Apos.x, or spawned beyond
                        // ScreenX + 6, use the path logic below.
                        if (transform.position.x > CombatManager.Ins.Apos.x && transform.position.x < Variable.ScreenX + 6)
                        {
                            transform.Translate(Vector2.left * Time.deltaTime * 5);
                        }
                        else
                        {
                            isX = true;

                            switch (ec.prof)
                            {
                                case EnumType.ProfType.Archer:
                                    ShooterMove();
                                    break;
                                default:
                                    // Melee enemies walk straight left until they pass their spawn
                                    // parent's x; after that Move picks and approaches a hero
                                    // slot.
                                    if (transform.position.x > parent.position.x)
                                    {
                                        MoveLeft();
                                    }
                                    else
                                    {
                                        Move();
                                    }
                                    break;
                            }
                        }



                    }
                    catch (Exception ex)
                    {
                        Log.E("敌人移动时报错：" + ex);
                        Close();
                        throw;
                    }
                }
                else
                {
                    // An enemy that becomes engaged before crossing Apos.x gets the "Enemy" tag
                    // here.
                    if (!CompareTag("Enemy"))
                    {
                        tag = "Enemy";
                    }


                    // 攻击

                    if (time >= asp && !isDie && !isAtt)
                    {
                        switch (ec.prof)
                        {
                            case EnumType.ProfType.Archer:
                                // 远程单位在攻击动画结束的时候判定伤害

                                OnShoot();
                                break;
                            default:
                                SetAnim("gongji");
                                break;
                        }

                        isAtt = true;
                    }
                    else
                    {
                        // The timer advances only on frames where no attack starts, including
                        // while a swing is playing.
                        time += Time.deltaTime;
                    }
                }
            }



            // 受击恢复
            if (SJHD)
            {
                // While still hard, recovery waits and counts hardTime down; once the hard state
                // ends, the walk loop resumes and the request is cleared.
                if (isHard)
                {
                    if (hardTime <= 0)
                    {
                        isHard = false;
                    }
                    else
                    {
                        hardTime -= Time.deltaTime;
                    }
                }
                else
                {
                    SetAnim("yidong");
                    SJHD = false;
                }
            }


            // 受击时
            else if (isHard && Hard <= 0)
            {
                if (hardTime <= 0)
                {
                    isHard = false;
                }
                else
                {
                    hardTime -= Time.deltaTime;
                }
            }


            if (anim_sj_MR != null && anim_MR != null)
            {
                // 怪物往要塞移动层数改变
                int _layerOrder = Tools.LayerNum(transform.position.y);

                anim_MR.sortingOrder = _layerOrder - 5;
                anim_sj_MR.sortingOrder = anim_MR.sortingOrder + 1;


                // 怪物越往前面越大，符合视觉
                if (hero != null)
                {
                    if (transform.parent != hero.EnemeyPos)
                    {
                        transform.localScale = Vector3.one * (1 + ((_layerOrder + 50) * 0.0002f));
                    }
                }
                else
                {
                    transform.localScale = Vector3.one * (1 + ((_layerOrder + 50) * 0.0002f));
                }
            }


            // 获取到可对话英雄
            if (hero == null)
            {
                // Picks the first occupied slot in row-major order: [0,0], [0,1], [0,2], [1,0],
                // [1,1], [1,2]. The return also skips the rest of this frame's Update, so the
                // DiePos and health checks wait a frame.
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (Variable.rowHero[i, j] != null)
                        {
                            hero = Variable.rowHero[i, j];

                            return;
                        }


                        // 那就不打了
                        if (i == 1 && j == 2 && Variable.rowHero[i, j] == null)
                        {
                            // With all six slots empty the enemy removes itself through Close
                            // instead of idling.
                            Close();

                            Log.W_Red("异常处理");
                            return;
                        }

                    }
                }
            }
        }


        // 死亡坐标
        if (!CompareTag("EnemyDie") && gameObject.activeSelf)
        {
            // Recording stops once OnAttDie tags the enemy "EnemyDie", so DiePos stays at the
            // position where it was killed.
            DiePos = transform.position;
        }

        // 位置修正
        if (!isDie)
        {
            // An enemy that has no health or an empty bar, yet was never flagged dead, is returned
            // to the pool directly.
            if (GWHP <= 0 || HP_0.value == 0)
            {
                if (gameObject.activeSelf)
                {
                    ZXResourceManager.Instance.DespawnObj(gameObject);
                    Log.E("异常处理");
                }
            }
        }

    }


    // 移动0
    private void MoveLeft()
    {
        // Uses the per-profession speed, unlike the fixed 5 units per second of the entry band.
        transform.Translate(Vector2.left * Time.deltaTime * speed);
    }


    // 移动1
    private void Move()
    {
        // 一排直接就打
        if (firstLine)
        {
            // 第一排中间有敌人 且会进攻移动
            if (Variable.rowHero[0, pathNum] != null && isMove)
            {
                // 获取到要塞的位置提供移动
                if (transform.position.x > Variable.rowHero[0, pathNum].EnemeyPos.position.x)
                {
                    hero = Variable.rowHero[0, pathNum];

                    dir = (hero.EnemeyPos.position - transform.position).normalized;

                    transform.Translate(dir.normalized * Time.deltaTime * speed);
                }
                else
                {
                    // isMove is cleared, so this enemy stops path-finding until OnAttack or JT
                    // sets it again.
                    isMove = false;

                    // 进行攻击
                    if (hero != null)
                    {
                        transform.parent = hero.EnemeyPos;
                        isATT = true;
                    }
                    // 不攻击了
                    else
                    {
                        // With no target remembered, isMove is restored so the next frame searches
                        // again.
                        isMove = true;

                        isATT = false;
                    }
                    // 赋值0
                    dir = Vector2.zero;
                }
            }
            // 这队没人
            else if (isMove && Variable.rowHero[0, pathNum] == null)
            {


                // 行优先级，当不是第二行时转移到下一个位置
                if (pathNum != 2)
                {
                    // 攻击非本行的第一个单位
                    if (Variable.rowHero[0, 0] != null)
                    {
                        MoveTo(Variable.rowHero[0, 0]);
                        hero = Variable.rowHero[0, 0];
                    }
                    // 攻击非本行的第二个单位
                    else if (Variable.rowHero[0, 1] != null)
                    {
                        MoveTo(Variable.rowHero[0, 1]);
                        hero = Variable.rowHero[0, 1];
                    }
                    // 攻击非本行的第三个单位
                    else if (Variable.rowHero[0, 2] != null)
                    {
                        MoveTo(Variable.rowHero[0, 2]);
                        hero = Variable.rowHero[0, 2];
                    }
                    // 上面都没人，再打下一行
                    else
                    {
                        // With the whole front row empty the enemy switches to row 1 and
                        // re-derives its column from y: above 0.5 gives 0, below -1.5 gives 2,
                        // otherwise 1. For example, y = -0.7 gives column 1.
                        firstLine = false;

                        if (transform.position.y > 0.5f)
                        {
                            pathNum = 0;
                        }
                        else if (transform.position.y < -1.5f)
                        {
                            pathNum = 2;
                        }
                        else
                        {
                            pathNum = 1;
                        }
                    }
                }
                // 打下一行,都没人的情况处理
                else
                {
                    // 攻击非本行的第一个单位
                    if (Variable.rowHero[0, 1] != null)
                    {
                        MoveTo(Variable.rowHero[0, 1]);
                        hero = Variable.rowHero[0, 1];

                    }
                    // 攻击非本行的第二个单位
                    else if (Variable.rowHero[0, 0] != null)
                    {
                        MoveTo(Variable.rowHero[0, 0]);
                        hero = Variable.rowHero[0, 0];
                    }
                    // 上面都没人，再打下一行
                    else
                    {
                        firstLine = false;

                        if (transform.position.y > 0.5f)
                        {
                            pathNum = 0;
                        }
                        else if (transform.position.y < -1.5f)
                        {
                            pathNum = 2;
                        }
                        else
                        {
                            pathNum = 1;
                        }
                    }
                }
            }
            else
            {
                // Reached on the front row when isMove is false. Setting it back to true lets the
                // next frame run the path logic again.
                Log.E("这里好像有个BUG，不知道是测试还是点的太快或者别的什么");
                isMove = true;
            }
        }
        // 二排
        else
        {
            if (Variable.rowHero[1, pathNum] != null && isMove)
            {
                // 获取到要塞的位置提供移动
                if (transform.position.x > Variable.rowHero[1, pathNum].EnemeyPos.position.x)
                {
                    hero = Variable.rowHero[1, pathNum];

                    dir = (hero.EnemeyPos.position - transform.position).normalized;

                    transform.Translate(dir.normalized * Time.deltaTime * speed);
                }
                else
                {
                    isMove = false;

                    // 进行攻击
                    transform.parent = hero.EnemeyPos;
                    isATT = true;

                    dir = Vector2.zero;
                }
            }
            // 这队没人
            else if (isMove && Variable.rowHero[1, pathNum] == null)
            {
                // 行优先级，当不是第二行时转移到下一个位置
                if (pathNum != 2)
                {
                    // 攻击非本行的第一个单位
                    if (Variable.rowHero[1, 0] != null)
                    {
                        MoveTo(Variable.rowHero[1, 0]);
                        hero = Variable.rowHero[1, 0];
                    }
                    // 攻击非本行的第二个单位
                    else if (Variable.rowHero[1, 1] != null)
                    {
                        MoveTo(Variable.rowHero[1, 1]);
                        hero = Variable.rowHero[1, 1];
                    }
                    // 攻击非本行的第三个单位
                    else if (Variable.rowHero[1, 2] != null)
                    {
                        MoveTo(Variable.rowHero[1, 2]);
                        hero = Variable.rowHero[1, 2];
                    }
                    // 上面都没人，再打下一行
                    else
                    {
                        // From columns 0 or 1 an empty back row returns to row 0 and keeps the
                        // current pathNum. From column 2 it also recomputes pathNum from y, as
                        // below.
                        firstLine = true;
                    }
                }
                // 打下一行,都没人的情况处理
                else
                {
                    // 攻击非本行的第一个单位
                    if (Variable.rowHero[1, 1] != null)
                    {
                        MoveTo(Variable.rowHero[1, 1]);
                        hero = Variable.rowHero[1, 1];
                    }
                    // 攻击非本行的第二个单位
                    else if(Variable.rowHero[1, 0] != null)
                    {
                        MoveTo(Variable.rowHero[1, 0]);
                        hero = Variable.rowHero[1, 0];
                    }
                    // 上面都没人，再打下一行
                    else
                    {
                        firstLine = true;

                        if (transform.position.y > 0.5f)
                        {
                            pathNum = 0;
                        }
                        else if (transform.position.y < -1.5f)
                        {
                            pathNum = 2;
                        }
                        else
                        {
                            pathNum = 1;
                        }
                    }
                }
            }
            else
            {
                // Back-row counterpart: a false isMove is reset so that movement resumes on the
                // next frame.
                isMove = true;
            }
        }

    }

    /// <summary>
    /// Arrival needs the enemy within 0.1 of the target's EnemeyPos on both x and y. Until then it
    /// steps along the normalized direction at its own speed, and on arrival it parents to that
    /// point and enters attack mode.
    /// </summary>
    private void MoveTo(Hero h)
    {
        
        // 进行攻击
        if (Mathf.Abs(h.EnemeyPos.position.x - transform.position.x) >= 0.1f || Mathf.Abs(h.EnemeyPos.position.y - transform.position.y) >= 0.1f)
        {
            dir = (h.EnemeyPos.position - transform.position).normalized;

            transform.Translate(dir.normalized * Time.deltaTime * speed);
        }
        else
        {
            transform.parent = h.EnemeyPos;
            isATT = true;

            dir = Vector2.zero;
        }
    }


    // 攻击判定
    private void OnAttack()
    {
        // Damage is GWAZZ reduced by XRV; for example, 100 with XRV 0.3 deals 70. hero.OnHurt's
        // return value decides whether the target died. If it did, the enemy walks again, drops
        // the target, returns to its spawn parent and resets the timer to asp, so it can strike a
        // new target as soon as it engages.
        try
        {
            if (hero != null)
            {
                // 对英雄造成伤害时需要分段计算

                double heroHP = hero.OnHurt(GWAZZ * (1f - XRV), (int)ec.prof);

                SetAnim("yidong");

                time = 0;
                if (heroHP <= 0)
                {
                    SetAnim("yidong");
                    isMove = true;
                    time = ec.asp;
                    hero = null;
                    transform.parent = parent;
                    isATT = false;
                }


                isAtt = false;
            }
            else
            {
                SetAnim("yidong");
            }
        }
        catch (Exception ex)
        {
            // On failure the enemy returns to walking and leaves attack mode before rethrowing, so
            // it is not stuck holding the attack state.
            Log.E("敌人攻击错误：" + ex);
            SetAnim("yidong");

            isATT = false;

            throw;
        }
            

    }


    // 移动
    private void ShooterMove()
    {
        // Archers never approach a hero slot. They slide horizontally toward their parent's x
        // until their local x drops below 0.01, then stop there in attack mode.
        if (transform.localPosition.x >= 0.01f)
        {

            dir = (new Vector2(1, 0) * (parent.position.x - transform.position.x)).normalized;

            

            transform.Translate(dir.normalized * Time.deltaTime * speed);
        }
        else
        {
            // 暂停移动
            isMove = false;
            isAtt = false;
            isATT = true;
        }

    }

    /// <summary>
    /// Chooses a target on the archer's current row. If one is found, the archer becomes a child of
    /// that hero's EnemeyPos and plays the attack; the damage itself comes later from the Spine
    /// event and the arrow tween.
    /// </summary>
    private void OnShoot()
    {
        // 同排射击
        if (firstLine)
        {
            // 射击
            OnShoot(0);

        }
        // 不同排射击
        else
        {
            // 射击
            OnShoot(1);
        }

        if (hero != null)
        {
            transform.parent = hero.EnemeyPos;

            SetAnim("gongji");
        }

    }





    /// <summary>
    /// Column preference is the archer's own pathNum, then 0, 1, 2. An empty row 0 falls through to
    /// row 1 if no target is remembered. An empty row 1 clears the target and returns to row 0 for
    /// the next shot.
    /// </summary>
    private void OnShoot(int hang)
    {
        // 寻找英雄所在行，pathNum为敌人所在行
        if (Variable.rowHero[hang, pathNum] != null)
        {
            hero = Variable.rowHero[hang, pathNum];
        }
        else if (Variable.rowHero[hang, 0] != null)
        {
            hero = Variable.rowHero[hang, 0];
        }
        else if (Variable.rowHero[hang, 1] != null)
        {
            hero = Variable.rowHero[hang, 1];
        }
        else if (Variable.rowHero[hang, 2] != null)
        {
            hero = Variable.rowHero[hang, 2];
        }
        else
        {
            firstLine = false;

            if (hang == 0 && hero == null)
            {
                OnShoot(1);

                return;
            }
            else if (hang == 1)
            {
                hero = null;

                firstLine = true;
            }
        }
    }


    // 射击
    private void ShootArrow()
    {
        // Works only while a shot is in progress, so stray Spine events outside an attack spawn
        // nothing.
        if (isAtt)
        {
            // The arrow is parented to the enemy with a muzzle offset and a scale that differ
            // between dogface and boss skeletons.
            GameObject arrow = ZXResourceManager.Instance.SpawnObj("Arrow_Enemy");

            if (ec.enemyType == EnumType.EnemyType.dogface)
            {
                arrow.transform.localScale = Vector3.one;

            }
            else
            {
                arrow.transform.localScale = Vector3.one * 1.2f;

            }

            arrow.transform.parent = transform;

            if (ec.enemyType == EnumType.EnemyType.dogface)
            {
                arrow.transform.localPosition = new Vector3(-1.146f, 0.846f);
            }
            else
            {
                arrow.transform.localPosition = new Vector3(-0.578f, 0.905f);
            }


            if (hero != null)
            {
                // The aim point is 0.5 above the hero's origin. Axis tilts the arrow only when the
                // height gap exceeds 1 unit; otherwise the z rotation stays at -180.
                Vector3 pos = new Vector2(hero.transform.position.x, hero.transform.position.y + 0.5f);

                Vector3 toHero = pos - arrow.transform.position;


                int Axis = 0;

                // 箭的角度需要旋转—— 高差1以上角度为3
                if (arrow.transform.position.y - pos.y > 1)
                {
                    Axis = -1;
                }
                else if (arrow.transform.position.y - pos.y < -1)
                {
                    Axis = 1;
                }
                else
                {
                    Axis = 0;
                }

                arrow.transform.rotation = Quaternion.Euler(Vector3.forward * -(180 - Vector3.Angle(arrow.transform.forward, toHero) * Axis));

                

                // Flight lasts 0.3 seconds. When it lands, the arrow is despawned and damage goes
                // to whatever hero is stored at that moment, which may differ from the hero aimed
                // at. Then the timer restarts and the archer walks again.
                arrow.transform.DOMove(pos, 0.3f).onComplete = () =>
                {


                    ZXResourceManager.Instance.DespawnObj(arrow);

                    SetAnim(null);

                    if (hero != null)
                    {
                        hero.OnHurt(GWAZZ * (1f - XRV), (int)ec.prof);

                        if (hero.HP <= 0)
                        {
                            hero = null;
                            transform.parent = parent;
                        }
                    }

                    time = 0;
                    isAtt = false;

                    // 播完动画恢复移动
                    
                    SetAnim("yidong");

                };

            }
        }
    }


    // 移动方法,当前坐标
    // time代表Update时间的差异
    // 敌人非坐标移动


    /// <summary>
    /// 计算移动后的位置
    /// </summary>
    /// <param name="time">速度</param>
    /// <param name="BUSHIGONAJIANG">true为响马，false为弓将</param>
    /// <param name="isArcher">是否为弓兵，可以无视BUSHIGONAJIANG，将时间传为0即可，添加一个isArcher来判定是否自动升高</param>
    /// <returns></returns>
    public Vector3 MovePos(float time, bool BUSHIGONAJIANG, bool isArcher)
    {
        if (z == 0 && hero != null)
        {
            // z is cached from the hero's first grandchild the first time a target exists.
            // EnemyInit does not reset it, so it carries over between spawns.
            z = hero.transform.GetChild(0).GetChild(0).position.z;
        }


        // 不是弓将则进入人物中心

        Transform range;

        if (BUSHIGONAJIANG)
        {
            range = HeroPos;
        }
        else
        {
            range = anim.transform;
        }



        // 移动与否
        if (isMove)
        {
            // 弓兵跑到最后不停的射要塞，而且z值要和英雄的一样
            switch (ec.prof)
            {
                case EnumType.ProfType.Archer:
                    if (hero != null)
                    {
                        // 往英雄方向移动

                        if (transform.localPosition.x >= 0.01f)
                        {
                            pos = dir.normalized * time * speed;

                            pos = new Vector3(range.position.x + pos.x, range.position.y + pos.y, z);

                            // 超过英雄的位置则重回原处
                            if (transform.localPosition.x < 0.01f)
                            {
                                pos = new Vector3(range.position.x, range.position.y, z);
                            }
                        }
                        // 方位达到直接面对
                        else
                        {
                            pos = new Vector3(range.position.x, range.position.y, z);
                        }
                    }
                    break;
                default:

                    if (hero != null)
                    {
                        // 移动
                        if (dir != Vector2.zero)
                        {
                            pos = dir.normalized * time * speed;

                            pos = new Vector3(range.position.x + pos.x, range.position.y + pos.y, z);
                        }
                        // 极限,面对着英雄时
                        else
                        {
                            // A moving enemy with no direction is assumed to be heading straight
                            // left.
                            pos = new Vector2(-1, 0) * time * speed;

                            pos = new Vector3(range.position.x + pos.x, range.position.y, z);
                        }
                        // 战士需要一个偏移量，不然运动会位置不对
                        if (BUSHIGONAJIANG)
                        {
                            if (pos.x < hero.transform.position.x + 0.1f)
                            {
                                pos = new Vector3(range.position.x, range.position.y, z);
                            }
                        }
                        // 响马不需要
                        else
                        {
                            if (pos.x < hero.HeroPos.position.x + 0.1f)
                            {
                                pos = new Vector3(range.position.x, range.position.y, z);
                            }
                        }
                        
                    }
                    else
                    {
                        pos = new Vector3(range.position.x, range.position.y, z);
                    }
                    break;
            }

        }
        else
        {
            pos = new Vector3(range.position.x, range.position.y, z);
        }

        // 修正y値
        if (isArcher)
        {
            pos = new Vector3(pos.x, pos.y + 0.5f, z);
        }

        if (gameObject.activeSelf)
        {
            return pos;
        }
        else
        {
            return DiePos;
        }
    }

    // 受击后自我扣血
    public void OnHurt(double hurt, Hero h)
    {
        // Hits from heroes subtract that hero's Hard from this enemy's Hard and add 1% of it to
        // hardTime. The enemy becomes hard only while its Hard stays positive.
        if (h != null)
        {
            Hard -= h.Hard;
            hardTime += h.Hard * 0.01f;
            if (Hard > 0)
            {
                isHard = true;
            }
        }




        // 防止转攻击状态播放了受击动画还在攻击，导致有时属于受击动画播放完成后回到转移动画的bug
        if (state != "gongji")
        {
            SetAnim("shouji");
        }

        // Health can go negative here; the kill decision is made by callers comparing AllHurt with
        // HPMax, or GWHP with the incoming damage.
        GWHP -= hurt;

        UICombat.Ins.TextAnim(new Vector3(HP_Pos.position.x, HP_Pos.position.y + 0.1f, HP_Pos.position.z), hurt.DoubleToAa(), false, EnumType.IColor.r);

        switch (ec.enemyType)
        {
           case EnumType.EnemyType.dogface:
                // Only dogfaces can receive on-hit effects, and only the first flag set among
                // isMB, isJT and isXR is rolled. Random.Range(0, 100) yields 0 to 99, so a chance
                // of 30 succeeds on 31 of 100 rolls.
                HP_0.value = (float)(GWHP / HPMax);

                // 多停
                if (h != null)
                {
                    // 眩晕
                    if (h.isMB)
                    {
                        if (UnityEngine.Random.Range(0, 100) <= h.MBPro)
                        {
                            MB(h.MBTime);
                        }
                    }
                    else if (h.isJT)
                    {
                        if (UnityEngine.Random.Range(0, 100) <= h.JTPro)
                        {
                            JT(h.JTM);
                        }
                    }
                    else if (h.isXR)
                    {
                        if (UnityEngine.Random.Range(0, 100) <= h.XRPro)
                        {
                            XRV = h.XRV;
                        }
                    }
                }

                break;
            case EnumType.EnemyType.boss:
                // The upper bar drains first. With HPMax 1000 and GWHP 800, HP_1 is 300 / 500 =
                // 0.6. At GWHP 300, HP_0 is 300 / 500 = 0.6 and HP_1 is 0.
                if (GWHP - HPMax * 0.5 > 0)
                {
                    HP_1.value = (float)((GWHP - HPMax * 0.5) / (HPMax * 0.5));
                }
                else
                {
                    HP_0.value = (float)(GWHP / (HPMax * 0.5));
                    HP_1.value = 0;
                }
                break;
        }

    }


    // 受击后自我扣血
    public void OnAttDie(double hurt)
    {
        // The "EnemyDie" tag freezes DiePos and takes the enemy out of "Enemy" checks. The damage
        // text uses the live anchor while active and DiePos otherwise.
        tag = "EnemyDie";

        

        if (gameObject.activeSelf)
        {
            if (UICombat.Ins != null)
                UICombat.Ins.TextAnim(new Vector3(HP_Pos.position.x, HP_Pos.position.y + 0.1f, HP_Pos.position.z), hurt.DoubleToAa(), false, EnumType.IColor.r);
        }
        else
        {
            if (UICombat.Ins != null)
                UICombat.Ins.TextAnim(DiePos, hurt.DoubleToAa(), false, EnumType.IColor.r);

        }

        // Health is forced to exactly zero so that DiaoLuo's GWHP check passes.
        GWHP = 0; 


        switch (ec.enemyType)
        {
            case EnumType.EnemyType.dogface:
                HP_0.value = 0;
                break;
            case EnumType.EnemyType.boss:
                HP_0.value = 0;
                HP_1.value = 0;
                break;
            default:
                break;
        }

        DiaoLuo();
    }

    /// <summary>
    /// Cleared in SetEnemy. While it is true, the end of the death animation leaves the object in
    /// place instead of despawning it.
    /// </summary>
    private bool isSetDespawnObj;

    /// <summary>
    /// Despawning disables the object, so an enemy removed without going through OnAttDie still
    /// settles its rewards here when its health is gone.
    /// </summary>
    private void OnDisable()
    {
        // 消失时掉落
        if (ec != null)
        {
            DiaoLuo();
        }
    }


    /// <summary>
    /// Runs at most once per spawn and only at zero health. It leaves the kill list, pays level
    /// progress when NowLevel matches Data.nowLevel, counts the kill, and grants gold. Progress and
    /// gold apply only in combat.
    /// </summary>
    private void DiaoLuo()
    {
        if (!isOne)
        {
            if (GWHP <= 0)
            {
                // The hit reaction plays here; its End handler then switches to the death
                // animation, whose end despawns the corpse.
                SetAnim("shouji");


                n++;

                isOne = true;
                CombatManager.Ins.enemyList.Remove(this);

                if (Variable.IsCombat)
                {
                    // 需要匹配大关卡
                    if (NowLevel == Data.nowLevel)
                    {
                        if (ec.enemyType == EnumType.EnemyType.boss)
                        {
                            // 重生后
                            if (Data.occupyNumber >= Data.rebirthMaxOccupyNumber)
                            {
                                // After rebirth, boss rewards and progress apply only when
                                // Data.nowLevel equals nowLevelOnNumber. SCID[0] "4" gives the
                                // equipment box. "3" gives the shard box, but at exactly the
                                // rebirth occupy cap only when the level exceeds rebirthMaxlevel.
                                if (Data.nowLevel == Data.nowLevelOnNumber)
                                {
                                    if (ec.SCID[0] == "4")
                                    {
                                        BossAwardBox();
                                    }
                                    else if (ec.SCID[0] == "3")
                                    {
                                        if (Data.occupyNumber == Data.rebirthMaxOccupyNumber)
                                        {
                                            if (Data.nowLevel > Data.rebirthMaxlevel)
                                            {
                                                BossAwardSWBox();
                                            }
                                        }
                                        else
                                        {
                                            BossAwardSWBox();
                                        }
                                        
                                    }

                                    // 进度条
                                    UICombat.Ins.nowBoss += 1;

                                    // Boss战进度条
                                    UICombat.Ins.UpdateLevelSlider();


                                    // 重生后不限次数
                                    CombatManager.Ins.DespawnEnemy();
                                }
                            }
                            // 重生前
                            else
                            {
                                // Before rebirth the equipment box is gated by the BossAward
                                // probability roll, and only for SCID[0] "4"; progress is updated
                                // either way.
                                if (BossAward())
                                {
                                    if (ec.SCID[0] == "4")
                                    {
                                        BossAwardBox();
                                    }
                                }

                                // 进度条
                                UICombat.Ins.nowBoss += 1;

                                // Boss战进度条
                                UICombat.Ins.UpdateLevelSlider();


                                CombatManager.Ins.DespawnEnemy();

                            }




                        }
                        else
                        {
                            // 击杀敌人进度条
                            UICombat.Ins.nowKills ++;
                            // Boss战进度条
                            UICombat.Ins.UpdateLevelSlider();
                        }
                    }

                    Data.AllKills++;

                    CombatManager.Ins.OpenNextLevelImage();

                    // 引导不用飘字
                    if (UICombat.Ins.mask.activeSelf)
                    {
                        // While the UICombat mask is shown, gold is added directly as the base
                        // JGnum with no popup. Otherwise the popup shows JGnum scaled by
                        // buffAdd[0] × AddJGPro.
                        Goods.AddJG(ec.JGnum);

                        // 更新金币
                        UIManager.Ins.UpdateJG();

                    }
                    else
                    {
                        JGAnimtion _jgAnimtion = ZXResourceManager.Instance.SpawnObj("JGAnim").GetComponent<JGAnimtion>();

                        _jgAnimtion.transform.localScale = Vector3.zero;
                        // The popup starts at zero scale under a fixed UICombat child path, at the
                        // corpse position or DiePos.
                        _jgAnimtion.transform.SetParent(UICombat.Ins.transform.GetChild(2).GetChild(6));

                        if (gameObject.activeSelf)
                        {
                            _jgAnimtion.Show(transform.position, ec.JGnum * (Variable.buffAdd[0] * Variable.AddJGPro));
                        }
                        else
                        {
                            _jgAnimtion.Show(DiePos, ec.JGnum * (Variable.buffAdd[0] * Variable.AddJGPro));
                        }
                    }
                }
            }
        }



    }

    // Boss装备箱
    private void BossAwardBox()
    {
        // Only one box may exist, detected through the "BossBox" tag, so the spawned prefab must
        // carry that tag for this guard to work.
        if (GameObject.FindGameObjectsWithTag("BossBox").Length > 0)
        {
            Log.W("Boss宝箱只允许存在一个");
            return;
        }
        
        // Combat buttons stay disabled until the box is clicked. The box grows from zero scale
        // over 0.4 seconds while it bounces 1.5 up and back, 0.3 seconds each way.
        UICombat.Ins.Btn_OnOrOff(false);
        GameObject go = ZXResourceManager.Instance.SpawnObj("BossAwardBox");

        go.transform.SetParent(UICombat.Ins.transform.GetChild(0));

        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.zero;

        go.transform.DOScale(Vector3.one, 0.4f);

        go.transform.DOMove(Vector2.up * 1.5f, 0.3f).onComplete = () =>
        {
            go.transform.DOMove(Vector2.zero, 0.3f).onComplete = () =>
            {
                if (Data.GuidanceID == 2)
                {
                    // In guidance step 2 the prompt opens only after the bounce has landed.
                    POPGuidance.Ins.G_2_51();

                }
            };
        };


        // 添加委托
        Button _button = go.GetComponent<Button>();
        // The pooled box keeps listeners from earlier spawns, so they are cleared before this
        // enemy's click handler is attached.
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(() =>
        {
            UICombat.Ins.Btn_OnOrOff(true);

            // Boss战掉落后进行场景切换

            Data.nextLvIsOn = true;


            // 弹一个领取界面
            ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);

            // 随机掉落装备

            Log.E("Boss掉落 读表");

            // Opens the award window and flags the next level; guidance step 2 also closes its
            // prompt and grants equipment "101".
            POPAward.Ins.Play("2", "4", true);


            ZXResourceManager.Instance.DespawnObj(go);

            if (Data.GuidanceID == 2)
            {
                POPGuidance.Ins.CloseG(true);

                // 强制送一把小城装
                Goods.AddEquip("101");
            }
                
        });
    }

    private void BossAwardSWBox()
    {
        if (GameObject.FindGameObjectsWithTag("BossBox").Length > 0)
        {
            Log.W("Boss宝箱只允许存在一个");
            return;
        }

        UICombat.Ins.Btn_OnOrOff(false);

        // 加碎片
        Goods.AddSW(int.Parse(ec.SCID[1]));

        

        GameObject go = ZXResourceManager.Instance.SpawnObj("BossAwardBox");

        go.transform.SetParent(UICombat.Ins.transform.GetChild(0));

        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.zero;

        go.transform.DOScale(Vector3.one, 0.4f);

        go.transform.DOMove(Vector2.up * 1.5f, 0.3f).onComplete = () =>
        {
            go.transform.DOMove(Vector2.zero, 0.3f);
        };
        
        // 添加委托
        Button _button = go.GetComponent<Button>();
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(() =>
        {
            UICombat.Ins.Btn_OnOrOff(true);


            // Boss战掉落后进行场景切换

            Data.nextLvIsOn = true;

            // 弹一个领取界面
            ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);

            Log.E("Boss掉落 读表");

            // ec.SCID[1] is read at click time from whatever ec this enemy holds then.
            POPAward.Ins.Play("3", ec.SCID[1]);

            ZXResourceManager.Instance.DespawnObj(go);

            if (Data.GuidanceID == 2)
            {
                POPGuidance.Ins.CloseG(true);

                // 强制送一把小城装
                Goods.AddEquip("101");
            }
                

        });

    }


    /// <summary>
    /// 攻击后的动作
    /// Enemy击打死的要留下，减速的也要留下
    /// </summary>
    /// <param name="skill">技能</param>
    private void OnTriggerEnter2D(Collider2D skill)
    {
        // 队长的技能加速度
        if (skill.CompareTag("Skill"))
        {
            // 当怪物还活着
            if ((CompareTag("Enemy") || CompareTag("NotEnemy") && transform.position.x < CombatManager.Ins.Apos.x))
            {
                // 处理积怪判定
                switch (skill.name)
                {
                    // Skills are dispatched by the collider's exact GameObject name; unlisted
                    // names do nothing. A target is eligible if it is tagged "Enemy", or tagged
                    // "NotEnemy" and already left of Apos.x, because && binds tighter than ||.
                    case "Skill_0":
                        Skill_0(skill);
                        break;
                    case "Skill_1":
                        Skill_1(skill);
                        break;
                    case "Skill_7":
                        Skill_7(skill);
                        break;
                    case "Skill_3":
                        Skill_3(skill);
                        break;
                    case "Skill_6":
                        Skill_6(skill);
                        break;
                    case "Skill_9":
                        Skill_9(skill);
                        break;
                    case "Skill_2":
                        Skill_2(skill);
                        break;
                    case "Skill_5":
                        Skill_5(skill);
                        break;
                    case "Skill_8":
                        Skill_8(skill);
                        break;
                    case "Skill_11":
                        Skill_11(skill);
                        break;
                    case "Skill_10":
                        Skill_10(skill);
                        break;


                    // 光环
                    case "Skill_14":
                        Skill_14(skill);
                        break;
                    case "Skill_15":
                        Skill_15(skill);
                        break;
                    case "Skill_17":
                        Skill_17(skill);
                        break;




                    case "120":
                        Att120(skill);
                        break;
                    case "121":
                        Att121(skill);
                        break;
                    case "122":
                        Att122(skill);
                        break;
                    default:
                        break;

                }
                

            }
        }
    }

    private void Att120(Collider2D skill)
    {
        // Hits enemies within h.ScopeM of h.E's position. For other enemies damage accumulates in
        // AllHurt; with HPMax 500 and AllHurt 420, a 100 hit reaches 520 and kills. When this
        // enemy is h.E itself, GWHP decides instead and AllHurt is untouched.
        Hero h = skill.transform.parent.GetComponent<Hero>();
        if (Vector3.Magnitude(transform.position - h.E.transform.position) <= h.ScopeM)
        {
            double hurt = h.GetHurt(this);

            // 被击杀的不用判定
            if (this != h.E)
            {
                // 击杀的伤害需要额外判定
                AllHurt += hurt;

                // 被击杀用AllHurt判定
                if (AllHurt >= HPMax)
                {
                    isDie = true;

                    tag = "NotEnemy";
                    OnAttDie(hurt);
                }
                else
                {
                    OnHurt(hurt, h);
                }
            }
            // 导弹自己不用判定
            else
            {
                // 用GWHP计算击杀自己的队长的导弹
                if (GWHP - hurt <= 0)
                {
                    OnAttDie(hurt);
                }
                else
                {
                    OnHurt(hurt, h);
                }
            }


            // 天涯海角，受击动画
            SetAnimSJ("_07");
        }
    }

    // 直线
    private void Att121(Collider2D skill)
    {
        Hero h = skill.transform.parent.GetComponent<Hero>();
        // Line strike: the target must be within 0.5 vertically and under 3 horizontally of h.E's
        // position.
        if (Mathf.Abs(transform.position.y - h.E.transform.position.y) < 0.5f)
        {
            if (Mathf.Abs(transform.position.x - h.E.transform.position.x) < 3)
            {
                double hurt = h.GetHurt(this);

                // 被击杀的不用判定
                if (this != h.E)
                {
                    // 击杀的伤害需要额外判定
                    AllHurt += hurt;

                    if (AllHurt >= HPMax)
                    {
                        isDie = true;

                        tag = "NotEnemy";
                        OnAttDie(hurt);
                    }
                    else
                    {
                        OnHurt(hurt, h);
                    }
                }
                // 导弹自己不用判定
                else
                {
                    // 用GWHP计算击杀自己的队长的导弹
                    if (GWHP - hurt <= 0)
                    {
                        OnAttDie(hurt);
                    }
                    else
                    {
                        OnHurt(hurt, h);
                    }
                }



                // 天涯海角，受击动画
                SetAnimSJ("_07");
            }
        }
    }

    private void Att122(Collider2D skill)
    {
        Hero h = skill.transform.parent.GetComponent<Hero>();
        // No range test: every eligible enemy the collider touches is hit, with the same kill
        // rules as Att120.
        double hurt = h.GetHurt(this);

        // 被击杀的不用判定
        if (this != h.E)
        {
            // 击杀的伤害需要额外判定
            AllHurt += hurt;

            if (AllHurt >= HPMax)
            {
                isDie = true;

                tag = "NotEnemy";
                OnAttDie(hurt);
            }
            else
            {
                OnHurt(hurt, h);
            }
        }
        // 导弹自己不用判定
        else
        {
            // 用GWHP计算击杀自己的队长的导弹
            if (GWHP - hurt <= 0)
            {
                OnAttDie(hurt);
            }
            else
            {
                OnHurt(hurt, h);
            }
        }


        // 天涯海角，受击动画
        SetAnimSJ("_07");
    }

    /// <summary>
    /// 助威炮
    /// </summary>
    /// <param name="skill"></param>
    private void Skill_0(Collider2D skill)
    {
        Skill_0 s = skill.GetComponent<Skill_0>();
        // Rows are y bands shared by several skills: path 0 is y ≥ -0.36, path 1 is -2.04 < y <
        // -0.36, path 2 is y ≤ -2.04. For example, y = -1 is hit only by path 1.
        switch (s.path)
        {
            // 当第一行
            case 0:
                if (transform.position.y >= -0.36f)
                {
                    SkillHurt(s);
                }
                break;
            // 当第二行
            case 1:
                if (transform.position.y > -2.04f)
                {
                    if (transform.position.y < -0.36f)
                    {
                        SkillHurt(s);
                    }
                }
                
                break;
            // 当第三行
            case 2:
                if (transform.position.y <= -2.04f)
                {
                    SkillHurt(s);
                }
                break;
            default:
                break;

        }

    }


    /// <summary>
    /// Shared damage step for Skill_0. It passes no hero, so no Hard change or on-hit effect
    /// applies.
    /// </summary>
    private void SkillHurt(Skill_0 s)
    {

        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";
            OnAttDie(s.Hurt);

        }
        else
        {
            OnHurt(s.Hurt, null);
        }


        // 天涯海角，受击动画
        SetAnimSJ("01");
    }
    // 岳家枪法，仅第二行范围打击
    private void Skill_1(Collider2D skill)
    {
        // The damage component sits on the collider's parent. Only enemies below -0.36, bands 1
        // and 2, are hit.
        Skill_1 s = skill.transform.parent.GetComponent<Skill_1>();

        if (transform.position.y < -0.36f)
        {
            AllHurt += s.Hurt;

            if (AllHurt >= HPMax)
            {
                isDie = true;

                tag = "NotEnemy";
                OnAttDie(s.Hurt);

            }
            else
            {
                OnHurt(s.Hurt, null);
            }


            // 天涯海角，受击动画
            SetAnimSJ("04");
        }
    }

    private void Skill_7(Collider2D skill)
    {
        // Hits every eligible enemy it touches, with no band test.
        Skill_7 s = skill.GetComponent<Skill_7>();

        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);
        }


        // 天涯海角，受击动画
        SetAnimSJ("04");
    }

    // 蓄力偷袭
    private void Skill_3(Collider2D skill)
    {
        // Covers bands 0 and 1 and skips enemies at or below -2.04.
        if (transform.position.y > -2.04f)
        {
            Skill_3 s = skill.GetComponent<Skill_3>();


            // 击杀算法
            AllHurt += s.Hurt;

            if (AllHurt >= HPMax)
            {
                isDie = true;

                tag = "NotEnemy";

                OnAttDie(s.Hurt);
            }
            else
            {
                OnHurt(s.Hurt, null);

            }

            

            // 天涯海角，受击动画
            SetAnimSJ("05");
        }
    }
    // 奋力吸引
    private void Skill_6(Collider2D skill)
    {
        // Unconditional hit using the shared kill rule: a kill when AllHurt reaches HPMax,
        // otherwise ordinary damage.
        Skill_6 s = skill.GetComponent<Skill_6>();


        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);

        }

        

        // 天涯海角，受击动画
        SetAnimSJ("06");
    }



    /// <summary>
    /// Surviving non-boss enemies are also stunned for s.time seconds through MB.
    /// </summary>
    private void Skill_9(Collider2D skill)
    {
        Skill_9 s = skill.GetComponent<Skill_9>();

        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {

            OnHurt(s.Hurt, null);

            // 可以被眩晕

            if (ec.enemyType != EnumType.EnemyType.boss)
            {
                MB(s.time);
            }
        }


        // 天涯海角，受击动画
        SetAnimSJ("01");
    }

    // 八十斧斩
    private void Skill_2(Collider2D skill)
    {
        // Infantry take s.Hurt_Infantry on top of the base damage, and the sum counts toward
        // AllHurt.
        Skill_2 s = skill.GetComponent<Skill_2>();

        double hurt = 0;

        if (ec.prof == EnumType.ProfType.Infantry)
        {
            hurt = s.Hurt + s.Hurt_Infantry;
        }
        else
        {
            hurt = s.Hurt;
        }

        // 击杀算法
        AllHurt += hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(hurt);
        }
        else
        {
            OnHurt(hurt, null);

        }


        // 天涯海角，受击动画
        SetAnimSJ("02");
    }

    // 狼牙飞刺
    private void Skill_5(Collider2D skill)
    {
        // Damage only; unlike most skills it plays no overlay hit animation.
        Skill_5 s = skill.GetComponent<Skill_5>();


        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);

        }



    }

    /// <summary>
    /// Skips band 1 (-2.04 to -0.36 inclusive) and hits bands 0 and 2, reading damage from the
    /// collider's parent.
    /// </summary>
    private void Skill_8(Collider2D skill)
    {

        // 虎口御威，不再攻击浴血师爷与铁血将军
        if (transform.position.y > -0.36f || transform.position.y < -2.04f)
        {
            Skill_8 s = skill.transform.parent.GetComponent<Skill_8>();


            // 击杀算法
            AllHurt += s.Hurt;

            if (AllHurt >= HPMax)
            {
                isDie = true;

                tag = "NotEnemy";

                OnAttDie(s.Hurt);
            }
            else
            {
                OnHurt(s.Hurt, null);

            }

            


            // 天涯海角，受击动画
            SetAnimSJ("03");
        }
    }


    // 不开炮/吸划炎虎
    private void Skill_11(Collider2D skill)
    {
        // Damage only, no overlay hit animation and no status effect.
        Skill_11 s = skill.GetComponent<Skill_11>();


        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);

        }



    }

    // 精准打击
    private void Skill_10(Collider2D skill)
    {
        // Surviving non-boss enemies are pushed back by s.M through JT; no overlay animation
        // plays.
        Skill_10 s = skill.GetComponent<Skill_10>();

        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {

            OnHurt(s.Hurt, null);

            if (ec.enemyType != EnumType.EnemyType.boss)
            {
                JT(s.M);
            }
        }


    }
    // 猛击砸地
    private void Skill_14(Collider2D skill)
    {
        // Damage only, with the shared AllHurt kill rule.
        Skill_14 s = skill.GetComponent<Skill_14>();

        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);

        }


    }

    // 扣弦卡眼
    private void Skill_15(Collider2D skill)
    {

        // Archers take s.Hurt_Archer on top of the base damage.
        Skill_15 s = skill.GetComponent<Skill_15>();


        double hurt = 0;

        if (ec.prof == EnumType.ProfType.Archer)
        {
            hurt = s.Hurt + s.Hurt_Archer;
        }
        else
        {
            hurt = s.Hurt;
        }

        // 击杀算法
        AllHurt += hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(hurt);
        }
        else
        {
            OnHurt(hurt, null);

        }

    }

   

    // 咬牙阻击
    private void Skill_17(Collider2D skill)
    {
        // Like Skill_10, surviving non-boss enemies are pushed back by s.M; this skill also shows
        // overlay "05".
        Skill_17 s = skill.GetComponent<Skill_17>();

        // 击杀算法
        AllHurt += s.Hurt;

        if (AllHurt >= HPMax)
        {
            isDie = true;

            tag = "NotEnemy";

            OnAttDie(s.Hurt);
        }
        else
        {
            OnHurt(s.Hurt, null);

            if (ec.enemyType != EnumType.EnemyType.boss)
            {
                JT(s.M);
            }
        }


        // 天涯海角，受击动画
        SetAnimSJ("05");
    }


    // 受击后自我扣血_动作
    public void SetAnimSJ(string str)
    {
        // 受击动画播完设置true一直，过度的话会导致按钮按不了
        isSJPlayEnd = false;

        // isSJPlayEnd is lowered first and raised again only by OnEndAnimSJ after a fatal hit. The
        // overlay name gets "Shouji" prepended unless it is "Dianji"; "_07" becomes "Shouji_07"
        // and "01" becomes "Shouji01". Resetting to the setup pose clears leftover bone state from
        // the previous effect.
        anim_sj.gameObject.SetActive(true);



        // 点击特殊
        if (str != "Dianji")
        {
            str = "Shouji" + str;
        }

        // 初始化
        anim_sj.skeleton.SetToSetupPose();
        // 播放
        anim_sj.AnimationState.SetAnimation(0, str, false);
    }

    // 受击动画处理
    private void OnEndAnimSJ(TrackEntry t)
    {
        // 隐藏
        anim_sj.gameObject.SetActive(false);

        // 击杀后受击动画播完需要扣除胜利界面终止操作,容易导致玩家卡主但是出结算界面解决掉
        if (AllHurt >= HPMax)
        {
            // Raised only if the accumulated damage has reached the kill threshold, marking that
            // the overlay finished on a killed enemy.
            isSJPlayEnd = true;

        }

    }





    // 修改关卡的时候
    public void Close()
    {
        // 确保能给战斗正常运行
        tag = "NotEnemy";

        // Marking the enemy dead keeps Update's health check from despawning it a second time, and
        // the active check avoids a double despawn.
        isDie = true;




        if (gameObject.activeSelf)
        {
            ZXResourceManager.Instance.DespawnObj(gameObject);

            Log.L("清除敌人");
        }
    }

    // 清除负面buff
    private void CloseDebuff()
    {
        // 霸体判定
        isHard = false;
        // 停止眩晕
        isMB = false;
        // 嘲讽
        isJT = false;
        // 假象
        XRV = 0;
    }

    //============================ 技能------------------------------
    // 眩晕
    public void MB(float time)
    {
        // Each call starts its own timer coroutine. Only the one that wakes at or after mbEnd
        // clears the stun. For example, a 2-second stun at t=10 and a 3-second stun at t=11 give
        // mbEnd 14, so the first timer, waking at 12, leaves the stun on. Real time is used, so
        // pausing timeScale does not shorten it.
        isMB = true;
        // 多次眩晕，以最晚结束的为准
        mbEnd = Mathf.Max(mbEnd, Time.realtimeSinceStartup + time);

        StartCoroutine(IMB(time));
    }

    //协程,停止
    private IEnumerator IMB(float time)
    {
        yield return new WaitForSecondsRealtime(time);

        if (Time.realtimeSinceStartup >= mbEnd)
            isMB = false;
    }

    // 嘲讽
    public void JT(float m)
    {
        // 是弓兵切换父物体
        if (ec.prof == EnumType.ProfType.Archer)
        {
            // Archers move under the shared archer parent, so their later ShooterMove aligns to
            // that parent.
            transform.SetParent(CombatManager.Ins.enemyParent_Archer);
        }

        // The enemy leaves attack mode and walks again, and the isJT flag freezes Update for the
        // 0.1-second push.
        isMove = isJT = true;
        isATT = false;

        SetAnim("yidong");


        // The push target is capped at Apos.x. At x = -2 with m = 1.5 the enemy goes to -0.5. An
        // enemy already right of Apos.x is pulled back to it.
        float x;

        // 不超过要塞
        x = Mathf.Min(transform.position.x + m, CombatManager.Ins.Apos.x);

        transform.DOMove(new Vector2(x, transform.position.y), 0.1f).onComplete = () =>
        {
            isJT = false;
        };

    }

    // Boss每秒增加0.25攻击力
    private IEnumerator IBoss()
    {
        // Each run waits one frame and restarts itself, so the loop ticks once per frame until the
        // boss dies. It adds 0.0025 to the slider each frame, roughly 400 frames per fill assuming
        // a 0-to-1 slider.
        yield return null;

        if (!isDie && ec.enemyType == EnumType.EnemyType.boss)
        {
            if (UICombat.Ins.BossSlider.value != 1)
            {
                UICombat.Ins.BossSlider.value += 0.0025f;

                bossTime += Time.deltaTime;
            }
            else
            {
                Log.W("sliderTime：" + bossTime);
                bossTime = 0;

                UICombat.Ins.BossSlider.value = 0;

                // Each full slider doubles the multiplier: 2, 4, 8, 16. GWAZZ is always recomputed
                // from the base value times that power of two.
                BossAddNumber++;

                BossAddPro = (int)Mathf.Pow(2, BossAddNumber);

                GWAZZ = GWAZZ_conset * BossAddPro;

                // The digit sprites show the multiplier; for example, 16 shows 6 and 1, and 128
                // shows 8, 2 and 1. From 1000 upward the sprites are no longer updated.
                if (BossAddPro < 10)
                {
                    UICombat.Ins.numberImage[0].sprite = Variable.NumImage_Boss[BossAddPro];

                }
                else if (BossAddPro >= 10 && BossAddPro < 100)
                {
                    UICombat.Ins.numberImage[0].sprite = Variable.NumImage_Boss[BossAddPro % 10];
                    UICombat.Ins.numberImage[1].sprite = Variable.NumImage_Boss[((BossAddPro % 100) / 10)];

                    if (!UICombat.Ins.numberImage[1].gameObject.activeSelf)
                    {
                        UICombat.Ins.numberImage[1].gameObject.SetActive(true);
                    }
                }
                else if (BossAddPro >= 100 && BossAddPro < 1000)
                {
                    UICombat.Ins.numberImage[0].sprite = Variable.NumImage_Boss[BossAddPro % 10];
                    UICombat.Ins.numberImage[1].sprite = Variable.NumImage_Boss[((BossAddPro % 100) / 10)];
                    UICombat.Ins.numberImage[2].sprite = Variable.NumImage_Boss[((BossAddPro % 1000) / 100)];

                    if (!UICombat.Ins.numberImage[2].gameObject.activeSelf)
                    {
                        UICombat.Ins.numberImage[2].gameObject.SetActive(true);
                    }
                }

            }

            StartCoroutine(IBoss());
        }
        else
        {
            // When the boss dies or the spawn is no longer a boss, the loop ends and hides the
            // empowerment UI.
            UICombat.Ins.BossIntensify.SetActive(false);
        }
    }

    // 掉落宝箱概率
    private bool BossAward()
    {
        Log.E("概率掉宝箱");

        // Both counts are shifted by one before the ratio test, so an occupyNumber of 0 still
        // yields a positive value.
        int occupy = Data.occupyNumber + 1;
        int maxOccupy = Data.rebirthMaxOccupyNumber + 1;


        int roll = UnityEngine.Random.Range(0, 100);

        // Drop chance rises with progress toward the cap. Below 80% it is 0; below 85%, 10%; below
        // 90%, 30%; below 95%, 50%; up to the cap, 70%; above it, 0. With maxOccupy 20 and occupy
        // 17, the chance is 30%.
        if (occupy < 0.8f * maxOccupy)
        {
            return false;
        }
        else if (occupy < 0.85f * maxOccupy)
        {
            if (roll < 10)
            {
                return true;
            }
        }
        else if (occupy < 0.9f * maxOccupy)
        {
            if (roll < 30)
            {
                return true;
            }
        }
        else if (occupy < 0.95f * maxOccupy)
        {
            if (roll < 50)
            {
                return true;
            }
        }
        else if (occupy <= maxOccupy)
        {
            if (roll < 70)
            {
                return true;
            }
        }

        return false;
    }
}
