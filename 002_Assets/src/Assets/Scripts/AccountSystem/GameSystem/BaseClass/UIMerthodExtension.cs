/*
 * Gives controllers short instance helpers that find a named child of their own GameObject, or one
 * of its NGUI components, each forwarding to a GameObject extension of the same kind.
 */
using UnityEngine;

namespace Game
{   
    /// <summary>
    /// 此类主要定义UI查找Widget快捷方法，扩展功能从CtrlBase移除
    /// </summary>
    public class UIMerthodExtension : MonoBehaviour
    {
        #region 查找方法
        public GameObject GetChild(string name)
        {
            return gameObject.GetChild (name);
        }

        /// <summary>
        /// Lookup is done by name among this object's children; the requested type must be a
        /// Component.
        /// </summary>
        public Ct GetChildComponent<Ct>(string name)
            where Ct : Component
        {
            return gameObject.GetChildComponent<Ct>(name);
        }

        public UILabel GetChildUILabel(string name)
        {
            return gameObject.GetChildUILabel(name);
        }
        public UIButton GetChildUIButton(string name)
        {
            return gameObject.GetChildUIButton(name);
        }
        public UIInput GetChildUIInput(string name)
        {
            return gameObject.GetChildUIInput(name);
        }
        /// <summary>
        /// These four go through the generic GetChildComponent rather than a dedicated extension.
        /// </summary>
        public UISprite GetChildUISprite(string name)
        {
            return this.GetChildComponent<UISprite>(name);
        }
        public UI2DSprite GetChildUI2DSprite(string name)
        {
            return this.GetChildComponent<UI2DSprite>(name);
        }
        public UISlider GetChildUISlider(string name)
        {
            return this.GetChildComponent<UISlider>(name);
        }
        public UIPanel GetChildUIPanel(string name)
        {
            return this.GetChildComponent<UIPanel>(name);
        }
        #endregion
    }
}
