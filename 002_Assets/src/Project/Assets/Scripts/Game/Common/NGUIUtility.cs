/*
 * Helpers for NGUI objects, most of them callable as GameObject extensions. Lookup finds a child
 * breadth-first by name or by path, and the typed getters build on it, returning null when the
 * child or component is absent. PopAnimate and Fade run DOTween tweens on scale and on widget
 * alpha. SetParent reparents while keeping the local transform, and ReAnchor anchors a panel to
 * its parent.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// NGUI界面常用操作：按名字找子节点和组件、弹出动画、挂接父节点等（也可作GameObject扩展方法调用）
    /// </summary>
    public static class NGUIUtility
    {
        #region 查找
        //先按名字在所有子孙节点中广度优先查找（含隐藏节点），带"/"的按路径查找
        public static GameObject GetChild(this GameObject go, string name, bool logMissing = true)
        {
            if (go == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            // A name containing '/' skips the deep search and is resolved as a path by
            // Transform.Find.
            Transform found = name.Contains("/") ? null : FindDeep(go.transform, name);
            if (found == null)
            {
                found = go.transform.Find(name);
            }
            if (found == null)
            {
                if (logMissing)
                {
                    Debug.LogWarning(go.name + ": no child " + name);
                }
                return null;
            }
            return found.gameObject;
        }

        /// <summary>
        /// The root itself is never matched, only its descendants.
        /// </summary>
        private static Transform FindDeep(Transform root, string name)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                Transform current = queue.Dequeue();
                // The search is breadth-first, so with duplicate names the shallowest match wins,
                // then the earlier sibling. A "Label" at depth 1 beats one at depth 3.
                foreach (Transform child in current)
                {
                    if (child.name == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        public static T GetChildComponent<T>(this GameObject go, string name) where T : Component
        {
            GameObject child = GetChild(go, name);
            return child != null ? child.GetComponent<T>() : null;
        }

        public static List<T> GetChildComponents<T>(this GameObject go, bool includeInactive) where T : Component
        {
            var result = new List<T>();
            if (go != null)
            {
                Collect(go.transform, includeInactive, result);
            }
            return result;
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> result) where T : Component
        {
            // Uses activeSelf, so an inactive object cuts off its whole subtree, including when it
            // is the starting object.
            if (!includeInactive && !t.gameObject.activeSelf)
            {
                return;
            }
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t)
            {
                Collect(child, includeInactive, result);
            }
        }

        public static UILabel GetChildUILabel(this GameObject go, string name)
        {
            return GetChildComponent<UILabel>(go, name);
        }

        public static UISprite GetChildUISprite(this GameObject go, string name)
        {
            return GetChildComponent<UISprite>(go, name);
        }

        public static UIButton GetChildUIButton(this GameObject go, string name)
        {
            return GetChildComponent<UIButton>(go, name);
        }

        public static UIInput GetChildUIInput(this GameObject go, string name)
        {
            return GetChildComponent<UIInput>(go, name);
        }
        #endregion

        #region 动画
        //弹出（从0放大到1）或收起（缩小到0），结束时回调
        public static void PopAnimate(this GameObject go, bool show = true, TweenCallback onComplete = null, float during = -1)
        {
            if (go == null)
            {
                // With no object the callback still runs at once, so a caller waiting on it can
                // continue.
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            // A non-positive during, which is the default of -1, means 0.25 seconds.
            float time = during > 0 ? during : 0.25f;
            Transform t = go.transform;
            Tweener tweener;
            if (show)
            {
                go.SetActive(true);
                // Showing activates the object and grows it from zero scale. Hiding only shrinks
                // it and leaves it active, so onComplete must deactivate it if it should
                // disappear.
                t.localScale = Vector3.zero;
                tweener = DOTween.To(() => t.localScale, v => t.localScale = v, Vector3.one, time).SetEase(Ease.OutBack);
            }
            else
            {
                tweener = DOTween.To(() => t.localScale, v => t.localScale = v, Vector3.zero, time).SetEase(Ease.InBack);
            }
            if (onComplete != null)
            {
                tweener.OnComplete(onComplete);
            }
        }

        public static void FadeIn(GameObject go)
        {
            Fade(go, 0f, 1f);
        }

        public static void FadeOut(GameObject go)
        {
            Fade(go, 1f, 0f);
        }

        private static void Fade(GameObject go, float from, float to)
        {
            UIWidget widget = go != null ? go.GetComponent<UIWidget>() : null;
            if (widget == null)
            {
                return;
            }
            // Alpha jumps to the start value at once, then tweens over 0.25 seconds; an object
            // without a UIWidget is left untouched.
            widget.alpha = from;
            DOTween.To(() => widget.alpha, a => widget.alpha = a, to, 0.25f);
        }
        #endregion

        #region 层级
        //挂到新的父节点下，保持本地位置、旋转和缩放
        public static void SetParent(Transform parent, Transform child)
        {
            Vector3 position = child.localPosition;
            Quaternion rotation = child.localRotation;
            Vector3 scale = child.localScale;
            // Assigning Transform.parent keeps the world pose and recomputes the local values, so
            // the saved local values are written back afterwards.
            child.parent = parent;
            child.localPosition = position;
            child.localRotation = rotation;
            child.localScale = scale;
        }

        public static void ReAnchor(GameObject go)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null && go.transform.parent != null)
            {
                // Does nothing without a UIPanel or a parent.
                panel.SetAnchor(go.transform.parent.gameObject);
            }
        }

        public static void BringForward(this GameObject go)
        {
            NGUITools.BringForward(go);
        }

        public static string GenerateID()
        {
            // Returns a new random GUID string on each call, 36 characters with hyphens.
            return Guid.NewGuid().ToString();
        }
        #endregion
    }
}
