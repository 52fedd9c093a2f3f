/*
 * Registers one listener: broadcasting OpenPKWinnerWindow with a PKWinnerModel shows the winner
 * window directly, with no server request.
 */
using UnityEngine;

namespace Game
{
    public class PKWinnerNotify
    {
        public PKWinnerNotify()
        {

        }
        public static void Init()
        {
            Messenger.AddListener<PKWinnerModel>(NotifyTypes.OpenPKWinnerWindow, (delegate(PKWinnerModel m)
            {
                PKWinnerCtrl.Show(m);
            }));
        }
    }
}
