/*
 * Places effect objects over combatants: UpdateData converts both positions from the battle
 * camera's viewport into world points of this object's own camera and copies the camera rect.
 * AddEffect then parents an effect here and moves it to the defender's point if the given position
 * equals the stored defender position (Unity's Vector3 equality allows a tiny tolerance), or to
 * the attacker's point otherwise.
 */
using UnityEngine;

public class BattleEffectCtrl : MonoBehaviour
{
    [HideInInspector]
    public Vector3 defencerPos;
    [HideInInspector]
    public Vector3 attackerPos;
    [HideInInspector]
    public Vector3 oDefencerPos;
    [HideInInspector]
    public Vector3 oAttackerPos;
    [HideInInspector]
    Camera effectCamera;
    private void Awake()
    {
        effectCamera = GetComponentInChildren<Camera>();
    }
    void Update()
    {
        
    }
    public void UpdateData(Vector3 dp, Vector3 ap, Camera battleCamera)
    {
        oDefencerPos = dp;
        oAttackerPos = ap;
        Vector3 dView = battleCamera.WorldToViewportPoint(dp);
        Vector3 aView = battleCamera.WorldToViewportPoint(ap);
        Vector3 dWorld = effectCamera.ViewportToWorldPoint(dView);
        Vector3 aWorld = effectCamera.ViewportToWorldPoint(aView);
        effectCamera.rect = battleCamera.rect;
        defencerPos = new Vector3(dWorld.x, dWorld.y, dWorld.z);
        attackerPos = new Vector3(aWorld.x, aWorld.y, aWorld.z);
    }
    public void AddEffect(GameObject go,Vector3 pos)
    {
        if (pos == oDefencerPos)
        {
            AddDefencerEffect(go);
        }
        else
        {
            AddAttackerEffect(go);
        }
    }
    public void AddAttackerEffect(GameObject go)
    {
        Game.NGUIUtility.SetParent(transform, go.transform);
        go.transform.position = attackerPos;
    }
    public void AddDefencerEffect(GameObject go)
    {
        Game.NGUIUtility.SetParent(transform, go.transform);
        go.transform.position = defencerPos;
    }
    public void Close()
    {
        Destroy(gameObject);
    }
}
