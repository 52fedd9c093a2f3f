// Stand-in for NGUI's plain holders (UICamera statics, UIAtlas, UISpriteData): art and input state that is not rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static bool isOverUI;
    public static GameObject hoveredObject;
}

public class UISpriteData
{
    public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}
