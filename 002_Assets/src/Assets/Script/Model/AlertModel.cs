/*
 * Plain data for an alert: title, message, callback and OK button sprite.
 */
using System;

namespace Game
{
    public class AlertModel : ModelBase
    {
        public string sTitle;
        public string sMsg;
        public Action dCallback;
        public string sOkButtonSprite;
    }
}
