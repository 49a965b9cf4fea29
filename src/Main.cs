/*
 * Boots the game from a persistent object: Awake subscribes OnResourceInitFinished to
 * SYS_RES_LOAD_FINISH and then starts the resource update helper. The handler initialises the
 * managers and saved data in order, then builds the startup UI under the Canvas. It only runs if
 * that event is raised after Awake's registration. OnDestroy removes the subscription and clears
 * the event manager.
 */
using MelneLix;

using UnityEngine;

[RequireComponent(typeof(ResourceUpdateHelper))]
[RequireComponent(typeof(ThreadHelper))]
[RequireComponent(typeof(WWWHelper))]
public class Main : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ///init
        Singleton<ZXEventManager>.Instance.RegisterEvent(ZXConst.EventID.SYS_RES_LOAD_FINISH, OnResourceInitFinished);
        MonoSingleton<ResourceUpdateHelper>.Instance.Init();
    }
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = ZXConst.GAME_FRAMERATE;

    }

    private void OnResourceInitFinished(string eventId,System.EventArgs  args)
    {
        // ZXDataManager.Init loads its tables through ZXResourceManager, so the resource manager
        // has to be initialised before it.
        Singleton<ZXResourceManager>.Instance.Init();
        Singleton<ZXSaveManager>.Instance.Init();
        Singleton<ZXUIManager>.Instance.Init();
        Singleton<ZXDataManager>.Instance.Init();

        Data.Init();
        Data.NewInit();

        GameObject yun = Object.Instantiate(Singleton<ZXResourceManager>.Instance.LoadAsset<GameObject>(
                ZXConst.UI_PREFAB_ROOT_PATH, "UIYun"), GameObject.Find("Canvas").transform);
        // A GuidanceID of -2 is what SabGuoData.SetDefault writes for a new player, so a fresh
        // save gets UIGuidance instead of the home panel.
        if (Data.GuidanceID == -2)
        {
            Object.Instantiate(Singleton<ZXResourceManager>.Instance.LoadAsset<GameObject>(
                ZXConst.UI_PREFAB_ROOT_PATH, "UIGuidance"), GameObject.Find("Canvas").transform);
        }
        else
        {
            Singleton<ZXUIManager>.Instance.OpenPanel<UIHome>(UIType.WINDOW);
        }

        if (Data.isGuidance != null)
        {
            for (int i = 0; i < Data.isGuidance.Length; i++)
            {
                // The break makes POPGuidance appear once, for the first false flag; a new save's
                // six false flags show it.
                if (!Data.isGuidance[i])
                {
                    Object.Instantiate(Singleton<ZXResourceManager>.Instance.
                        LoadAsset<GameObject>(ZXConst.UI_PREFAB_ROOT_PATH, "POPGuidance"),
                        GameObject.Find("Canvas").transform);
                    break;
                }
            }
        }

        Object.Instantiate(Singleton<ZXResourceManager>.Instance.
                LoadAsset<GameObject>(ZXConst.UI_PREFAB_ROOT_PATH, "UIBlack"),
                GameObject.Find("Canvas").transform);
        NewEquipManager.SetAddBuff();

        if (GameObject.FindGameObjectWithTag("Canvas").transform.GetChild(0).name == "UILoadingBG")
            Destroy(GameObject.FindGameObjectWithTag("Canvas").transform.GetChild(0).gameObject);

        // Moving UIYun to the last sibling makes it draw above the objects created after it, such
        // as UIBlack.
        yun.transform.SetSiblingIndex(GameObject.Find("Canvas").transform.childCount - 1);
    }

    private void OnDestroy()
    {
        Singleton<ZXEventManager>.Instance.UnRegisterEvent(ZXConst.EventID.SYS_RES_LOAD_FINISH, OnResourceInitFinished);
        Singleton<ZXEventManager>.Instance.OnDestory();
    }
}
