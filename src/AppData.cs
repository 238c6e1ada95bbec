/*
 * Keeps app-level values as named DataObject members and runs a queue of popup messages, each
 * entry a one-key dictionary whose key ("alert" or "admin") gives its kind. gameMessage appends an
 * alert without showing it, while systemMessage puts one at the front and then calls
 * processMessageQueue, which removes and handles one entry. With game alert A queued, setting
 * systemMessage S gives [S, A]; S is shown and A waits for the next processMessageQueue call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppData : DataObject {
    private const string MSG_ALERT    = "alert";
    private const string MSG_ADMIN    = "admin";
    
    public AppData() {}

    // P R I V A T E  M E T H O D S ---------------------------------------------
    protected override void Awake() 
    {
        initMember("appVersion", string.Empty);
        initMember("scrollPosition", 0f);
        initMember("gambleGameIndex", 1);
        // The queue starts empty. It is changed by copying it to a local, editing that through
        // ArrayExt by ref, and assigning the result back through the setter.
        initMember("messageQueue", new Dictionary<string, object>[0]);

        initMember("nagTimeout", 0);
        initMember("rateTimeout", 0);

        initMember("adsTimeout", 0);

        // This is the one member here given an explicit GroupFilter (None); the rest use the
        // two-argument initMember.
        initMember("externalDataPollRate", 240, GroupFilter.None);
    }

    protected override void Start()
    {
    }

    // P R O P E R T I E S  -----------------------------------------------------
    public string appVersion {
        get { return (string)getMember("appVersion"); }
        set { setMember("appVersion", value); }
    }

    public float scrollPosition {
        get { return (float)getMember("scrollPosition"); }
        set { setMember("scrollPosition", value); }
    }

    public int gambleGameIndex {
        get { return (int)getMember("gambleGameIndex"); }
        set { setMember("gambleGameIndex", value); }
    }

    public Dictionary<string, object>[] messageQueue {
        get { return (Dictionary<string, object>[])getMember("messageQueue"); }
        set { setMember("messageQueue", value); }
    }

    public int externalDataPollRate {
        get { return (int)getMember("externalDataPollRate"); }
        set { setMember("externalDataPollRate", value); }
    }

    // M E T H O D S --------------------------------------------------------------
    public Dictionary<string, object> gameMessage {
        set {
            pushMessage(MSG_ALERT, value);
        }
    }

    public Dictionary<string, object> systemMessage {
        set {
            unshiftMessage(MSG_ALERT, value);
            processMessageQueue();
        }
    }

    public void processMessageQueue() {
        // Handles at most one entry per call; an empty queue does nothing.
        if (0 < messageQueue.Length) {
            Dictionary<string, object>[] queue = messageQueue;
            Dictionary<string, object> item = ArrayExt.shift(ref queue);
            messageQueue = queue;
            
            // Admin entries are taken off the queue, but nothing is shown for them.
            if (item.ContainsKey(MSG_ALERT))
            {
                processMessage((Dictionary<string, object>)item[MSG_ALERT]);
            }
            else if (item.ContainsKey(MSG_ADMIN))
            {
            }
        }
    }

    private void processMessage(Dictionary<string, object> msg) {
        ScreenPopup.Show(msg);
    }

    private void pushMessage(string type, Dictionary<string, object> msg) {
        Dictionary<string, object>[] queue = messageQueue;
        Dictionary<string, object> item = new Dictionary<string, object>();
        item.Add(type, msg);
        ArrayExt.push(ref queue, item);
        messageQueue = queue;
    }

    private void unshiftMessage(string type, Dictionary<string, object> msg) {
        Dictionary<string, object>[] queue = messageQueue;
        Dictionary<string, object> item = new Dictionary<string, object>();
        item.Add(type, msg);
        ArrayExt.unshift(ref queue, item);
        messageQueue = queue;
    }
}
