/*
 * Shows bonus popups (win, level-up, card) either at once or later, one at a time. The Show
 * methods write their arguments into the single popup object MainCanvas holds for that kind and
 * activate it. The Add methods instead wrap the same arguments in a request and put it on a static
 * first-in, first-out queue, and each Pump call replays the oldest request through its Show
 * method.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayMessage : MonoBehaviour
{
    // static interface - Add/Pump model
    public static GameObject ShowWinBonus( string title, string body, int win_amount, int share_bonus )
    {
        // Each kind of popup is one shared object, so showing a second win before the first is
        // closed overwrites the values on the visible popup.
        GameObject go = MainCanvas.screenPopupWin;
        ScreenPopupWin popup = go.GetComponent<ScreenPopupWin>();
        popup.body = body;
        popup.amount = win_amount;
        popup.share_bonus = share_bonus;
        popup.gameObject.SetActive( true );
        return popup.gameObject;
    }
    public static GameObject ShowLevelBonus
        ( int new_level, int instant_bonus, int share_bonus )
    {
        GameObject go = MainCanvas.screenPopupLevel;
        ScreenPopupLevel popup = go.GetComponent<ScreenPopupLevel>();
        popup.new_level = new_level;
        popup.instant_bonus = instant_bonus;
        popup.share_bonus = share_bonus;
        popup.gameObject.SetActive( true );
        return popup.gameObject;
    }
    public static GameObject ShowCardBonus
        ( int card_index, int share_bonus )
    {
        // Hides the cover image on the card screen before the card popup opens; if screenCard has
        // no child named ImageCovered, Find returns null and this line throws.
        GameObject cover = MainCanvas.screenCard.transform.Find("ImageCovered").gameObject;
        cover.GetComponent<UnityEngine.UI.RawImage>().enabled = false;
        GameObject go = MainCanvas.screenPopupCard;
        ScreenPopupCard popup = go.GetComponent<ScreenPopupCard>();
        popup.gameObject.SetActive( true );
        popup.card_index = card_index;
        popup.share_bonus = share_bonus;
        return popup.gameObject;
    }
    /// <summary>
    /// Shows at most one queued popup per call and returns the object just shown, or null when the
    /// queue is empty, so the caller can tell whether anything was left.
    /// </summary>
    public static GameObject Pump()
    {
        if ( queue.Count == 0 ) return null;
        return queue.Dequeue().Invoke();
    }
    public static void AddWinBonus( string title, string body, int win_amount, int share_bonus )
    {
        // Only stores the arguments; nothing appears on screen until Pump reaches this request.
        queue.Enqueue( new WinMessageData( title, body, win_amount, share_bonus) );
    }
    public static void AddLevelBonus( int new_level, int instant_bonus, int share_bonus )
    {
        queue.Enqueue( new LevelMessageData( new_level, instant_bonus, share_bonus) );
    }
    public static void AddCardBonus( int card, int share_bonus )
    {
        queue.Enqueue( new CardMessageData( card, share_bonus ) );
    }
    // internals
    // These classes define a delayed display request
    private abstract class DisplayMessageData
    {
        /// <summary>
        /// Each subclass keeps the arguments of one Add call and replays them into the matching
        /// Show method, which lets one queue hold all three kinds.
        /// </summary>
        public abstract GameObject Invoke();
    }
    private class WinMessageData: DisplayMessageData
    {
        public WinMessageData( string _title, string _body, int _win_amount, int _share_bonus )
        {
            title = _title;
            body = _body;
            win_amount = _win_amount;
            share_bonus = _share_bonus;
        }
        override public GameObject Invoke()
        {
            return ShowWinBonus( title, body, win_amount, share_bonus );
        }
        public string title;
        public string body;
        public int win_amount;
        public int share_bonus;
    }
    private class LevelMessageData: DisplayMessageData
    {
        public LevelMessageData(int _new_level, int _instant_bonus, int _share_bonus)
        {
            new_level = _new_level;
            instant_bonus = _instant_bonus;
            share_bonus = _share_bonus;
        }
        override public GameObject Invoke()
        {
            return ShowLevelBonus( new_level, instant_bonus, share_bonus );
        }
        public int new_level;
        public int instant_bonus;
        public int share_bonus;
    }
    private class CardMessageData: DisplayMessageData
    {
        public CardMessageData( int _card, int _share_bonus )
        {
            card = _card;
            share_bonus = _share_bonus;
        }
        public override GameObject Invoke()
        {
            return ShowCardBonus( card, share_bonus );
        }
        public int card;
        public int share_bonus;
    }
    /// <summary>
    /// Shared by every Add method and Pump; requests stay here until pumped, in the order they were
    /// added.
    /// </summary>
    private static Queue<DisplayMessageData> queue= new Queue<DisplayMessageData>();
}
