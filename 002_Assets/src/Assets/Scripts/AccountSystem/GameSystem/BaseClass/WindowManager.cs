/*
 * Keeps the registry of open window controllers in registration order and answers lookups by id or
 * by type, the last match being the newest window. Controllers add and remove themselves through
 * Registere and UnRegistere. The close-all methods work on copies or collected lists because each
 * close removes its window from the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;

namespace Game
{
    public class WindowManager : MonoBehaviour
    {
        /// <summary>
        /// Registration order matters: GetLastOne returns the newest window of a type. Registering
        /// the same instance twice stores it twice.
        /// </summary>
        List<ICtrlBase> instantiatedPanels = new List<ICtrlBase>();
        public void Registere(ICtrlBase instance)
        {
            instantiatedPanels.Add(instance);
        }
        public void UnRegistere(ICtrlBase instance)
        {
            instantiatedPanels.Remove(instance);
        }
                

        //根据窗口id取得窗口对象
        public T Get<T>(string id) where T : class
        {
            foreach (var item in instantiatedPanels)
            {
                // Returns the first window with this id; as yields null when that window is not a
                // T.
                if (item.Id == id)
                {
                    return item as T;
                }
            }
            return null;
        }

        public List<T> Get<T>() where T : class
        {
            List<T> results = new List<T>();
            foreach (var item in instantiatedPanels)
            {
                if (item is T)
                {
                    results.Add(item as T);
                }
            }
            return results;
        }

        public T GetFirstOne<T>() where T : class
        {
            List<T> ctrls = Get<T>();
            if (ctrls.Count > 0)
            {
                return ctrls[0];
            }
            return null;
        }
        public T GetLastOne<T>() where T : class
        {
            List<T> ctrls = Get<T>();
            if (ctrls.Count > 0)
            {
                return ctrls[ctrls.Count-1];
            }
            return null;
        }

        //关闭窗口
        private void CloseWindow(ICtrlBase instance)
        {
            instance.DestoryWindow();
        }

        //关闭所有窗口
        public void CloseAllWindow()
        {
            //若登录窗口存在则关闭
            if (LoginViewCtrl.loginViewCtrl != null)
            {
                LoginViewCtrl.Close();
            }
            // Copied because DestoryWindow unregisters each window while the loop runs.
            List<ICtrlBase> panels = instantiatedPanels.ToList();
            for (int i = 0; i < panels.Count; i++)
            {
                ICtrlBase instance = panels[i];                
                CloseWindow(instance);
            }
        }
        public void CloseAllWindowExcept(string exceptPanels)
        {
            // Names are compared with each window's runtime class name; e.g. a BadgePanelCtrl
            // instance survives only if that exact name is listed.
            string[] panelNames = exceptPanels.Split(Statics.stringSplitCharArray);
            var panels = new List<ICtrlBase>(); 
            for (int i = 0; i < instantiatedPanels.Count; i++)
            {
                ICtrlBase instance = instantiatedPanels[i];
                string panelClassName = instance.GetType().Name;
                if (panelNames.IndexOf(panelClassName) == -1)//如果被关闭窗口不是本窗口或者活着的父窗口则关闭
                {
                    panels.Add(instance);
                }
            }

            // Closing happens after the scan, since each close removes the window from
            // instantiatedPanels.
            foreach (var panel in panels)
            {
                CloseWindow(panel);
            }
        }
        public List<ICtrlBase> GetCurrentWindows()
        {
            return instantiatedPanels.ToList();
        }
    }
}
