/*
 * Shows a five-digit number on a row of digit strips. Each roll moves the UV of a texture in which
 * digit n sits at y offset -0.1×n. PlayRollAnimation gives the leftmost digit the longest spin and
 * delay, and each finished tween calls MoneyTreeCtrl.Register.
 */
using UnityEngine;
using DG.Tweening;
using System;
using Game;

public class RollConatiner : MonoBehaviour {
	private int number = -1;
	public int GetNumber()
	{
		return number;
	}
	public void SetNumber(int numbe)
	{
		number = numbe;
		string numberString = number.ToString("00000");
		var rolls = GetComponentsInChildren<roll>();
		for (int i = 0; i < rolls.Length; ++i)
		{
			var r = rolls[i];
			r.SetNumber(Convert.ToInt16(numberString.Substring(i,1)));
		}
	}
	public void PlayRollAnimation(int numbe)
	{
		number = numbe;
		string numberString = numbe.ToString("00000");
		var rolls = GetComponentsInChildren<roll>();
		for (int i = 0; i < rolls.Length; ++i)
		{
			var r = rolls[i];
			r.RollToNumber(Convert.ToInt16(numberString.Substring(i,1)),rolls.Length - i - 1);
		}
	}
}
public class roll:MonoBehaviour{
	private UITexture sprite;
	void Awake()
	{
		sprite = GetComponent<UITexture>();
	}
	public void SetNumber(int num)
	{
		sprite.uvRect = new Rect(0,-0.1f * num,1,1);
	}

	public void RollToNumber(int number, int index)
	{
		// The fractional part of y is taken, so -0.3 becomes 0.7. With five rolls, the leftmost
		// gets index 4, which gives 14 seconds after a 0.6-second delay; number 3 ends at -5.3.
		float cur = sprite.uvRect.y - Mathf.FloorToInt(sprite.uvRect.y);
		DOTween.To(()=>{
			return cur;
		},(float val)=>{
			sprite.uvRect = new Rect(0,val,1,1);
		},-5 - 0.1f * number,6 + index * 2).SetEase(Ease.InOutCirc).SetDelay(index * 0.15f).OnComplete(Register);
	}
	public void Register()
	{
		CtrlBase<MoneyTreeModel,MoneyTreeCtrl>.ctrl.Register();
	}
}
