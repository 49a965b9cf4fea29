namespace MelneLix
{
    //下载、本地加载完成回调
    public delegate void ZXDataLoadFinishHandler(SFLoadDataInfo info);

    //下载请求
    public interface ILoadDataInfo
    {
    }
}
