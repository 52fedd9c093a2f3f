/*
 * Shifts the object sideways from its Awake position by an offset taken from a sprite's bounds.
 */
using UnityEngine;

public class Unity2DSpriteRole : MonoBehaviour {
	
	Vector3 originalPos;
	
	void Awake()
	{
		originalPos=transform.localPosition;
	}
	
	
	void Update () {
	
	}
	
	public void Cal(UI2DSprite sp)
	{
		Bounds bounds=sp.sprite2D.bounds;
		// For example, center.x -0.5 and extents.x 1 give 0.75, so the shift is -0.25 times the
		// width.
		float x=((-bounds.center.x)/bounds.extents.x)/2+0.5f;
		transform.localPosition=originalPos+new Vector3((0.5f-x)*sp.width,0,0);
	}
}
