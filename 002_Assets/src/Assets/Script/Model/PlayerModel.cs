/*
 * Player account state, reached through the static instance accessor: currency balances, team
 * size, map position, production rates and login details. Most numeric setters raise dataChanged
 * only when the new value differs, and bProductFlag raises its own productFlagChanged instead, so
 * a reader of those flags can tell that something changed. OnDoubleOn and OnDoubleEnd switch the
 * experience and gold multipliers, manage one timer named "DoubleTimer" and broadcast each switch.
 * IsEnough checks a balance by resource type. The user code is mirrored into PlayerPrefs.
 */
using Newtonsoft.Json.Linq;

/// <summary>
/// 玩家实质数据
/// </summary>
namespace Game
{
    public class PlayerModel : ModelBase
    {
        /// <summary>
        /// Reads Singleton&lt;PlayerModel&gt;.It on every access. The class keeps no static copy of
        /// its own.
        /// </summary>
        public static PlayerModel instance{
            get{
                return Singleton<PlayerModel>.It;
            }
        }
        public int iHeroId;

        private long _lGoldMan;
        /// <summary>
        /// The setter raises dataChanged only on a real change, so writing the same amount again
        /// leaves the flag untouched. The other long balances, team counts and location ids below
        /// use the same pattern.
        /// </summary>
        public long lGoldMan
        {
            get
            {
                return _lGoldMan;
            }
            set
            {
                if (value != _lGoldMan)
                {
                    this.dataChanged = true;
                    _lGoldMan = value;
                }
            }
        }
        private string _sNickName;
        /// <summary>
        /// Unlike most setters here, the nickname never raises dataChanged.
        /// </summary>
        public string sNickName{
            get { return _sNickName; }
            set { _sNickName = value; }
        }
        private long _lGold;
        public long lGold
        {
            get
            {
                return _lGold;
            }
            set
            {
                if (value != _lGold)
                {
                    this.dataChanged = true;
                    _lGold = value;
                }
            }
        }

        /// <summary>
        /// Set to true by the tracking setters. No member of this class sets it back to false.
        /// </summary>
        public bool dataChanged;
        /// <summary>
        /// Starts true, so the first check sees a change even before bProductFlag is assigned.
        /// After that, only the bProductFlag setter raises it.
        /// </summary>
        public bool productFlagChanged = true;

        private long _lPlaque;
        public long lPlaque
        {
            get
            {
                return _lPlaque;
            }
            set
            {
                if (value != _lPlaque)
                {
                    this.dataChanged = true;
                    _lPlaque = value;
                }
            }
        }
        private long _lHungry;
        public long lHungry
        {
            get
            {
                return _lHungry;
            }
            set
            {
                if (value != _lHungry)
                {
                    this.dataChanged = true;
                    _lHungry = value;
                }
            }
        }
        private long _lLottery;
        public long lLottery
        {
            get
            {
                return _lLottery;
            }
            set
            {
                if (value != _lLottery)
                {
                    this.dataChanged = true;
                    _lLottery = value;
                }
            }
        }
        private long _lBloodDiamond;
        public long lBloodDiamond
        {
            get
            {
                return _lBloodDiamond;
            }
            set
            {
                if (value != _lBloodDiamond)
                {
                    this.dataChanged = true;
                    _lBloodDiamond = value;
                }
            }
        }

        private long _lFightPower;
        public long lFightPower
        {
            get { return _lFightPower; }
            set
            {
                if (value != _lFightPower)
                {
                    this.dataChanged = true;

                    _lFightPower = value;
                }
            }
        }
        private int _iMemberInTeam;
        public int iMemberInTeam
        {
            get { return _iMemberInTeam; }
            set
            {
                if (value != _iMemberInTeam)
                {
                    this.dataChanged = true;

                    _iMemberInTeam = value;
                }
            }
        }
        private int _iMemberMax;
        public int iMemberMax
        {
            get { return _iMemberMax; }
            set
            {
                if (value != _iMemberMax)
                {
                    this.dataChanged = true;

                    _iMemberMax = value;
                }
            }
        }
        /// <summary>
        /// An auto-property, so changing the hunger cap does not raise dataChanged.
        /// </summary>
        public int iMaxHungry { get; set; }
        /// <summary>
        /// True at zero and also for any negative lHungry.
        /// </summary>
        public bool isBaoZuZero
        {
            get
            {
                return lHungry <= 0;
            }
        }
        private int _WorldId;
        public int WorldId
        {
            get
            {
                return _WorldId;
            }
            set
            {
                if (value != this._WorldId)
                {
                    this.dataChanged = true;
                    this._WorldId = value;
                }
            }
        }
        private int _AreaId;
        public int AreaId
        {
            get
            {
                return _AreaId;
            }
            set
            {
                if (value != this._AreaId)
                {
                    this.dataChanged = true;
                    this._AreaId = value;
                }
            }
        }
        private int _PointId;
        public int PointId
        {
            get
            {
                return _PointId;
            }
            set
            {
                if (value != this._PointId)
                {
                    this.dataChanged = true;
                    this._PointId = value;
                }
            }
        }
        private bool _bProductFlag;
        /// <summary>
        /// Raises productFlagChanged rather than dataChanged, so a flip of this flag is tracked
        /// apart from balance changes.
        /// </summary>
        public bool bProductFlag
        {
            get { return this._bProductFlag; }
            set
            {
                if (value != this._bProductFlag)
                {
                    this.productFlagChanged = true;
                    this._bProductFlag = value;
                }
            }
        }

