namespace MelneLix
{
    //事件回调
    public delegate void ZXEventHandler(string eventId, System.EventArgs args);

    //倒计时监听
    public interface IClockListener
    {
    }
}

namespace MelneLix.Pool
{
}

namespace Logger
{
}

namespace String_Tool
{
}
