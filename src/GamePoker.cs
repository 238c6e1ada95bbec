/*
 * Deals several five-card poker hands of different kinds from one 52-card array and lays them out
 * so that at most one prize slot beats the hand in slot 0. Generate deals each slot, ranks it with
 * evaluate, redeals while its kind is already taken, and keeps the kinds sorted strongest first.
 * It then moves the best hand to a random prize slot when prizeIndex marks a win, or leaves it in
 * slot 0, and uses organise to order each hand's cards before filling labels, card frames and
 * prize amounts.
 */
using UnityEngine;
using System.Collections.Generic;
public class GamePoker: Game
{
    /// <summary>
    /// Card ids 0 to 51, with value id % 13 and suit id / 13; hand h lives at positions 5h to 5h+4,
    /// and every helper below works in place on this array.
    /// </summary>
    private int[] deck = new int[52];

    public GamePoker()
    {
    }

    protected override void Generate()
    {
        reset();
        // Requires n of at most 10, since hand h reads positions up to 5h+4 of the 52-card deck.
        int n = symbols.Length / 5; // number of hands
        HAND[] sorted = new HAND[n];
        Dictionary<HAND, int> used = new Dictionary<HAND, int>();
        for ( int h = 0; h < n; )
        {
            // The deck is not reset between hands and randomise only draws from position 5h
            // onward, so earlier hands keep their cards; redealing slot h just reshuffles the
            // rest.
            deal(h);
            HAND type= evaluate(h);
            if ( ! used.ContainsKey(type) )
            {
                // find sorted position
                used[type] = 5 * h;
                sorted[h] = type;
                // Insertion step: the new kind sinks past larger enum values, and as the enum runs
                // strongest to weakest, sorted stays strongest first. Example: {PAIR, FLUSH}
                // becomes {FLUSH, PAIR}.
                for ( int i = h-1; i >= 0; --i )
                {
                    if ( sorted[i] > sorted[i+1] )
                    {
                        HAND swap = sorted[i]; sorted[i] = sorted[i+1]; sorted[i + 1] = swap;
                    }
                }
                ++h;
            }
        }
        int winner = 0;
        if ( prizeIndex != -1 )
        {
            // Example with n = 4 and sorted {A, B, C, D}: the swap gives {B, A, C, D}, then winner
            // = 3 gives {B, D, C, A}, so slot 0 shows the second-best hand and only slot 3 beats
            // it. Needs n of at least 2.
            HAND swap = sorted[0]; sorted[0] = sorted[1]; sorted[1] = swap;
            winner = Random.Range(1, n);
            swap = sorted[1]; sorted[1] = sorted[winner]; sorted[winner] = swap;
        }
        else
        {
            // No win: slot 0 keeps the strongest hand and slots 1 to n-1 are shuffled, so none
            // beats it; winner stays 0 and matches no prize slot.
            for ( int i = 1; i < n; ++i )
            {
                int pos = Random.Range(i, n);
                HAND swap = sorted[i]; sorted[i] = sorted[pos]; sorted[pos] = swap;
            }
        }
        for ( int i = 0; i < n; ++i )
        {
            int hand = used[sorted[i]];
            organise(hand, sorted[i]);
            labels[i].text = names[(int)sorted[i]];
            for ( int j = 0; j < 5; ++j )
            {
                symbols[i * 5 + j].frame= deck[hand + j];
            }
            if ( i > 0 )
            {
                if ( i != winner )
                    prizes[i - 1].amount = prizeAmount( Random.Range(0, prizeMultipliers.Length) );
                else
                {
                    wins[i - 1].Add();
                    prizes[i - 1].amount = prizeAmount( prizeIndex );
                }
            }
        }

    }
    private void reset()
    {
        for ( int i = 0; i < 52; ++i )
            deck[i]= i;
    }
    private void deal( int nHand )
    {
        randomise( nHand * 5, 5 );
    }
    private HAND evaluate( int nHand )
    {
        int card = nHand * 5;
        // Sorting by value, highest first, puts equal values next to each other, which every test
        // below relies on.
        sort( card, 5 );
        if ( straight(card) )
        {
            int low = lstraight(card) ? 1 : 0;
            // Adding 1 steps to the next enum member, turning STRAIGHT_FLUSH into
            // STRAIGHT_LOW_FLUSH and STRAIGHT into STRAIGHT_LOW; this depends on the enum order.
            return( flush(card) ? HAND.STRAIGHT_FLUSH : HAND.STRAIGHT) + low;
        }
        // Testing flush before four of a kind and full house is sound because one deck has no
        // repeated value within a suit, so a flush can never be either.
        if ( flush(card) ) return HAND.FLUSH;
        if ( four(card) ) return HAND.FOUR_KIND;
        if ( full(card) ) return HAND.FULL_HOUSE;
        if ( three(card) ) return HAND.THREE_KIND;
        // two only tells two pair from one pair because four, full house and three have already
        // been ruled out.
        if ( two(card) ) return HAND.TWO_PAIR;
        return pair(card) ? HAND.PAIR : HAND.HIGH_CARD;
    }
    private void randomise( int nFirst, int nCount = 5 )
    {
        // Partial Fisher-Yates shuffle: each position takes a random card from itself to the end
        // of the deck, as Random.Range's int upper bound is exclusive.
        for ( int i = 0; i < nCount; ++i )
            swap( nFirst + i, Random.Range( nFirst + i, 52 ) );
    }
    private void sort( int nFirst, int nCount = 5 )
    {
        for ( int i = nFirst; i < nFirst + nCount; ++i )
            for ( int j = i; j < nFirst + nCount; ++j )
            {
                if ( value(i) < value(j) ) swap( i, j );
            };
    }
    private bool flush( int nFirst )
    {
        return suit( nFirst ) == suit( nFirst + 1 ) && suit( nFirst + 1 ) == suit ( nFirst + 2 ) &&
            suit( nFirst + 2 ) == suit ( nFirst + 3 ) && suit( nFirst + 3 ) == suit( nFirst + 4 );
    }
    private bool straight( int nFirst )
    {
        if ( value( nFirst + 1 ) != value( nFirst + 2 ) + 1 ) return false;
        if ( value( nFirst + 2 ) != value( nFirst + 3 ) + 1 ) return false;
        if ( value( nFirst + 3 ) != value( nFirst + 4 ) + 1 ) return false;
        if ( value( nFirst ) == value( nFirst + 1 ) + 1 ) return true;
        return lstraight( nFirst );
    }
    private bool lstraight( int nFirst )
    {
        // After sorting, value 12 sits first and counts as one below value 0, e.g. values 12, 3,
        // 2, 1, 0.
        return value(nFirst) == value(nFirst + 4) + 12;
    }
    private bool four( int nFirst )
    {
        if ( value( nFirst + 1 ) != value( nFirst + 2 ) ) return false;
        if ( value( nFirst + 2 ) != value( nFirst + 3 ) ) return false;
        if ( value( nFirst ) == value( nFirst + 1 ) ) return true;
        return value( nFirst + 3 ) == value( nFirst + 4 );
    }
    private bool full( int nFirst )
    {
        if ( value( nFirst ) != value( nFirst  + 1 ) ) return false;
        if ( value( nFirst + 3 ) != value( nFirst + 4 ) ) return false;
        return value( nFirst + 2 ) == value( nFirst + 1 ) || value( nFirst + 2 ) == value( nFirst + 3 );
    }
    private bool three( int nFirst )
    {
        if ( value( nFirst ) == value( nFirst  + 2 ) ) return true;
        if ( value( nFirst + 1 ) == value( nFirst + 3 ) ) return true;
        if ( value( nFirst + 2 ) == value( nFirst + 4 ) ) return true;
        return false;
    }
    private bool two( int nFirst )
    {
        if ( value( nFirst + 1 )!= value( nFirst ) && value( nFirst + 1 ) != value( nFirst + 2 ) ) return false;
        if ( value( nFirst + 3 ) != value( nFirst + 2 ) && value( nFirst + 3 ) != value( nFirst + 4 ) ) return false;
        return true;
    }
    private bool pair( int nFirst )
    {
        if ( value( nFirst ) == value( nFirst + 1 ) ) return true;
        if ( value( nFirst + 1 ) == value( nFirst + 2 ) ) return true;
        if ( value( nFirst + 2 ) == value( nFirst + 3 ) ) return true;
        if ( value( nFirst + 3 ) == value( nFirst + 4 ) ) return true;
        return false;
    }
    private int value( int nCard )
    {
        return deck[nCard] % 13;
    }
    private int suit( int nCard )
    {
        return deck[nCard] / 13;
    }
    private void swap( int a, int b )
    {
        int swap = deck[a]; deck[a] = deck[b]; deck[b] = swap;
    }
    /// <summary>
    /// Rotates the five cards left by one; e.g. 12, 3, 2, 1, 0 becomes 3, 2, 1, 0, 12.
    /// </summary>
    private void roll( int nCard )
    {
        int save = deck[nCard];
        for ( int i = nCard; i < nCard + 4; ++i )
            deck[i] = deck[i + 1];
        deck[nCard + 4] = save;
    }
    /// <summary>
    /// Reorders an already sorted hand so the cards that form it come first: full house AABBB
    /// becomes BBBAA, three of a kind X T T T Y becomes T T T X Y, and straights, flushes and high
    /// cards stay sorted.
    /// </summary>
    private void organise( int nFirst, HAND type )
    {
        switch( type )
        {
            case HAND.STRAIGHT_LOW:
            case HAND.STRAIGHT_LOW_FLUSH:
                roll( nFirst );
                break;
            case HAND.FOUR_KIND:
                if ( value( nFirst ) != value( nFirst + 1 ) )
                    swap( nFirst, nFirst + 4 );
                break;
            case HAND.FULL_HOUSE:
                if ( value( nFirst + 1 ) != value( nFirst + 2 ) )
                {
                    swap( nFirst, nFirst + 4 );
                    swap( nFirst + 1, nFirst + 3 );
                }
                break;
            case HAND.THREE_KIND:
                while ( value( nFirst ) != value( nFirst + 1 ) )
                    roll( nFirst );
                if ( value( nFirst + 3 ) < value( nFirst + 4 ) )
                    swap( nFirst + 3, nFirst + 4 );
                break;
            case HAND.TWO_PAIR:
                if ( value( nFirst ) != value( nFirst + 1 ) )
                    roll( nFirst );
                else if ( value( nFirst + 1 ) != value( nFirst + 2 ) && value( nFirst + 2 ) != value( nFirst + 3 ) )
                    swap( nFirst + 2, nFirst + 4 );
                break;
            case HAND.PAIR:
                while ( value( nFirst ) != value( nFirst + 1 ) )
                    roll( nFirst );
                sort( nFirst + 2, 3 );
                break;
        }
    }
    private enum HAND
    {
        STRAIGHT_FLUSH, STRAIGHT_LOW_FLUSH, FOUR_KIND, FULL_HOUSE, FLUSH, STRAIGHT, STRAIGHT_LOW,
        THREE_KIND, TWO_PAIR, PAIR, HIGH_CARD
    }
    /// <summary>
    /// Indexed by (int)HAND, so it must stay in the enum's order; the low variants share their
    /// text.
    /// </summary>
    private static string[] names=
    {
        "STRAIGHT FLUSH", "STRAIGHT FLUSH", "FOUR OF A KIND", "FULL HOUSE", "FLUSH",
        "STRAIGHT", "STRAIGHT", "THREE OF A KIND", "TWO PAIR", "PAIR", "HIGH CARD"
    };

}
