/*
 * Only warns when updating is enabled; in every case the load-finished event is raised at once.
 */
using MelneLix;

//资源更新：资源都在StreamingAssets，不更新时直接通知加载完成
public class ResourceUpdateHelper : MonoSingleton<ResourceUpdateHelper>
{
    public void Init()
    {
        if (ZXConst.ENABLE_UPDATE_RES)
        {
            LogAgent.LogWarning("资源更新服务不可用: " + ZXConst.RES_UPDATE_URL);
        }
        Singleton<ZXEventManager>.Instance.RunEvent(ZXConst.EventID.SYS_RES_LOAD_FINISH);
    }
}