        /// <summary>
        /// Production multipliers, where 1 is the normal rate. OnDoubleOn replaces both, and
        /// OnDoubleEnd puts both back to 1.
        /// </summary>
        public float expSpeed = 1f;
        public float goldSpeed = 1f;
        public  int expPool;
        public  int expPerSecond;
        public int goldPerSecond;
        private long _lDetonator;
        public long lDetonator
        {
            get
            {
                return _lDetonator;
            }
            set
            {
                if (value != _lDetonator)
                {
                    this.dataChanged = true;
                    _lDetonator = value;
                }
            }
        }
        private long _lHeroFragment;
        public long lHeroFragment
        {
            get
            {
                return _lHeroFragment;
            }
            set
            {
                if (value != _lHeroFragment)
                {
                    this.dataChanged = true;
                    _lHeroFragment = value;
                }
            }
        }
        /// <summary>
        /// Plain fields, so changing a soul count raises no flag, although IsEnough still checks
        /// these values.
        /// </summary>
        public long lSoul1;
        public long lSoul2;
        public long lSoul3;
        public long lSoul4;

        public string sHeorIconId;
        public int iHeroQuality;

        public LeagueType leagueType;
        public int iLeagueRank;

        public bool LoginFlag;
        public int serverId;
        public string sLoginId;
        public bool bTestUserFlag;
        public bool isReview;
        
        private string _sUserCode;
        /// <summary>
        /// The comparison is against the PlayerPrefs value, not the field. The same code assigned
        /// twice flags a change only the first time. The value is stored both in the field and
        /// under "usercode".
        /// </summary>
        public string sUserCode{
            get{ return _sUserCode; }
            set
            {
                if (value != UnityEngine.PlayerPrefs.GetString("usercode"))
                    this.userCodeChanged = true;
                _sUserCode = value;
                UnityEngine.PlayerPrefs.SetString("usercode", value);
            }
        }
        /// <summary>
        /// Plain fields with no change tracking.
        /// </summary>
        public int iPickaxeNumber;
        public long TianTiCoin;
        public long FamilyCoin;
        /// <summary>
        /// Set by sUserCode when a new code differs from the stored one. Nothing here clears it.
        /// </summary>
        public bool userCodeChanged;
        public bool serverChanged;

        /// <summary>
        /// Starts a production boost: replaces the end timer, sets both multipliers and broadcasts
        /// DoubeProduceOn.
        /// </summary>
        public void OnDoubleOn(float expFactor, float goldFactor, long remainTime)
        {
            // Removes any timer under this name first, so a repeated call starts over from the new
            // remaining time.
            Timer.RemoveTimer("DoubleTimer");
            // With no time left, no end timer is set. The factors below still apply until
            // OnDoubleEnd runs.
            if (remainTime > 0)
            {
                // remainTime / 1000 is integer division, cast to int: 4500 gives 4 and 999 gives
                // 0. When the timer fires, it posts Modules.RandomDouble with an empty JArray.
                Timer.AddTimer("DoubleTimer", (int)(remainTime / 1000), null, (p) =>
                {
                    NetWork.Post(Modules.RandomDouble, new JArray(), 1f, null, false);
                });
            }

            this.goldSpeed = goldFactor;
            this.expSpeed = expFactor;
            // The broadcast passes expSpeed and goldFactor, which at this point equal the two
            // stored speeds.
            Messenger.Broadcast<float,float>(NotifyTypes.DoubeProduceOn, this.expSpeed,goldFactor);
        }
        /// <summary>
        /// Ends the boost: removes the pending timer, resets both multipliers to 1 and broadcasts
        /// DoubeProduceOff.
        /// </summary>
        public void OnDoubleEnd()
        {
            Timer.RemoveTimer("DoubleTimer");
            this.goldSpeed = 1;
            this.expSpeed = 1;
            Messenger.Broadcast(NotifyTypes.DoubeProduceOff);
        }

        /// <summary>
        /// Each long balance is converted to float before it is compared with amount. For example,
        /// lGold 100 gives true for an amount of 100 and false for 100.5. Large balances compare at
        /// float precision.
        /// </summary>
        public bool IsEnough(Resource type, float amount)
        {
            switch (type)
            {
                case Resource.Plaque:
                    return this.lPlaque >= amount;
                case Resource.Hungry:
                    return this.lHungry >= amount;
                case Resource.Lottery:
                    return this.lLottery >= amount;
                case Resource.Gold:
                    return this.lGold >= amount;
                case Resource.GlodMan:
                    return this.lGoldMan >= amount;
                case Resource.BloodDiamond:
                    return this.lBloodDiamond >= amount;
                case Resource.Detonator:
                    return lDetonator >= amount;
                case Resource.HeroFragment:
                    return lHeroFragment >= amount;
                case Resource.Soul1:
                    return lSoul1 >= amount;
                case Resource.Soul2:
                    return lSoul2 >= amount;
                case Resource.Soul3:
                    return lSoul3 >= amount;
                case Resource.Soul4:
                    return lSoul4 >= amount;
                // Any resource type without a case counts as not enough.
                default:
                    return false;
            }
        }
    }
}
