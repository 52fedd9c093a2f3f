/*
 * Drives one walking character on the login background. It slides horizontally each frame at its
 * step speed and can show a balloon over its head. Once past the screen edge, it removes its id
 * from the scene controller's list and destroys itself. LoginSceneCtrl sets sceneCtrl, roleId,
 * balloon and step right after adding the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录场景随机出现的角色
/// </summary>
public class LoginRole : MonoBehaviour
{
    /// <summary>
    /// 所属背景管理界面
    /// </summary>
    [HideInInspector]
    public LoginSceneCtrl sceneCtrl;
    /// <summary>
    /// 角色ID用于控制删除界面移除角色
    /// </summary>
    [HideInInspector]
    public string roleId;
    [HideInInspector]
    public GameObject body;
    [HideInInspector]
    public float width;
    [HideInInspector]
    public GameObject balloon;
    [HideInInspector]
    public Vector3 step = new Vector3(0, 0, 0);
    void Awake()
    {
        body = Game.NGUIUtility.GetChild(this.gameObject, "Body", false);
        // Awake runs inside AddComponent before the creator scales the object by 200, so the edge
        // checks below multiply this width by 200.
        width = body.GetComponent<SpriteRenderer>().bounds.size.x;
    }
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// 给当前角色在头顶播放气球动画
    /// </summary>
    public void PlayBalloonAnimation()
    {
        balloon.gameObject.SetActive(true);
        // Integer Range(1, 6) picks a state balloons1 to balloons5, cross-faded instantly; the
        // balloon hides again after 1.5 to 6 seconds.
        balloon.GetComponent<Animator>().CrossFade("balloons" + UnityEngine.Random.Range(1, 6), 0);
        Invoke("EndBallonAnimation", UnityEngine.Random.Range(1.5f, 6));
    }
    void EndBallonAnimation()
    {
        balloon.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        var currentPosition = transform.localPosition;
        // Speed is step.x times 30 units per second; a step.x of -1 moves 30 units left each
        // second.
        var targetPosition = new Vector3(currentPosition.x + Time.deltaTime * step.x * 30, currentPosition.y, currentPosition.z);
        transform.localPosition = targetPosition;
        // The check uses half the scaled width beyond the screen half-width, in the travel
        // direction, so the sprite is fully off screen when removed.
        if ((step.x > 0 && targetPosition.x > 200 * width / 2 + sceneCtrl.sizeX / 2) || (step.x < 0 && targetPosition.x < -sceneCtrl.sizeX / 2 - 200 * width / 2))
        {
            sceneCtrl.currentRoles.Remove(roleId);
            Destroy(gameObject);
        }
    }
}
