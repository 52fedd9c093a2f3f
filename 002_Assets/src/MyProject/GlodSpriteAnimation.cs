/*
 * Repeatedly lifts a sprite 50 units over 0.5 s, restarting each time from y -10 at a random x
 * near the label.
 */
using UnityEngine;

public class GlodSpriteAnimation : MonoBehaviour {
    private UI2DSprite sp;
    public UILabel jinBiLabel;
	// Use this for initialization
    void Start()
    {
        sp = GetComponent<UI2DSprite>();
        Init();

    }

    void OnDestroy()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

    private void StartAnimation()
    {
        var tr = transform.localPosition;
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(tr.x,tr.y+50,tr.z)).SetOnFinished(Init);

    }

    private void Init()
    {
        int labelwidth = jinBiLabel.width;
        int offset = labelwidth / 2 + 5;
        // The upper bound is exclusive, so a 100-wide label gives x in -55..55.
        int x= Random.Range(-offset, offset+1);

        gameObject.transform.localPosition = new Vector3(x, -10, 0);

        StartAnimation();
    }

    
}
