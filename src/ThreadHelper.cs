//后台线程辅助
public class ThreadHelper : MonoSingleton<ThreadHelper>
{
}
