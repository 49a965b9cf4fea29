/*
 * Provides the plain-class singleton base and the framework's constants. Singleton<T> builds T
 * through its parameterless constructor on the first Instance read and returns that same object
 * afterwards. Managers such as ZXDataManager and ZXEventManager derive from it, so
 * Singleton<X>.Instance yields one X per type. ZXConst gathers runtime switches, sizes, colours,
 * file extensions, asset paths, event IDs and UI names; its static fields can be reassigned at
 * runtime, unlike the const ones.
 */
using System;
using UnityEngine;

namespace MelneLix
{
    public class Singleton<T> where T : new()
    {
        private static T _instance=default(T);
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The new() constraint guarantees the public parameterless constructor that
                    // Activator.CreateInstance<T> needs.
                    _instance = Activator.CreateInstance<T>();
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// Update-stage notification IDs, kept as strings.
    /// </summary>
    public class ZXNotiConst
    {
        /// <summary>
        /// 资源更新解压阶段
        /// </summary>
        public const string UPDATE_EXTRACT = "101";
        /// <summary>
        /// 资源更新下载阶段
        /// </summary>
        public const string UPDATE_DOWNLOAD = "102";
        /// <summary>
        /// 资源更新进度
        /// </summary>
        public const string UPDATE_PROGRESS = "103";
    }

    //ZXConst 常量类
    public class ZXConst
    {
        ///debugmode
        public static bool DEBUGMODE = false;
        public static bool ENABLE_UPDATE_RES = false;
        ///use assetbundle
        public static bool USE_ASSETBUNDLE = true;
        //game frame rate
        public static int GAME_FRAMERATE = 60;
        //ui canvas
        public static int UI_CANVAS_WIDTH = 1920;
        public static int UI_CANVAS_HEIGHT = 1080;
        //cache image
        public static int MAX_CACHE_IMAGE_NUM = 20;

        public static string RES_UPDATE_URL = "http://localhost/StreamingAssets/";
        public static string LOCAL_RES_SAVE_URL = string.Empty;

        public static int MAX_DOWNLOADING_COUNT = 10;

        /// <summary>
        /// Color with three arguments uses alpha 1, so of these colours only this black, at alpha
        /// 0.5, is translucent.
        /// </summary>
        public static Color COLOR_UI_BLACK_TRANSLUCENCE = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        public static Color COLOR_UI_NORMAL_BLACK = new Color(0.3f, 0.3f, 0.3f);
        public static Color COLOR_UI_GREY = new Color(0.6f, 0.6f, 0.6f);
        public static Color COLOR_UI_SELECTED_YELLOW = new Color(0.84f, 0.38f, 0.06f);
        /// <summary>
        /// Despite the name, this is a mid grey of 0.4 per channel, darker than COLOR_UI_GREY.
        /// </summary>
        public static Color COLOR_UI_TEXT_WHITE = new Color(0.4f, 0.4f, 0.4f);
        public static Color COLOR_UI_TEXT_RED = new Color(1f, 0.24f, 0.24f);

        /// <summary>
        /// Each extension includes its leading dot.
        /// </summary>
        public const string EXT_ASSETBUNDLE = ".assetbundle";
        public const string EXT_TXT = ".txt";
        public const string EXT_PNG = ".png";
        public const string EXT_JPG = ".jpg";
        public const string EXT_BYTES = ".bytes";

        //security
        public const string KEY_SECURITY = "REPLACE_WITH_SECURITY_KEY";

        public const string ASSETDIR = "StreamingAssets";
        public const string AB_MANIFEST = "AssetBundleManifest";
        public const string ASSETBUNDLE_BUILDPATH = "Assets/Assetbundles";
        /// <summary>
        /// Main loads UIYun, UIGuidance, POPGuidance and UIBlack from this bundle path.
        /// </summary>
        public const string UI_PREFAB_ROOT_PATH = "assetbundles/prefab/ui";
        public const string EVENT_FRAMEWORK_INIT = "EVENT_FRAMEWORK_INIT";

        /// <summary>
        /// ZXEventManager keys events by these string values, so two IDs with equal values would
        /// share handlers; Main listens on SYS_RES_LOAD_FINISH.
        /// </summary>
        public class EventID
        {
            public static string EVENT_TEST = "10000";
            public static string UI_LOADING_CLOSE = "UI_LOADING_CLOSE";
            public static string UI_LOADING_SENCE_CLOSE = "UI_LOADING_SENCE_CLOSE";
            public static string HTTP_ERROR = "HTTP_ERROR";
            public static string SYS_RES_LOAD_FINISH = "SYSTEM_RES_LOAD_FINISHED";
        }

        public class UINames
        {
            public const string LOADING = "LoadingPanel";
            public const string DIALOG = "ComDialog";
            public const string UIPANEL_MAIN = "MainPanel";
            public const string UIPANEL_SEC = "SecPanel";
            public const string BOTTOM_NOTIFICATION = "BottomNotifaction";
            public const string PANO_TYPE_NOTIFICATION_ENABLE = "PanoTypeNotificationEnable";
            public const string PANO_TYPE_NOTIFICATION_DISABLE = "PanoTypeNotificationDisable";
            public const string TIPS_COMMON = "Tips_Common";
        }

        public const string HTTP_SERVER_URL = "http://203.0.113.10:8906";

        //ui text
        public const string TEXT_LOADING = "资源请求中，请稍等。。。";
        public const string TEXT_COMFIRM = "确认";
        public const string TEXT_CANCEL = "取消";
        public const string TEXT_CLOSE = "关闭";

    }
}
