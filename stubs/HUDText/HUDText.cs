// Stand-in for the NGUI HUD Text asset (HUDText, HUDRoot, UIFollowTarget): floating texts are kept as entries, not drawn.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public float stay;
    }

    public AnimationCurve offsetCurve;
    public AnimationCurve alphaCurve;
    public List<Entry> entries = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration)
    {
        entries.Add(new Entry { text = obj == null ? string.Empty : obj.ToString(), color = c, stay = stayDuration });
    }
}

public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake()
    {
        go = gameObject;
    }
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}
