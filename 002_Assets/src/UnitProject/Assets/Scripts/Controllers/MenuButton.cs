using UnityEngine;

public class MenuButton : MonoBehaviour {

    public bool isLocked = false;
    public int iPrice = 0;
	// Use this for initialization
	void Start () {
        InitListeners();
	}

    void InitListeners()
    {
        // Needs the "ManuesView(Clone)" object to exist at Start. If it is missing, Find returns
        // null and this line throws.
        Game.MenusCtrl ctrl = GameObject.Find("ManuesView(Clone)").GetComponent<Game.MenusCtrl>();
        UIEventListener.Get(gameObject).onClick += ctrl.OnButtonClick;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
