/*
 * Deals tap damage to the front enemy each time a click lands on open battlefield, and also on a
 * fixed timer when auto-tap has been bought and switched on. Damage is cached by SetAtt and stays
 * 0 until SetAtt runs, so Att does nothing before then.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击攻击：点击战场打最前面的敌人（点到军功、武将的交给CombatManager），购买后自动点击
/// </summary>
public class MouseAtt : MonoBehaviour
{
    public static MouseAtt Ins;
    /// <summary>
    /// 鼠标拖动攻击（技能126，点击伤害提升%）
    /// </summary>
    public float mouseAttSkill;
    /// <summary>
    /// 点击伤害
    /// </summary>
    private double att;
    /// <summary>
    /// Countdown to the next auto tap on scaled time; because it starts at 0, the first auto tap
    /// fires at once.
    /// </summary>
    private float autoTime;
    /// <summary>
    /// 自动点击间隔
    /// </summary>
    private const float autoCD = 0.5f;

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 点击伤害 = 上阵武将攻击之和的10%（升级、换阵后重算）
    /// </summary>
    public void SetAtt()
    {
        double all = 0;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    all += Variable.rowHero[i, j].MBATT;
                }
            }
        }
        // About 10% of the summed MBATT of the 2x3 formation, raised by mouseAttSkill percent and
        // rounded up; a total of 600 with skill 20 gives about 72 before rounding.
        att = Math.Ceiling(all * 0.1f * (1 + mouseAttSkill * 0.01f));
    }

    void Update()
    {
        //战斗界面被遮住时不打
        if (!Variable.IsCombat || UICombat.Ins == null || UICombat.Ins.mask.activeSelf) return;
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUI() && !IsCombatTarget())
        {
            Att();
        }
        //自动点击（商店购买后才能开启）
        if (Data.isPayAutomatAtt && Data.isAutomatAtt)
        {
            if (autoTime <= 0)
            {
                autoTime = autoCD;
                Att();
            }
            else
            {
                autoTime -= Time.deltaTime;
            }
        }
    }

    private bool IsPointerOverUI()
    {
        // In the editor the mouse pointer is tested; elsewhere the first touch's finger is tested.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return EventSystem.current.IsPointerOverGameObject();
        }
        return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
    }

    /// <summary>
    /// 点到军功或武将（CombatManager.HW处理）
    /// </summary>
    private bool IsCombatTarget()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // Uses a 3D physics raycast; a hit collider tagged JG, Hero or HeroHurt means the tap
            // belongs to that target instead.
            return hit.collider.CompareTag("JG") || hit.collider.CompareTag("Hero") || hit.collider.CompareTag("HeroHurt");
        }
        return false;
    }

    /// <summary>
    /// 打最前面的敌人（同技能伤害的击杀判定）
    /// </summary>
    private void Att()
    {
        GameObject[] enemys = Variable.EnemyArr;
        if (enemys == null || att <= 0) return;
        // Always the first entry of EnemyArr. Damage accumulates in AllHurt until it reaches
        // HPMax, and then the enemy is marked dead and retagged before OnAttDie.
        Enemy e = enemys[0].GetComponent<Enemy>();
        e.AllHurt += att;
        if (e.AllHurt >= e.HPMax)
        {
            e.isDie = true;
            e.tag = "NotEnemy";
            e.OnAttDie(att);
        }
        else
        {
            e.OnHurt(att, null);
        }
    }
}
