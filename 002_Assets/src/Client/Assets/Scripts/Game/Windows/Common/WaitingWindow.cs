/*
 * Shows a waiting overlay that closes itself. Show does nothing while the static ctrl is set;
 * otherwise it instantiates the view under the given id, and UpdateData starts a coroutine that
 * calls Close after ShowTime seconds.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitingCtrl : CtrlBase<ModelBase, WaitingCtrl>, ICtrlBase
{
    /// <summary>
    /// Overwritten by UpdateData; Show passes its ShowTime, which is 6 s by default.
    /// </summary>
    private float _showTime = 5f;

    public WaitingCtrl()
    {
    }

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void RefreshView()
    {
        gameObject.GetComponent<UIPanel>().sortingOrder = 10;
    }


    public void UpdateData(JArray data)
    {

    }

    public void UpdateData(float ShowTime)
    {
        _showTime = ShowTime;
        // Each call starts another timer, and the first timer to finish closes the window.
        StartCoroutine(TimeCounter());
    }

    public static void Show(float ShowTime = 6.0f, string id = "")
    {
        if (ctrl != null)
        {
            return;
        }
        string _id = id;
        InstantiateView("Views/Common/WaitingView", window =>
        {
            WaitingCtrl ctrl = window.GetComponent<WaitingCtrl>();
            ctrl.UpdateData(ShowTime);
            ctrl.RefreshView();
        },null,_id);
    }

    IEnumerator TimeCounter()
    {
        yield return new WaitForSeconds(_showTime);
        Close();
    }
    void ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }
    string ICtrlBase.Id { get { return Id; } }
}
