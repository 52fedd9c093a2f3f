/*
 * Fits a perspective camera to a margined viewport and sizes the battle background to match.
 * InitCamera must run first: it stores the viewport aspect ratio and the background. SetSize then
 * fills that background and frames it, placing the camera 10 units before its local z with a
 * matching field of view. GetSize and ShakeMove use the same ratio to convert viewport pixels into
 * scene units.
 */
using UnityEngine;

namespace Game.Battle
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class BattleCamera : MonoBehaviour
    {
        [HideInInspector]
        public Camera cam;
        private float ratio = 0;
        private float maxOrthographicSize;
        private BattleBackground backgroundGameObject;
        private string backgroundSprite;
        private float sceneSize;
        void Awake()
        {
            cam = GetComponent<Camera>();

        }
        /// <summary>
        /// 初始化相机
        /// </summary>
        public void InitCamera(string bs, BattleBackground bg)
        {
            Rect r = GetRect();
            backgroundSprite = bs;
            Vector2 resolution = Statics.resolution;
            // Aspect ratio of the pixel area inside the margins. For example, 1280x720 gives 1226
            // / 546 ≈ 2.25.
            ratio = (resolution.x * r.width) / (resolution.y * r.height);
            backgroundGameObject = bg;
        }
        /// <summary>
        /// 以一个宽度为10米的标尺长度，外置宽度值来实现控制资源变大变小
        /// 以10米定标之前，整个类和背景图容器的localPosition的x、y均无变化
        /// </summary>
        /// <param name="sizeX">按宽度设置的缩小倍率</param>
        public void SetSize(float sizeX)
        {
            // Scale factors below 1 are raised to 1.
            if (sizeX<=1)
            {
                sizeX = 1;
            }
            sceneSize = sizeX;
            //长20米
            float width = 8.0f * 20.0f / 25.0f;
            //高
            float h = width / ratio;
            // Worked example: width 8*20/25 = 6.4 with ratio 2.25 gives h ≈ 2.85 and a half height
            // ≈ 1.42. With sizeX = 1, Show receives a height of 2.85, and the field of view is
            // 2·atan(1.42/10) ≈ 16.2°. The 10 is the camera distance, and 57.29578 converts
            // radians to degrees.
            maxOrthographicSize = h / 2;
            //实际屏幕的高度(米)除以场景游戏对象输出的实际高度,得到场景游戏对象实际高度的缩小倍率
            float s = maxOrthographicSize / sizeX;

            //调用background把已经按照10米缩短了倍率的实际尺寸以传参形式再次送入，保证是整块摆设。
            backgroundGameObject.Show(backgroundSprite, s * 2f);
            //再把整个场景缩小到位
            SetCamera(new Vector3(0,0,backgroundGameObject.transform.localPosition.z-10), (57.29578f * Mathf.Atan(s / 10.0f) * 2.0f));
        }
        /// <summary>
        /// 获得画盒的实际尺寸按10米定标得尺寸
        /// </summary>
        /// <returns></returns>
        public Vector2 GetSize()
        {
            //横向20米，获取竖向尺寸
            float width = 8.0f * 20.0f / 25.0f;
            float h = width / ratio;
            // Divides by sceneSize, so the result is meaningful only after SetSize has run.
            return (new Vector2(width, h)) / sceneSize;
        }

        Rect GetRect()
        {
            Vector2 resolution = Statics.resolution;
            // Normalized viewport with 27-pixel margins on the left, right and bottom, and 27 +
            // 120 pixels at the top. Y counts from the bottom edge.
            Rect r = new Rect(
                27 / resolution.x,
                27 / resolution.y,
                (resolution.x - 27 - 27) / resolution.x,
                (resolution.y - 120 - 27 - 27) / resolution.y);
            return r;
        }

        void LateUpdate()
        {
         }

        /// <summary>
        /// 设置画盒的实际尺寸
        /// </summary>
        /// <param name="position">画盒的中心坐标</param>
        void SetCamera(Vector3 position, float fv)
        {
            Rect r = GetRect();
            // Each property is assigned only when it differs from its current value.
            if (r != cam.rect)
            {
                cam.rect = r;
            }

            if (fv != cam.fieldOfView)
            {
                cam.fieldOfView = fv;
            }

            if (transform.localPosition != position)
            {
                transform.localPosition = position;
            }
        }


        public void ShakeMove(Vector3 originalPos, Vector3 step)
        {
            Vector2 scenSize = GetSize();
            Rect r = GetRect();

            Vector2 resolution = Statics.resolution;
            Vector2 buttomWindow = new Vector2(resolution.x * r.width, resolution.y * r.height);

            //得到实屏每个像素定位实际几米的一个系数
            float mlp = scenSize.x / buttomWindow.x;
            // The factor is scene width over viewport pixel width, so step in pixels becomes scene
            // units. The camera is then offset opposite to it from originalPos.
            Vector3 movep = step * mlp;


            transform.localPosition = originalPos - new Vector3(movep.x, movep.y, 0);
        }

        public Vector3 GetCameraPos()
        {
            return cam.transform.localPosition;
        }
    }
}
