/*
 * Holds the player's saved game state as named DataObject members, each exposed through a typed
 * property that casts the stored object. Awake sets the defaults and marks most members Default |
 * Savable; Start registers property listeners, erases several members and subscribes to
 * DataChanged. The listeners chain together: experience raises unlockedLevel, which pays level
 * bonuses and unlocks cards, while balance, play count, gamble streak, membership and the enabled
 * flag trigger popups or tracking. Ten-character codes are checked through LegacyCodeSystem and
 * recorded in redeemedCodes so that each is honoured once. Savable members are sent to Tracking as
 * JSON, at most once per 300 seconds of fixed time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserData : DataObject {

    /// <summary>
    /// Holds the Time.fixedTime before which OnDataChanged skips saving; the starting value of 0
    /// lets the first change save at once.
    /// </summary>
    private float nextSave = 0;

    public UserData() {}

    // P R O P E R T I E S  -----------------------------------------------------
    public int[] unlockedCards {
        // Array members are changed by copying to a local, editing it through ArrayExt by ref and
        // assigning it back, so the change passes through setMember.
        get { return (int[])getMember("unlockedCards"); }
        set { 
            setMember("unlockedCards", value); 
        }
    }

    public string[] boughtItems {
        get { return (string[])getMember("boughtItems"); }
        set { 
            setMember("boughtItems", value);
        }
    }

    public string[] redeemedCodes {
        get { return (string[])getMember("redeemedCodes"); }
        set { 
            setMember("redeemedCodes", value); 
        }
    }

    public string playerID {
        get { return (string)getMember("playerID"); }
        set { setMember("playerID", value); }
    }

    public int installTime {
        get { return (int)getMember("installTime"); }
        set { setMember("installTime", value); }
    }

    public string installVersion {
        get { return (string)getMember("installVersion"); }
        set { setMember("installVersion", value); }
    }

    public int coins {
        // Every change to coins re-evaluates licensed through OnCoinPurchasesChanged.
        get { return (int)getMember("coins"); }
        set { setMember("coins", value); }
    }

    public int purchases {
        get { return (int)getMember("purchases"); }
        set { setMember("purchases", value); }
    }

    public float account {
        get { return (float)getMember("account"); }
        set { setMember("account", value); }
    }

    public int clock {
        // Read by remain, which measures the collection countdown from this value.
        get { return (int)getMember("clock"); }
        set { setMember("clock", value); }
    }

    public int money {
        // Watched by OnBalanceChanged, which tracks the record balance and the losing-streak
        // payout.
        get { return (int)getMember("money"); }
        set { 
            setMember("money", value); 
        }
    }

    public double experience {
        get { return (double)getMember("experience"); }
        set { setMember("experience", value); }
    }

    public int unlockedLevel {
        get { return (int)getMember("unlockedLevel"); }
        set { setMember("unlockedLevel", value); }
    }
    
    public int largestWin {
        get { return (int)getMember("largestWin"); }
        set { setMember("largestWin", value); }
    }
    
    public int largestBalance {
        get { return (int)getMember("largestBalance"); }
        set { setMember("largestBalance", value); }
    }

    public int playCount {
        get { return (int)getMember("playCount"); }
        set { setMember("playCount", value); }
    }

    public int gambleCount {
        get { return (int)getMember("gambleCount"); }
        set { setMember("gambleCount", value); }
    }
    
    public int consecutiveGambleCount {
        get { return (int)getMember("consecutiveGambleCount"); }
        set { setMember("consecutiveGambleCount", value); }
    }

    public bool losingStreakDetector {
        get { return (bool)getMember("losingStreakDetector"); }
        set { setMember("losingStreakDetector", value); }
    }

    public int lastVisitToSponsor {
        get { return (int)getMember("lastVisitToSponsor"); }
        set { setMember("lastVisitToSponsor", value); }
    }

    public int lastPostToFacebook {
        get { return (int)getMember("lastPostToFacebook"); }
        set { setMember("lastPostToFacebook", value); }
    }

    public int lastTapForCash {
        get { return (int)getMember("lastTapForCash"); }
        set { setMember("lastTapForCash", value); }
    }

    public int tapForCashLevel {
        get { return (int)getMember("tapForCashLevel"); }
        set { setMember("tapForCashLevel", value); }
    }

    public int tapForCashMaxLevel {
        get { return (int)getMember("tapForCashMaxLevel"); }
        set { setMember("tapForCashMaxLevel", value); }
    }

    public int redeemedCount {
        get { return (int)getMember("redeemedCount"); }
        set { setMember("redeemedCount", value); }
    }

    public int sessions {
        get { return (int)getMember("sessions"); }
        set { setMember("sessions", value); }
    }

    public int lastBrag {
        get { return (int)getMember("lastBrag"); }
        set { setMember("lastBrag", value); }
    }

    public int bragCount {
        get { return (int)getMember("bragCount"); }
        set { setMember("bragCount", value); }
    }

    public bool licensed {
        get { return (bool)getMember("licensed"); }
        set { setMember("licensed", value); }
    }

    public int membershipLevel {
        get { return (int)getMember("membershipLevel"); }
        set { setMember("membershipLevel", value); }
    }

    public int collectMultiple {
        get { return (int)getMember("collectMultiple"); }
        set { setMember("collectMultiple", value); }
    }

    // C A L C U L A T E D  P R O P E R T I E S------------------------------------
    public float progress
    {
        get { return Common.appConfig.experience_to_progress(experience); }
    }

    public int remain {
        // Gives the time left until collection, in Utils.TimeUTC units, clamped to
        // 0..collect_time. With collect_time 600, clock = now - 100 gives 500, and clock = now -
        // 700 gives -100, clamped to 0.
        get { return Mathf.Clamp(clock + Common.appConfig.collect_time - Utils.TimeUTC, 0, Common.appConfig.collect_time); }
    }

    public string formattedPlayerID {
        get
        {
            // The ID needs at least 16 characters or Substring throws. The first 16 are shown as
            // four groups of four joined by dashes, and any later characters are dropped.
            string id = playerID;
            return id.Substring(0, 4) + "-" + id.Substring(4, 4) + "-" + id.Substring(8, 4) + "-" + id.Substring(12, 4);
        }
    }

    // E V E N T S -------------------------------------------------------------
    protected override void Awake() {
        // These defaults are evaluated on every Awake, including a fresh random player ID and the
        // current time. SaveExternal passes GroupFilter.Savable to toJson, which matches the flag
        // set here.
        initMember("playerID", Utils.RandomHexBuffer(8),
            GroupFilter.Default | GroupFilter.Savable);
        initMember("installTime", Utils.TimeUTC, GroupFilter.Default | GroupFilter.Savable);
        initMember("installVersion", Common.appVersion, GroupFilter.Default | GroupFilter.Savable);

        initMember("purchases", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("boughtItems", new string[0], GroupFilter.Default | GroupFilter.Savable);
        initMember("coins", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("account", 0f, GroupFilter.Default | GroupFilter.Savable);

        initMember("membershipLevel", 0, GroupFilter.Default | GroupFilter.Savable);

        initMember("collectMultiple", 1, GroupFilter.Default | GroupFilter.Savable);
        initMember("licensed", false, GroupFilter.Default | GroupFilter.Savable);
        // 'enabled' has no typed property in this class; it is used here only by the
        // OnEnabledChanged listener registered in Start.
        initMember("enabled", true, GroupFilter.Default | GroupFilter.Savable);
        initMember("sessions", 0, GroupFilter.Default | GroupFilter.Savable);

        // Chosen so that remain starts at initial_collect_time (capped at collect_time), because
        // clock + collect_time - now = initial_collect_time. With initial 60 and collect 600,
        // clock = now - 540.
        initMember("clock", Utils.TimeUTC + Common.appConfig.initial_collect_time - Common.appConfig.collect_time,
            GroupFilter.Default | GroupFilter.Savable);
        initMember("money", Common.appConfig.initial_amount, GroupFilter.Default | GroupFilter.Savable);
        initMember("experience", 0d, GroupFilter.Default | GroupFilter.Savable);

        initMember("unlockedCards", new int[] { 1 }, GroupFilter.Default | GroupFilter.Savable);
        initMember("unlockedLevel", 1, GroupFilter.Default | GroupFilter.Savable);
        initMember("playCount", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("largestWin", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("largestBalance", 0, GroupFilter.Default | GroupFilter.Savable);

        initMember("gambleCount", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("consecutiveGambleCount", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("losingStreakDetector", false, GroupFilter.Default | GroupFilter.Savable);


        // This group, along with redeemedCodes, lastCodeEvaluated and lastBrag, uses the
        // two-argument initMember, without the Default | Savable flags the others pass.
        initMember("lastVisitToSponsor", 0);
        initMember("lastPostToFacebook", 0);

        initMember("lastTapForCash", 0);
        initMember("tapForCashLevel", 1);
        initMember("tapForCashMaxLevel", 1, GroupFilter.Default | GroupFilter.Savable);

        initMember("redeemedCount", 0, GroupFilter.Default | GroupFilter.Savable);
        initMember("redeemedCodes", new string[0]);
        initMember("lastCodeEvaluated", 0);
        initMember("lastBrag", 0);
        initMember("bragCount", 0, GroupFilter.Default | GroupFilter.Savable);

        // Seeded from nextHelpCode(null), the same call the helpCode setter makes when it is given
        // null.
        initMember("helpCode", LegacyCodeSystem.nextHelpCode(null), GroupFilter.Default | GroupFilter.Savable);
	}

    protected override void Start()
    {
        // Listeners are attached here in Start, after Awake has set every default.
        addPropertyListener("experience", OnExperienceChanged);
        addPropertyListener("unlockedLevel", OnLevelChanged);
        addPropertyListener("playCount", OnPlayCountChanged);

        addPropertyListener("coins", OnCoinPurchasesChanged);
        addPropertyListener("purchases", OnPurchaseMade);

        addPropertyListener("money", OnBalanceChanged);
        addPropertyListener("membershipLevel", OnMembershipLevelChanged);

        addPropertyListener("consecutiveGambleCount", OnConsecutiveGambleCount);
        
        addPropertyListener("enabled", OnEnabledChanged);

        // These are erased on every Start; none of these names is declared in Awake.
        eraseMember("deviceID");
        eraseMember("name");
        eraseMember("email");
        eraseMember("pushtoken");
        eraseMember("facebookAccessToken");

        // legacy data load
        if (redeemedCount < redeemedCodes.Length) {
            redeemedCount = redeemedCodes.Length;
        }

        // Each DataChanged event goes to the throttled save in OnDataChanged.
        AddEventListener("DataChanged", OnDataChanged);
    }

    // M E T H O D S  -----------------------------------------------------------
    public bool isCardUnlocked(int _index)
    {
        // A linear search over unlockedCards; -1 from IndexOf means the card is absent.
        return -1 != Array.IndexOf(unlockedCards, _index);
    }

    public void unlockCard(int _index)
    {
        // Returning early keeps unlockedCards free of duplicates for cards unlocked through this
        // method.
        if (isCardUnlocked(_index))
        {
            return;
        }

        int[] unlocked = unlockedCards;
        ArrayExt.push(ref unlocked, _index);
        unlockedCards = unlocked;
    }
    
    public int lastCodeEvaluated {
        get { return (int)getMember("lastCodeEvaluated"); }
        set { setMember("lastCodeEvaluated", value); }
    }
    
    private bool isCodeRedeemed(string code) {
        // An exact, case-sensitive string match against the stored list.
        return -1 != Array.IndexOf(redeemedCodes, code);
    }

    /// <summary>
    /// Returns -1 for a null code, a code not 10 characters long, or one LegacyCodeSystem rejects.
    /// Returns 0 for a code already used, or for an accepted one whose value is under 1000 and not
    /// a multiple of 100. Otherwise it returns the value, which this method does not add to money.
    /// For example, 500 and 1050 come back as they are, while 250 is recorded as redeemed yet
    /// returns 0.
    /// </summary>
    public int redeemApplink(string code) {
        if (null == code) {
            return -1;
        } else if (10 == code.Length) {
            Tracking.track("APPLINK", "applink redeem attempt", code);
            // Pruning runs before the lookup, so the lookup sees the trimmed list.
            pruneCodes();
            
            if (isCodeRedeemed(code)) {
                Tracking.track("APPLINK", "applink reused", code);
                return 0;
            }
            
            // Applink codes are checked with a salt taken from the app name, the same salt
            // generateCoinGiftCode and generateCoinGift use when they make codes.
            uint applink_salt = MHHash.FNV32(Common.appName);
            bool accepted = false;
            uint amount = 0;
            
            if (LegacyCodeSystem.isTimeCode(code, applink_salt, 2160)) {
                amount = LegacyCodeSystem.timeCodeValue(code, applink_salt);
                accepted = true;
            }
            
            if (accepted) {
                redeemedCount++;
                // Recording the code before returning sends a second attempt to the 'reused'
                // branch.
                invalidateCode(code);
                Tracking.track("APPLINK", "applink redeemed", code);
                
                if (0 == amount % 100 || 1000 <= amount) {
                    return (int)amount;
                } else {
                    return 0;
                }
            }
        }

        Tracking.track("APPLINK", "applink redeemed failed", code);
        return -1;
    }

    /// <summary>
    /// Codes are refused outright while lastCodeEvaluated lies in the future, and every other call
    /// stamps it with the current time. The method returns true with a message for a reused or
    /// accepted code, and false for a rejected 10-character code or a code of any other length.
    /// Unlike redeemApplink, the salt comes from hashKey, and a help code is tried before a time
    /// code.
    /// </summary>
    public bool redeemCode(string code, out string output, string hashKey) {
        if (lastCodeEvaluated > Utils.TimeUTC) {
            output = "code system disabled";
            return false;
        }

        lastCodeEvaluated = Utils.TimeUTC;
        
        if (10 == code.Length) {
            Tracking.track("PROMO", "code entered", code);
            pruneCodes();
            
            if (isCodeRedeemed(code)) {
                Tracking.track("PROMO", "code reused", code);
                output = "already redeemed";
                return true;
            }
            
            uint promo_salt = MHHash.FNV32(hashKey);
            bool accepted = false;
            uint amount = 0;
            
            if (LegacyCodeSystem.isHelpCode(code, helpCode, promo_salt)) {
                // Setting null makes the setter store a new code from nextHelpCode, so each help
                // code is accepted once.
                helpCode = null;
                amount = LegacyCodeSystem.helpCodeValue(code, promo_salt);
                accepted = true;
            } else if (LegacyCodeSystem.isTimeCode(code, promo_salt, 2160)) {
                amount = LegacyCodeSystem.timeCodeValue(code, promo_salt);
                accepted = true;
            }
            
            if (accepted) {
                redeemedCount++;
                invalidateCode(code);
                Tracking.track("PROMO", "code redeemed", code);
                
                // Branch order matters here. 100 and 200 pay money because the multiple-of-100
                // test comes first, 0 also lands here and adds nothing, and 1000 or more always
                // pays money. Only values 1 to 99 select a level, and 110 to 114 set membership.
                if (0 == amount % 100 || 1000 <= amount) {
                    money += (int)amount;
                    output = "" + UString.formatMoney((int)amount, 0) + " added successfully.";
                    return true;
                } else if (0 < amount && 100 > amount) {
                    // Sets experience to the start of the chosen level; for example, code value 5
                    // gives levelFactorial(6).
                    experience = Common.appConfig.levelFactorial((int)amount + 1);
                    output = "level " + amount + " selected.";
                    return true;
                } else if (110 == amount) {
                    // Membership codes assign the level directly, so they can lower it;
                    // OnMembershipLevelChanged announces only increases.
                    collectMultiple = 1;
                    membershipLevel = 0;
                    output = "basic membership set.";
                    return true;
                } else if (111 == amount) {
                    collectMultiple = 2;
                    membershipLevel = 1;
                    output = "bronze membership set.";
                    return true;
                } else if (112 == amount) {
                    collectMultiple = 5;
                    membershipLevel = 2;
                    output = "silver membership set.";
                    return true;
                } else if (113 == amount) {
                    collectMultiple = 10;
                    membershipLevel = 3;
                    output = "gold membership set.";
                    return true;
                } else if (114 == amount) {
                    collectMultiple = 25;
                    membershipLevel = 4;
                    output = "platinum membership set.";
                    return true;
                } else {
                    // Accepted values outside the ranges above, such as 101 or 115, are still
                    // recorded as redeemed and reported as success.
                    output = "reserved code! " + amount;
                    return true;
                }
            }

            Tracking.track("PROMO", "code failed", code);
            output = "invalid or expired code";
            return false;
        }
        
        output = "not a code";
        return false;
    }

    public string helpCode {
    	get {
            // A null stored value is replaced through the setter before it is read.
            if (null == getMember("helpCode")) {
                helpCode = null;
            }
            return (string)getMember("helpCode"); 
        }
        set {
            if (null == value) {
                value = LegacyCodeSystem.nextHelpCode(value);
            }
            setMember("helpCode", value);
        }
    }

    public string generateCoinGiftCode(int coins = 250, int hrs = 24) {
        // The code is recorded in this player's own redeemedCodes right away, so the player who
        // generated it cannot redeem it.
        string code = LegacyCodeSystem.makeTimeCode((uint)coins, (uint)hrs, MHHash.FNV32(Common.appName));
        invalidateCode(code);
        return code;
    }

    public string generateCoinGift(int coins = 250) {
        // The int overload of Random.Range excludes its maximum, so the code stays valid for 24 to
        // 83 hours.
        int validHours = UnityEngine.Random.Range(24, 84);
        string code = LegacyCodeSystem.makeTimeCode((uint)coins, (uint)validHours, MHHash.FNV32(Common.appName));
        invalidateCode(code);
        return UString.formatMoney(coins) + " bonus code* (valid for " + validHours + " hours): " + code + "\n*this code can only be redeemed by other players";
    }

    private void invalidateCode(string code) {
        // Appends with no duplicate check.
        string[] codes = redeemedCodes;
        ArrayExt.push(ref codes, code);
        redeemedCodes = codes;
    }

    /// <summary>
    /// Does nothing at 64 codes or fewer. Above that, it removes up to _prune entries that fail the
    /// app-name time-code test, keeping codes still valid as applinks. It then drops the oldest
    /// entries from the front until at most 256 remain. For example, 300 codes with four removable
    /// ones become 296 and then 256.
    /// </summary>
    private void pruneCodes(int _prune = 4) {
        if (redeemedCodes.Length <= 64) {
            return;
        }
        
        uint applink_salt = MHHash.FNV32(Common.appName);
        
        for (int n = 0; n < redeemedCodes.Length && 0 < _prune; n++) {
            if (LegacyCodeSystem.isTimeCode(redeemedCodes[n], applink_salt, 2160)) {
                // delay 3 months before clipping time codes
            } else {
                redeemedCodes = ArrayExt.RemoveAt(redeemedCodes, n);
                _prune--;
            }
        }
        
        while (256 < redeemedCodes.Length) {
            redeemedCodes = ArrayExt.RemoveAt(redeemedCodes, 0);
        }
    }

    public void saveBuyItem(string id) {
        // Appends through a local copy so the new array passes through setMember; repeated ids are
        // kept.
        string[] items = boughtItems;
        ArrayExt.push(ref items, id);
        boughtItems = items;
    }

    void OnDataChanged(EventListenerArgs e)
    {
        // Saves at most once per 300 s of Time.fixedTime, and changes inside that window are not
        // sent until a later change after it. With a save at 10, a change at 200 is skipped and
        // one at 320 saves.
        if (nextSave > Time.fixedTime) { return; }
        nextSave = Time.fixedTime + 300f;
        SaveExternal();
    }

    void SaveExternal()
    {
        // Also called directly on level gains and purchases; those calls send at once without
        // moving nextSave.
        Tracking.track("PLAYER", formattedPlayerID, toJson(GroupFilter.Savable));
    }

    void OnExperienceChanged(System.Object sender, PropertyListenerArgs e) {
        // The level only ever rises here, so lowering experience leaves unlockedLevel alone. A
        // rise fires OnLevelChanged.
        int level = Common.appConfig.experience_to_level((double)e.NewValue);
        if (unlockedLevel < level) {
            unlockedLevel = level;
        }
    }

    void OnConsecutiveGambleCount(System.Object sender, PropertyListenerArgs e) {
        int streak = (int)e.NewValue;
        // The award doubles with each extra gamble, starting from 100 at a streak of 3, so 4 gives
        // 200 and 5 gives 400. The shift is capped at 8 (25,600), which the clamp cuts to 25,000
        // from a streak of 11 onward. The popup goes to the front of the queue and is shown at
        // once.
        if (3 <= streak) {
            int award = (1 << Mathf.Min(streak - 3, 8)) * 100;
            award = Mathf.Clamp(award, 100, 25000);
            Common.appData.systemMessage = new Dictionary<string, object>{
                { "title", "New Record !!" },
                { "body", "You have just gambled " + streak + " consecutive times. Here is your " + UString.formatMoney(award) + " bonus" },
                { "button1", "Great!" },
                { "coins", award }
            };
        }
    }    

    void OnPlayCountChanged(System.Object sender, PropertyListenerArgs e) {
        int count = (int)e.NewValue;
        // Fires at 100, 200, 500 and every multiple of 1000. The payoff is ten times the count,
        // capped at 50,000, so 500 gives 5,000 and 5000 and above give 50,000. It is queued as a
        // game message, so it shows on a later processMessageQueue call.
        if (100 == count || 200 == count || 500 == count
            || (1000 <= count && 0 == count % 1000)) {
            int payoff = Mathf.Min(count * 10, 50000);
            Common.appData.gameMessage = new Dictionary<string, object> {
                { "title", "Keen Player Bonus !!" },
                { "body", "You must really love this game\nHere is a " + UString.formatMoney(payoff) + " bonus for you" },
                { "button1", "Great!" },
                { "coins", payoff }
            };
        }
    }

    void OnLevelChanged(System.Object sender, PropertyListenerArgs e) {
        // Only increases are handled.
        if ((int)e.OldValue >= (int)e.NewValue) {
            return;
        }

        SaveExternal();

        // Pays for every level passed, not just the last. Going from 3 to 5 pays levels 4 and 5,
        // with share bonus bases of 180 and 200 (100 + level × 20). levelBonuses is indexed by
        // level number.
        for (int level = (int)e.OldValue + 1; level <= (int)e.NewValue; level++) {
            int payoff = Common.appConfig.levelBonuses[level];
            int share = Common.appConfig.getRandomShareBonus(100 + level * 20);
            DisplayMessage.AddLevelBonus(level, payoff, share);
        }

        int currLevel = (int)e.NewValue;
        // Then unlocks every card whose level is at or below the new level and that is not yet
        // unlocked, each with a share bonus based on 1000 + card key × 100.
        foreach (KeyValuePair<int, Card> kvp in CardFactory.cards) {
            if (kvp.Value.level <= currLevel && !isCardUnlocked(kvp.Key)) {
                unlockCard(kvp.Key);
                int share = Common.appConfig.getRandomShareBonus(1000 + kvp.Key * 100);
                DisplayMessage.AddCardBonus(kvp.Key, share);
            }
        }
    }

    void OnCoinPurchasesChanged(System.Object sender, PropertyListenerArgs e) {
        // Recomputed on every change to coins, so licensed can turn false again if coins fall
        // below the threshold.
        licensed = evaluateLicensing();
    }

    int membershipLevelAdvance {
        set {
            // this will advance the membership level but not force it lower
            if (membershipLevel < value) {
                membershipLevel = value;
            }
        }
    }

    void OnPurchaseMade(System.Object sender, PropertyListenerArgs e) {
        // Sends a save only when the purchase count rises.
        if ((int)e.NewValue > (int)e.OldValue) {
            SaveExternal();
        }
    }

    bool evaluateLicensing() {
        // ad_threshold is unboxed straight to int, so the config must hold an int under that key.
        if (coins >= (int)Common.appConfig.advertInfo["ad_threshold"]) {
            return true;
        }
        
        return false;
    }

    void OnBalanceChanged(System.Object sender, PropertyListenerArgs e) {
        int balance = (int)e.NewValue;
        // A new record above 25,000 with more than 500 plays arms the detector, and it is re-armed
        // only by a later record.
        if (largestBalance < balance) {
            largestBalance = balance;

            if (25000 < balance && 500 < playCount) {
                losingStreakDetector = true;
            }
        }

        // Once armed, a balance under 10% of the record pays 8% of the record, rounded down to a
        // hundred, and disarms the detector. With a record of 123,456, it triggers below 12,345.6
        // and pays (int)98.76 × 100 = 9,800.
        if (losingStreakDetector && balance < (largestBalance * 0.1)) {
            losingStreakDetector = false;
            int payoff = (int)(largestBalance * 0.08 * 0.01) * 100;
            Common.appData.gameMessage = new Dictionary<string, object> {
                    { "title", "Losing Streak" },
                    { "body", "We can see you have been on a bit of a losing streak.\n\nHere's " + UString.formatMoney(payoff) + " on the house" },
                    { "button1", "Great!" },
                    { "coins", payoff }
            };
        }
    }

    void OnMembershipLevelChanged(System.Object sender, PropertyListenerArgs e) {
        if ((int)e.OldValue >= (int)e.NewValue) {
            return;
        }

        // The text depends on whether the player already had a membership (old level above 0).
        // membershipDialogCallback is passed to the popup and sets flashMembership on the
        // interface screen.
        ScreenPopup.Show("Membership Announcement", 
            (0 < (int)e.OldValue) ? Common.appConfig.oldMemberString((int)e.NewValue) : Common.appConfig.newMemberString((int)e.NewValue), 
            "Great", membershipDialogCallback);

        Tracking.track("MEMBERS", Common.appConfig.membership_string((int)e.NewValue), playerID);
    }

    void membershipDialogCallback() {
        MainCanvas.screenInterface.GetComponent<ScreenInterface>().flashMembership = true;
    }

    void OnEnabledChanged(System.Object sender, PropertyListenerArgs e) {
        // Writes that leave the flag unchanged are ignored. Both outcomes go to the front of the
        // message queue and show at once; the disabled popup carries no button1 entry.
        if ((bool)e.OldValue == (bool)e.NewValue) {
            return;
        }

        bool isEnabled = (bool)e.NewValue;
        Tracking.track("PLAYER", (isEnabled)?"account enabled":"account disabled", playerID);
        if (!isEnabled) {
            Tracking.track("FRAUD", "player account disabled", playerID);
        }

        if (isEnabled) {
            Common.appData.systemMessage = new Dictionary<string, object> {
                { "title", "Account Enabled" },
                { "body", "Your account has been restored.\nThank you for playing " + Common.appName },
                { "button1", "OK" }
            };
        } else {
            Common.appData.systemMessage = new Dictionary<string, object> {
                { "title", "Account Disabled" },
                { "body", "We have detected fraudulent activity on this account and your game has been disabled\nPlease contact support@symelix if you feel this is in error" }
            };
        }
    }

    public void AwardWinBonus(int winnings) {
        // The cost comes from the card last added to unlockedCards, or is 1 if there are none. A
        // cost of 0 makes multiple 0, so no bonus is paid.
        int highestCost = unlockedCards.Length > 0 ? CardFactory.getCard(unlockedCards[unlockedCards.Length - 1]).cost : 1;
        // This is integer division, so cost 50 and winnings 600 give 12, a HUGE WIN. 20 or more is
        // GIANT, 5 to 9 is BIG, and below 5 pays nothing. The share bonus is based on a tenth of
        // the winnings.
        int multiple = (highestCost > 0 ) ? winnings / highestCost : 0;

        if (multiple >= 5) {
            string title;
            if (multiple >= 20) title = "GIANT WIN";
            else if (multiple >= 10) title = "HUGE WIN";
            else if (multiple >= 5) title = "BIG WIN";
            else title = null;
            
            int share = Common.appConfig.getRandomShareBonus(winnings/10);
            DisplayMessage.AddWinBonus("AWESOMENESS", title, winnings, share);
        }
    }
}
