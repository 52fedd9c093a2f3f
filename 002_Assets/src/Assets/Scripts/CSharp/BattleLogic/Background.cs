/*
 * Builds a vertically tiled battle backdrop from prefab instances parented to this object, and can
 * flash a tint over it. Show resolves a sprite pair through the mapping XML. It pins one top piece
 * to the upper edge of a given height and stacks bottom pieces beneath it, using CreateTexture and
 * AddChild for each piece. Awake must have loaded the prefab first.
 */
using DG.Tweening;
using System.Xml;
using UnityEngine;

namespace Game.Battle
{
    public class BattleBackground : MonoBehaviour
    {
        [HideInInspector]
        public Object backgroundPrefab;

        void Awake()
        {
            backgroundPrefab = Statics.GetUIView("Views/BattleView/BackgroundPrefab");
        }

        void Update()
        {
        }

        /// <param name="sprite">配置文件Mapping里指定的背景图资源号</param>
        /// <param name="screenHeight">景深为10米切单位尺寸时，相机看到的游戏画面的高度</param>
        public void Show(string sprite, float screenHeight)
        {
            //分别创建一块背景图上、下段，并摆放到背景对象的中心
            XmlNode node = Mapping.GetMapping(Mapping.XmlFile.BattleBackground, "background", sprite, false);
            string path = string.Empty;
            // Missing or empty mapping text falls back to a fixed default name.
            if (node == null || string.IsNullOrEmpty(node.InnerText))
                path = "senlinzhandouchangjing";
            else
                path = node.InnerText;

            // The top piece uses the mapped name plus suffix 1, the bottom piece suffix 2.
            Sprite sprite1 = Resources.Load<Sprite>(string.Format("Textures/backgrounds/{0}1", path));
            Sprite sprite2 = Resources.Load<Sprite>(string.Format("Textures/backgrounds/{0}2", path));
            SpriteRenderer top = CreateTexture(sprite1);
            SpriteRenderer bottom = CreateTexture(sprite2);
            // Centered at (H - t)/2, so the piece's upper edge sits at H/2 of an area centered on
            // the parent.
            AddChild(top.gameObject, new Vector3(0,screenHeight - top.bounds.size.y,0) / 2);

            //再计算出背景图还需要几段才能把下段填满，再摆出一堆下段
            int num = Mathf.CeilToInt((screenHeight - top.bounds.size.y) / bottom.bounds.size.y);
            // Center of the first bottom piece, directly below the top one. Example: H = 10, t =
            // 4, b = 3 puts the top at 1..5, num = ceil(6/3) = 2, and bottom centers at -0.5 and
            // -3.5, covering down to -5.
            float posY = screenHeight/2-(top.bounds.size.y + bottom.bounds.size.y/2);
            for (int i = 0; i < num; i++)
            {
                // Iteration 0 reuses the bottom piece created above.
                if (i > 0)
                {
                    bottom = CreateTexture(sprite2);
                }
                AddChild(bottom.gameObject, new Vector3(0, posY - bottom.bounds.size.y * i, 0));
            }
        }

        public SpriteRenderer CreateTexture(Sprite t)
        {
            GameObject sr = Instantiate(backgroundPrefab) as GameObject;
            SpriteRenderer g = sr.GetComponent<SpriteRenderer>();
            g.sprite = t;

            // Reading material gives this renderer its own material copy, so _Blink starts
            // transparent and later changes touch only this piece.
            g.material.SetColor("_Blink", new Color(1, 1, 1, 0));

            return g;
        }

        public void AddChild(GameObject go, Vector3 pos)
        {
            go.transform.parent = this.transform;
            go.transform.localPosition = pos;
            go.transform.localRotation = Quaternion.Euler(0,0,0);
            go.transform.localScale = new Vector3(1, 1, 1);
        }

        public void PlayTweenColor(Color color)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform t = transform.GetChild(i);
                SpriteRenderer sr = t.GetComponent<SpriteRenderer>();

                // Fades _Blink alpha from 0 to 0.6 in 0.3 s. The next tween waits 1.3 s, then
                // fades back to 0 in 0.3 s. Each child needs a SpriteRenderer, as the pieces added
                // by Show have.
                DOTween.To(() => new Color(color.r, color.g, color.b, 0), c => sr.material.SetColor("_Blink", c), new Color(color.r, color.g, color.b, 0.6f), 0.3f);
                DOTween.To(() => new Color(color.r, color.g, color.b, 0.6f), c => sr.material.SetColor("_Blink", c), new Color(color.r, color.g, color.b, 0f), 0.3f).SetDelay(1.3f);
            }
        }
    }
}
