/*
 * Opens panels by type, creating each one once from the UI bundle under the object tagged Canvas
 * and afterwards just showing it again. opened keeps the open panels in opening order, so
 * reopening a panel moves it to the top. Close uses this order to hide the topmost active panel
 * when the tapped button belongs to no panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelneLix
{
    public enum UIType
    {
        WINDOW,
        POPUP
    }

    //界面基类
    public class UIBase : MonoBehaviour
    {
        public UIType uiType = UIType.WINDOW;
    }

    //弹窗基类
    public class PopUpBase : UIBase
    {
    }

    //界面管理：按类名加载界面预制体，放在Canvas下
    public class ZXUIManager : Singleton<ZXUIManager>
    {
        private Dictionary<Type, UIBase> panels = new Dictionary<Type, UIBase>();
        private List<UIBase> opened = new List<UIBase>();

        public void Init()
        {
            panels.Clear();
            opened.Clear();
        }

        public void OpenPanel<T>(UIType type = UIType.WINDOW) where T : UIBase
        {
            UIBase panel;
            // A destroyed panel compares equal to null, so it is rebuilt.
            if (!panels.TryGetValue(typeof(T), out panel) || panel == null)
            {
                GameObject prefab = Singleton<ZXResourceManager>.Instance.LoadAsset<GameObject>(ZXConst.UI_PREFAB_ROOT_PATH, typeof(T).Name);
                GameObject go = UnityEngine.Object.Instantiate(prefab, GameObject.FindGameObjectWithTag("Canvas").transform);
                // Named after the type, which is also the prefab's asset name in the bundle.
                go.name = typeof(T).Name;
                panel = go.GetComponent<T>();
                panels[typeof(T)] = panel;
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            // Drawn last under its parent, so it appears above its siblings.
            panel.transform.SetAsLastSibling();
            opened.Remove(panel);
            opened.Add(panel);
        }

        //关闭即隐藏，下次打开还是这个界面
        public void ClosePanel<T>(bool isAnim = true) where T : UIBase
        {
            UIBase panel;
            if (panels.TryGetValue(typeof(T), out panel) && panel != null)
            {
                Hide(panel);
            }
        }

        //关闭所点按钮所在的界面，没有则关闭最上层的界面
        public void Close()
        {
            GameObject tapped = EventSystem.current.currentSelectedGameObject;
            // The tapped object's nearest UIBase ancestor, with the object itself included.
            UIBase own = tapped == null ? null : tapped.GetComponentInParent<UIBase>();
            if (own != null && own.gameObject.activeSelf)
            {
                Hide(own);
                return;
            }
            for (int i = opened.Count - 1; i >= 0; i--)
            {
                if (opened[i] != null && opened[i].gameObject.activeSelf)
                {
                    Hide(opened[i]);
                    return;
                }
            }
        }

        private void Hide(UIBase panel)
        {
            // Closing only deactivates the panel; it stays cached in panels.
            opened.Remove(panel);
            panel.gameObject.SetActive(false);
        }
    }
}
