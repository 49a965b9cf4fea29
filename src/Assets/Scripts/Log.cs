using UnityEngine;
using static EnumType;

/// <summary>
/// Log的管理脚本，仅在Editor模式下才弹Log。
/// </summary>
public static class Log
{
    public static void Time(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.Log(s);
#else
         Debug.Log(s);
#endif
#endif
    }

    public static void L(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.Log(s);
#else
        Debug.Log(s);
#endif
#endif
    }
    public static void W(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.LogWarning(s);
#else
        Debug.LogWarning(s);
#endif
#endif

    }
    public static void E(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.LogError(s);
#else
        Debug.LogError(s);
#endif
#endif

    }
    public static void E_Green(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.LogError("<color=green>" + s + "</color>");
#else
        Debug.LogError("<color=green>" + s + "</color>");
#endif
#endif
    }
    public static void W_Green(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.LogWarning("<color=green>" + s + "</color>");
#else
        Debug.LogWarning("<color=green>" + s + "</color>");
#endif
#endif
    }

    public static void W_Red(object s)
    {
#if OPEN_LOGIC_LOG
#if UNITY_EDITOR
        Debug.LogWarning("<color=red>" + s + "</color>");
#else
        Debug.LogWarning("<color=red>" + s + "</color>");
#endif
#endif
    }
    public static void L_HeroHurt(string heroName,string str,string hurt)
    {
#if OPEN_LOGIC_LOG
        Debug.Log($"{heroName}完成{str}，提供了{hurt}的军团攻击力");
#endif
    }
}
