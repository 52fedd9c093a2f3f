/*
 * Fills the login background with walking characters and keeps them coming. Start measures the
 * visible width, places three random characters at fixed fractions of it, and broadcasts
 * OpenLoginWindow. It then runs RoleFactory every 8 seconds to add a character at a screen edge.
 * currentRoles holds the ids on screen: CreateRandomRole adds to it and LoginRole removes from it,
 * so an id is used at most once at a time. Update shows a balloon on a random character every few
 * seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录界面的人物管理
/// </summary>
public class LoginSceneCtrl : MonoBehaviour
{
    public GameObject RolesContainer;
    public Camera sceneCamera;
    public float sizeX;
    /// <summary>
    /// 当前场景中的角色群
    /// </summary>
    [HideInInspector]
    public List<string> currentRoles = new List<string>();
    [HideInInspector]
    public string[] roleList = new string[]{
        "10001", "10002", "10003", "10011", "10404", "10013", "10101", "10405", "10103", "10104", "10105",
        "10106", "10107", "10108", "10401", "10110", "10111", "10310", "10606", "10329", "10115", "10116", "10117",
        "10118", "10417", "20007", "10121", "10122", "10123", "10124", "10142", "10126", "10127", "10128", "10129",
        "10130", "10412", "10415", "10501", "10508", "10510", "10515"
        };
    public GameObject shadow;
    private float balloonsDate = 0;
    private float balloonDisplayTimeout = 10f;
    // Use this for initialization
    void Start()
    {
        float sceneHeight = sceneCamera.orthographicSize * 2;
        // Visible world width is twice the orthographic size times the aspect; size 5 at 1920x1080
        // gives 10 * 1920 / 1080 ≈ 17.8.
        sizeX = sceneHeight * Screen.width / Screen.height;
        float[] positions = { 0.225f, 0.45f, 0.882f };
        for (int i = 0; i < 3; i++)
        {
            var role = CreateRandomRole();
            // x = (1 - p) * sizeX - sizeX / 2, so the fractions put characters at 0.275, 0.05 and
            // -0.382 of the width from centre, all at y -288.
            role.transform.localPosition = new Vector3((1 - positions[i]) * sizeX - sizeX / 2, -288, 0);
        }
        Messenger.Broadcast(Game.NotifyTypes.OpenLoginWindow);

        InvokeRepeating("RoleFactory", 0, 8f);
        balloonsDate = Time.fixedTime;
    }
    /// <summary>
    /// 随机制造一个角色
    /// </summary>
    /// <returns></returns>
    public LoginRole CreateRandomRole()
    {
        int roleIndex = UnityEngine.Random.Range(0, roleList.Length);
        string roleId = roleList[roleIndex];
        // Redraws until the id is not already on screen.
        while (this.currentRoles.Contains(roleId))
        {
            roleIndex = UnityEngine.Random.Range(0, roleList.Length);
            roleId = roleList[roleIndex];
        }
        currentRoles.Add(roleId);
        // Each character gets a hidden child named Balloon, 0.32 above its origin, which
        // LoginRole.PlayBalloonAnimation turns on.
        var balloonPrefab = Resources.Load("Animations/balloons/balloons") as GameObject;
        GameObject rolePrefab = Game.Statics.GetRolePrefab(roleId);
        if (rolePrefab != null)
        {
            var balloons = NGUITools.AddChild(rolePrefab, balloonPrefab);
            balloons.name = "Balloon";
            balloons.transform.localPosition = new Vector3(0, 0.32f, 0);
            balloons.SetActive(false);
            LoginRole role = rolePrefab.AddComponent<LoginRole>();
            role.balloon = balloons;
            role.sceneCtrl = this;
            role.roleId = roleId;
            rolePrefab.transform.localScale = new Vector3(200, 200, 200);

            Game.NGUIUtility.SetParent(RolesContainer.transform, rolePrefab.transform);
            NGUITools.AddChild(rolePrefab.gameObject, shadow);
            var animator = rolePrefab.GetComponent<Animator>();
            animator.Play("walk_right");
            // Integer Range(0, 11) yields 0 to 10: the five odd draws give 1 and the six even
            // draws give -1. Because step negates this, odd draws walk left at speed 0.3 to 1.5.
            int direction = UnityEngine.Random.Range(0, 11);
            if (direction % 2 == 1)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }

            role.step = new Vector3(-direction * UnityEngine.Random.Range(0.3f, 1.5f), 0, 0);
            return role;
        }
        // Returns null when GetRolePrefab finds no prefab for the id.
        return null;
    }
    // Update is called once per frame
    void Update()
    {
        float currentTime = Time.fixedTime;
        if (currentTime - balloonsDate >= balloonDisplayTimeout)
        {
            balloonsDate = currentTime;
            // Integer Range(5, 10) gives a whole 5 to 9 seconds until the next balloon; the first
            // comes 10 seconds after Start.
            balloonDisplayTimeout = UnityEngine.Random.Range(5, 10);
            var allChilds = Game.NGUIUtility.GetChildComponents<LoginRole>(this.gameObject, false);
            int temp = UnityEngine.Random.Range(0, allChilds.Count);
            allChilds[temp].PlayBalloonAnimation();
        }
    }
    /// <summary>
    /// 定时从左右任意一边加载一个布偶娃娃
    /// </summary>
    private void RoleFactory()
    {
        // The test is greater than 4, so a character is added while four or fewer exist, giving at
        // most five.
        if (this.currentRoles.Count > 4) return;
        var role = this.CreateRandomRole();
        // The character starts on the side opposite its walk, just outside by the same half scaled
        // width at which LoginRole removes it. A positive step therefore starts at the left edge.
        int dic = role.step.x > 0 ? -1 : 1;
        role.transform.localPosition = new Vector3(dic * (200 * role.width / 2 + this.sizeX / 2), -288, 0);
    }

    public void Close()
    {
        // Destroying this object also stops the repeating RoleFactory call.
        GameObject.Destroy(gameObject);
    }
}
