/*
 * Turns a held press on a hero sprite into a long-press event: pressing starts a timer coroutine
 * and releasing stops it. Holding past about 0.3 seconds sends the attached hero upward as
 * OnRoleLongPress.
 */
using UnityEngine;
using System.Collections;
using Game;


public class MemberRoleSprite : MonoBehaviour {
    
    public HeroModule heroData;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPress(bool isPressed)
    {
        if (isPressed)
            StartCoroutine("iOnPress");
        else
            StopCoroutine("iOnPress");
    }

    IEnumerator iOnPress()
    {
        float counter = 0;
        // The loop ends on the first frame that pushes accumulated time past 0.3 seconds.
        while (counter <= 0.3)
        {
            counter += Time.deltaTime;
            yield return null;
        }
        gameObject.SendMessageUpwards("OnRoleLongPress", heroData, SendMessageOptions.DontRequireReceiver);
    }
}
