/*
 * Three labels, CurLabel, NexLabel and ConLabel, filled in that order from three strings. The
 * upgrade windows pass their curDesc, nextDesc and conDesc.
 */
using UnityEngine;

public class TechnologyUpDesc : Game.UIMerthodExtension
{
    private UILabel curLabel;
    private UILabel nextLabel;
    private UILabel conLabel;
    private void Start()
    {
        curLabel = GetChildUILabel("CurLabel");
        nextLabel = GetChildUILabel("NexLabel");
        conLabel = GetChildUILabel("ConLabel");
    }

    private void Update()
    {

    }

    public void RefreshView(string str,string str2,string str3)
    {
        curLabel.text = str;
        nextLabel.text = str2;
        conLabel.text = str3;
    }
}
