/*
 * Holds the game's default settings as named members of a DataObject and exposes typed properties
 * plus level, membership and bonus helpers. Awake registers every value through initMember, and
 * builds the per-level experience table, the level-bonus table and the card definition list as it
 * goes. Each property reads or writes the same key through getMember or setMember and casts the
 * result back to the type Awake stored. The level helpers treat the levels table as the experience
 * cost of each level, so they depend on Awake having run. Membership text comes from a fixed name
 * table indexed by a clamped tier number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppConfig : DataObject
{
    /// <summary>
    /// Tiers run from 0 to 4 and AMOUNT is the tier count. clamp_membership uses AMOUNT to cap an
    /// index at 4, so the order here must match membershipStrings.
    /// </summary>
    public enum MEMBERSHIP_LEVEL
    {
        BASIC=0,
        BRONZE=1,
        SILVER=2,
        GOLD=3,
        PLATINUM=4,
        AMOUNT=5
    };


    //max level cap
    private const int MAX_LEVEL=99;

    //members
    static private string[] membershipStrings = new string[]{
        "basic",
        "bronze",
        "silver",
        "gold",
        "platinum"
    };



    /// <summary>
    /// One scratch-card game entry. Card and game together tell entries apart, since several
    /// entries share a card number (card 14 has games 1 to 3). In every entry Awake builds,
    /// prizeOdds and prizeMultipliers are both eight values long.
    /// </summary>
    public struct gameDef
    {
        public int card;
        public int game;
        public int cost;
        public int level;
        public int payout;
        public int[] prizeOdds;
        public int[] prizeMultipliers;
    };
    /// <summary>
    /// Registers every default before any property or helper is used. The getters cast whatever
    /// getMember returns, so they need these keys to exist with these exact types.
    /// </summary>
    protected override void Awake()
    {
        initMember("remoteURL", "https://drive.google.com/uc?export=download&id=0B5yJMJ3b74CoTHBjMkYwUDc3NTA", DataFlags.SAVEABLE);
        initMember("sponsorURL", "https://sites.google.com/view/piabsponsor/home", DataFlags.SAVEABLE);

        var appInfo = new Dictionary<string, object>()
        {
            {"AppID", "ScratchBlingPro"},
            {"App Name", "Scratch Bling Pro"}
        };
        
        // ad_threshold is stored as a boxed int, so a reader must unbox it as int rather than as
        // long or float.
        var advertInfo = new Dictionary<string, object> () {
        	{"ad_threshold", 1000}
        };
        
        // ShareIncentives starts as false, so getRandomShareBonus returns 0 until this entry is
        // set to true. That method casts the entry to bool, so the value must stay a bool.
        var facebookInfo = new Dictionary<string, object>()
        {
            {"AppID", "YOUR_FACEBOOK_APP_ID"},
            {"AppLink", "https://fb.me/1893190220949965"},
            {"ShareImage", "http://i.imgur.com/VhTblWT.png"},
            {"ShareImageBigWin", "http://i.imgur.com/zA1TXca.png"},
            {"ShareImageLevelUp", "http://i.imgur.com/WUTNqy5.png"},
            {"ShareImageNewCard", "http://i.imgur.com/KJeEGBp.png"},
            {"InviteImage", "http://i.imgur.com/ClNbWfj.png"},
            {"ShareIncentives", false}
        };

        initMember("appInfo", appInfo, DataFlags.SAVEABLE);
        initMember("advertInfo", advertInfo, DataFlags.SAVEABLE);
        initMember("facebookInfo", facebookInfo, DataFlags.SAVEABLE);

        initMember("support_email", "support@examplegames.example", DataFlags.SAVEABLE);
        initMember("company_url", "https://www.facebook.com/examplegames", DataFlags.SAVEABLE);
        initMember("facebook_url", "https://www.facebook.com/examplegames", DataFlags.SAVEABLE);
        initMember("google_moregames_url", "https://play.google.com/store/apps/developer?id=Example+Games+ltd.&hl=en_GB", DataFlags.SAVEABLE);
        initMember("apple_moregames_url", "https://itunes.apple.com/gb/developer/example-games/id716848259", DataFlags.SAVEABLE);
        initMember("GoogleAnalyticsID", "YOUR_GOOGLE_ANALYTICS_ID", DataFlags.SAVEABLE);

        // These are boxed ints. The int properties unbox them with (int), so storing any other
        // numeric type under these keys makes the getter throw InvalidCastException.
        initMember("initial_amount", 2000, DataFlags.SAVEABLE);
        initMember("initial_collect_time", 30, DataFlags.SAVEABLE);
        initMember("collect_time", 3600, DataFlags.SAVEABLE);
        initMember("collect_value", 1000, DataFlags.SAVEABLE);

		// Maps the six buy keys to store product identifiers. buyMembershipIDs does the same for
		// the membership purchases.
		initMember("buyIDs", new Dictionary<string, string>() {
            {"buy1", "scratch_pro_buy1"},
            {"buy2", "scratch_pro_buy2"},
            {"buy3", "scratch_pro_buy3"},
            {"buy4", "scratch_pro_buy4"},
            {"buy5", "scratch_pro_buy5"},
            {"buy6", "scratch_pro_buy6"}}, DataFlags.SAVEABLE);
		
		initMember("buyMembershipIDs", new Dictionary<string, string>() {
            {"buyM1", "scratch_pro_buy_m1_20170312"},
            {"buyM2", "scratch_pro_buy_m2_20170312"},
            {"buyM3", "scratch_pro_buy_m3_20170312"},
            {"buyM4", "scratch_pro_buy_m4_20170312"},
            {"buyM5", "scratch_pro_buy_m5_20170312"},
            {"buyM6", "scratch_pro_buy_m6_20170312"}}, DataFlags.SAVEABLE);
		
		
		//[4000 * min(level, 1) + 3000 * level * (1.04 + (level - 1) / 600) ^ (level - 1)]
		double[] expLevels = new double[100];
		// The table has MAX_LEVEL + 1 = 100 slots, indices 0 to 99. For i=0 both terms are zero,
		// so the entry is 0. For i=1 the entry is 4000 + 3000*1*1.04^0 = 7000.
		for (int i = 0; i <= MAX_LEVEL; ++i) {
			// Mathf.Clamp(i, 0, 1) is 0 at level 0 and 1 from level 1 on, so the flat 4000 applies
			// only from level 1. (i-1)/600.0 is floating division, so the growth base rises a
			// little at each level. Math.Ceiling rounds the result up to whole experience.
			expLevels[i] = Math.Ceiling(4e3f*Mathf.Clamp(i, 0f, 1f) + 3e3*i*System.Math.Pow(1.04 + (i-1)/600.0, i-1));
		}
        // levels[i] is the experience spent to pass level i. levelFactorial, experience_to_level
        // and experience_to_progress all walk this array.
        initMember("levels", expLevels, DataFlags.SAVEABLE);
		
		int[] levelBonuses = new int[100];
		// Each later if overrides the earlier ones, so the highest threshold reached decides the
		// formula.
		for (int i = 0; i <= MAX_LEVEL; ++i) {
			// Below level 7 this gives i=0 → 800, i=2 → 1000 and i=6 → 1400.
			int value = 1000 + (i - 2) * 100;
			if (i >= 7)  value = 2000 + (i - 7) * 100;
			if (i >= 19) value = 3000 + (i - 19) * 200;
			// Traced values: i=18 → 3100 but i=19 → 3000, i=34 → 6000, i=35 → 10000 and i=99 →
			// 10000 + 64*5000 = 330000.
			if (i >= 35) value = 10000 + (i - 35) * 5000;
			levelBonuses[i] = value;
		}
        initMember("levelBonuses", levelBonuses, DataFlags.SAVEABLE);

        // These bounds are the final clamp in getRandomCoinBonus, whatever min and max a caller
        // passes.
        initMember("min_coin_bonus", 100, DataFlags.SAVEABLE);
        initMember("max_coin_bonus", 2500, DataFlags.SAVEABLE);

        // The RTP values are stored as float, which the float properties unbox directly.
        initMember("flipCoinRTP", 0.92f, DataFlags.SAVEABLE);
        initMember("highLowRTP", 0.92f, DataFlags.SAVEABLE);
        initMember("linkDinkRTP", 0.92f, DataFlags.SAVEABLE);
        initMember("slotMachineRTP", 0.92f, DataFlags.SAVEABLE);
        // Entries are listed in ascending level order, and each entry gets its own copy of the
        // same prize arrays.
        var gameDefs = new []{
            new gameDef{card=1,game=1,cost=100,level=1,payout=92,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=2,game=1,cost=200,level=2,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=3,game=1,cost=400,level=3,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=4,game=1,cost=350,level=5,payout=89,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=4,game=2,cost=350,level=5,payout=89,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=5,game=1,cost=1000,level=7,payout=88,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=6,game=1,cost=1400,level=10,payout=88,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=7,game=1,cost=2000,level=13,payout=88,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=8,game=1,cost=2500,level=16,payout=87,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=9,game=1,cost=3000,level=19,payout=87,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=10,game=1,cost=3500,level=23,payout=87,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=11,game=1,cost=2000,level=27,payout=87,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=11,game=2,cost=2000,level=27,payout=87,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=12,game=1,cost=2500,level=31,payout=88,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=12,game=2,cost=2500,level=31,payout=88,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=13,game=1,cost=3750,level=35,payout=89,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=13,game=2,cost=3750,level=35,payout=89,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=14,game=1,cost=3000,level=39,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=14,game=2,cost=3000,level=39,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=14,game=3,cost=3000,level=39,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=15,game=1,cost=3000,level=44,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=15,game=2,cost=3000,level=44,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=15,game=3,cost=3000,level=44,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=15,game=4,cost=3000,level=44,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=16,game=1,cost=6000,level=50,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=16,game=2,cost=7000,level=50,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=16,game=3,cost=7000,level=50,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=17,game=1,cost=12500,level=56,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=17,game=2,cost=12500,level=56,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=18,game=1,cost=10000,level=62,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=18,game=2,cost=10000,level=62,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=18,game=3,cost=10000,level=62,payout=90,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=19,game=1,cost=9000,level=68,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=19,game=2,cost=9000,level=68,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=19,game=3,cost=9000,level=68,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=19,game=4,cost=9000,level=68,payout=91,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=20,game=1,cost=12500,level=75,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=20,game=2,cost=12500,level=75,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=20,game=3,cost=12500,level=75,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}},
            new gameDef{card=20,game=4,cost=12500,level=75,payout=93,prizeOdds=new []{1,2,5,10,20,50,100,200},prizeMultipliers=new []{1,2,3,5,8,10,20,50}}
        };

        // Stored as a gameDef[], which the cardData property casts back.
        initMember("cardData", gameDefs, DataFlags.SAVEABLE);
    }

    // Use this for initialization
    protected override void Start()
    {
    }

    //get/set methods
    public string remoteURL
    {
        // Every property below follows this pattern. The getter casts the stored object to the
        // type Awake registered, and the setter replaces the value under the same key.
        get {return (string)getMember("remoteURL");}
        set {setMember("remoteURL", value);}
    }
    
    public string sponsorURL
    {
        get {return (string)getMember("sponsorURL");}
        set {setMember("sponsorURL", value);}
    }

    public Dictionary<string,object> appInfo
    {
        get {return (Dictionary <string, object>)getMember("appInfo");}
        set {setMember("appInfo", value);}
    }
    public Dictionary<string,object> advertInfo
    {
        get {return (Dictionary <string, object>)getMember("advertInfo");}
        set {setMember("advertInfo", value);}
    }

    public Dictionary<string,object> facebookInfo
    {
        get {return (Dictionary <string, object>)getMember("facebookInfo");}
        set {setMember("facebookInfo", value);}
    }
    
    public Dictionary<string,string> buyIDs
    {
        get {return (Dictionary <string, string>)getMember("buyIDs");}
        set {setMember("buyIDs", value);}
    }
	
	public Dictionary<string,string> buyMembershipIDs
    {
        get {return (Dictionary <string, string>)getMember("buyMembershipIDs");}
        set {setMember("buyMembershipIDs", value);}
    }
    
    public string support_email
    {
        get {return (string)getMember("support_email");}
        set {setMember("support_email", value);}
    }

    public string company_url
    {
        get {return (string)getMember("company_url");}
        set {setMember("company_url", value);}
    }

    public string facebook_url
    {
        get {return (string)getMember("facebook_url");}
        set {setMember("facebook_url", value);}
    }

    public string google_moregames_url
    {
        get {return (string)getMember("google_moregames_url");}
        set {setMember("google_moregames_url", value);}
    }

    public string apple_moregames_url
    {
        get {return (string)getMember("apple_moregames_url");}
        set {setMember("apple_moregames_url", value);}
    }

    public string GoogleAnalyticsID
    {
        get {return (string)getMember("GoogleAnalyticsID");}
        set {setMember("GoogleAnalyticsID", value);}
    }

    /// <summary>
    /// The (int) cast is an unboxing, so it works only if the stored object is exactly a boxed int.
    /// </summary>
    public int initial_amount
    {
        get {return (int)getMember("initial_amount");}
        set {setMember("initial_amount", value);}
    }

    public int initial_collect_time
    {
        get {return (int)getMember("initial_collect_time");}
        set {setMember("initial_collect_time", value);}
    }

    public int collect_time
    {
        get {return (int)getMember("collect_time");}
        set {setMember("collect_time", value);}
    }

    public int collect_value
    {
        get {return (int)getMember("collect_value");}
        set {setMember("collect_value", value);}
    }

    /// <summary>
    /// Indices run from 0 to 99, and levels[0] is 0.
    /// </summary>
    public double[] levels
    {
        get {return (double[])getMember("levels");}
        set {setMember("levels", value);}
    }

    public int[] levelBonuses
    {
        get {return (int[])getMember("levelBonuses");}
        set {setMember("levelBonuses", value);}
    }


    public int min_coin_bonus
    {
        get {return (int)getMember("min_coin_bonus");}
        set {setMember("min_coin_bonus", value);}
    }

    public int max_coin_bonus
    {
        get {return (int)getMember("max_coin_bonus");}
        set {setMember("max_coin_bonus", value);}
    }

    public float flipCoinRTP
    {
        get {return (float)getMember("flipCoinRTP");}
        set {setMember("flipCoinRTP", value);}
    }

    public float highLowRTP
    {
        get {return (float)getMember("highLowRTP");}
        set {setMember("highLowRTP", value);}
    }

    public float linkDinkRTP
    {
        get {return (float)getMember("linkDinkRTP");}
        set {setMember("linkDinkRTP", value);}
    }

    public float slotMachineRTP
    {
        get {return (float)getMember("slotMachineRTP");}
        set {setMember("slotMachineRTP", value);}
    }

    public gameDef[] cardData
    {
        get {return (gameDef[])getMember("cardData");}
        set {setMember("cardData", value);}
    }

    /// <summary>
    /// Returns null for a key that isn't present, so callers must check for null and cast the
    /// result themselves.
    /// </summary>
    public object getAppInfoProperty(string _property)
    {
        if (appInfo.ContainsKey (_property))
            return appInfo[_property];

        return null;
    }

    public object getFacebookInfoProperty(string _property)
    {
        if (facebookInfo.ContainsKey (_property))
            return facebookInfo[_property];

        return null;
    }

    /// <summary>
    /// Returns the sum of levels[0] through levels[level-2], plus 1. Trace for level 3: the index
    /// becomes 2, the loop adds levels[1] = 7000 and levels[0] = 0, and the result is 7001. Level 1
    /// gives 1, and level 0 or less gives 0.
    /// </summary>
    public double levelFactorial (int level) {
        level--;
        if (level<0 || level>levels.Length)
            return 0;
        double exp=0;
        // Post-decrement means the body first sees level-1 and stops after index 0, so it never
        // reads levels[level] itself.
        while (0<level--)
            exp+=levels[level];
        return exp+1;
    }

    public int experience_to_level (double exp) {
        int level=0;
        // Subtracts each level's cost while enough experience remains, stopping at index 99.
        // Because levels[0] is 0, any non-negative exp reaches at least 1. Trace for 8000: it
        // passes level 0, then subtracts 7000 at level 1, and 1000 < levels[2], so it returns 2.
        while (level<levels.Length-1 && exp>=levels[level])
            exp-=levels[level++];
        return level;
    }

    public float experience_to_progress (double exp) {
        int level=0;
        // Uses the same walk as experience_to_level but without the cap at the last index, so it
        // can pass all 100 entries.
        while (level<levels.Length && exp>=levels[level])
            exp-=levels[level++];
        // Returns the leftover experience as a fraction of the current level's cost. For 8000 that
        // is 1000/levels[2]. It returns 1 once every level has been paid, and 0 if the current
        // cost is not positive.
        return level==levels.Length ? 1f : levels[level]>0 ? (float)(exp/levels[level]) : 0f;
    }

    public string membership_string (int level) {
        // An out-of-range tier never indexes outside the table: -1 gives "basic" and 7 gives
        // "platinum".
        return membershipStrings[clamp_membership(level)];
    }

    private int clamp_membership (int level) {
        return Mathf.Clamp(level, 0, ((int)MEMBERSHIP_LEVEL.AMOUNT)-1);
    }
	
	public int getRandomCoinBonus(int max=2500, int min=0) {
		// Random.Range with ints excludes max. Integer division then multiplication rounds down to
		// a multiple of 100, for example 1234 → 1200. The clamp then uses min_coin_bonus and
		// max_coin_bonus, not min, so with the defaults a roll of 57 → 0 → 100.
		return Mathf.Clamp(UnityEngine.Random.Range(min,max)/100*100, min_coin_bonus, max_coin_bonus);
	}
	
	public int getRandomShareBonus(int max=2500, int min=0) {
        Debug.Log("facebookInfo.ContainsKey(\"ShareIncentives\") " + facebookInfo.ContainsKey("ShareIncentives"));
        // The (bool) cast throws if ShareIncentives holds a non-bool value. Otherwise this returns
        // a coin bonus only when the flag is true, and 0 in every other case.
        return facebookInfo.ContainsKey("ShareIncentives") && (bool)facebookInfo["ShareIncentives"] ? getRandomCoinBonus(max,min) : 0;
    }
	
	
    public string newMemberString (int level) {
		// The amount shown is collect_value times the user's collectMultiple. newMemberString and
		// oldMemberString differ only in their wording.
		return "Congratulations, you've become a Example Games VIP. As a " + UString.ToTitleCase(membership_string(level)) + " member you'll now receive " + UString.formatMoney(collect_value*Common.userData.collectMultiple) + " every hour!";
    }

    public string oldMemberString (int level) {
		return "Congratulations, you've been upgraded to a Example Games " + UString.ToTitleCase(membership_string(level)) + " member and you'll now receive " + UString.formatMoney(collect_value*Common.userData.collectMultiple) + " every hour!";
    }
}
