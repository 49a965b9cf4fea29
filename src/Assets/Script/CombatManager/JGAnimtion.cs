/*
 * Pops up a jg drop where an enemy died and, when tapped, banks its value. Show registers it in
 * Variable.JGAnims; PlayJG removes it, adds jg to Goods, refreshes the display and despawns the
 * object.
 */
using UnityEngine;
using DG.Tweening;
using MelneLix;

/// <summary>
/// 敌人掉落的军功，点击收集
/// </summary>
public class JGAnimtion : MonoBehaviour
{
    /// <summary>
    /// The amount that PlayJG banks, set by Show; pooled objects get a new value each time Show
    /// runs.
    /// </summary>
    private double jg;

    /// <summary>
    /// 在敌人死亡处弹出
    /// </summary>
    public void Show(Vector3 pos, double _jg)
    {
        jg = _jg;
        transform.position = pos;
        transform.DOScale(Vector3.one, 0.3f);
        Variable.JGAnims.Add(this);
    }

    /// <summary>
    /// 收集军功
    /// </summary>
    public void PlayJG()
    {
        Variable.JGAnims.Remove(this);
        Goods.AddJG(jg);
        UIManager.Ins.UpdateJG();
        ZXResourceManager.Instance.DespawnObj(gameObject);
    }
}
