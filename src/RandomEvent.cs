/*
 * Flies a bird from off-screen left to the centre, drops a buff bag there, then flies it
 * off-screen right and returns it to the pool. Both legs run on unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using MelneLix;

/// <summary>
/// 随机事件：小鸟飞过战场，飞到中间掉下锦囊
/// </summary>
public class RandomEvent : MonoBehaviour
{
    /// <summary>
    /// 半程飞行时间
    /// </summary>
    private const float time = 3;

    public void Init()
    {
        Data.RandomEventNumber++;
        // Half the visible width plus one unit, so the start and end points lie just off screen;
        // size 5 at aspect 2 gives 11.
        float x = Camera.main.orthographicSize * Camera.main.aspect + 1;
        transform.position = new Vector2(-x, UICombat.Ins.APosY);
        Tween t = transform.DOMove(new Vector2(0, UICombat.Ins.BPosY), time).SetUpdate(true);
        t.onComplete = delegate ()
        {
            //掉落锦囊
            GameObject bag = Singleton<ZXResourceManager>.Instance.SpawnObj("BuffEvent");
            bag.transform.SetParent(transform.parent);
            bag.transform.localScale = Vector3.one;
            bag.transform.position = transform.position;
            bag.GetComponent<BuffEvent>().Play(transform.position);
            //飞出屏幕后回收
            Tween t2 = transform.DOMove(new Vector2(x, UICombat.Ins.EndPosY), time).SetUpdate(true);
            t2.onComplete = delegate ()
            {
                Variable.isOneNiao = false;
                Singleton<ZXResourceManager>.Instance.DespawnObj(gameObject);
            };
        };
    }
}
