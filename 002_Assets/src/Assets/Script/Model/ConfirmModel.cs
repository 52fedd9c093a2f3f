/*
 * Confirm prompt data: title, message, OK and cancel callbacks, and each button's sprite.
 */
using System;

namespace Game
{
    public class ConfirmModel : ModelBase
    {
        public string sTitle;
        public string sMsg;
        public Action dOkCallback;
        public Action dCancelCallback;
        public string sCancelButtonSprite;
        public string sOkButtonSprite;
    }
}
