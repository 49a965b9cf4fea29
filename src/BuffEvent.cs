/*
 * Moves the object to two units below the given point over one second, ignoring time scale, then
 * opens the buff window and despawns the object.
 */
using UnityEngine;
using DG.Tweening;
using MelneLix;

public class BuffEvent : MonoBehaviour {

    public void Play(Vector2 POS)
    {
        Tween t = transform.DOMove(new Vector2(POS.x, POS.y - 2), 1).SetUpdate(true);
        t.onComplete = delegate()
        {
            Singleton<ZXUIManager>.Instance.OpenPanel<POPBuff>(UIType.WINDOW);
            if (POPBuff.Ins != null)
            {
                POPBuff.Ins.OpenUI();
            }
            Singleton<ZXResourceManager>.Instance.DespawnObj(gameObject);
        };
    }
}
