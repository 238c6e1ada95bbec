/*
 * Builds and checks 10-character base-26 codes: four characters carry a data value and six carry a
 * seed, both XOR-scrambled through the randomise chain and an optional _hash. Time codes use an
 * expiry hour as seed and are accepted while that hour lies within the next _numHours hours; help
 * codes use a seed taken from a previous help code. codeValue undoes makeCode to recover the data,
 * and the masks keep every number small enough for its fixed digit count.
 */
using UnityEngine;
public static class LegacyCodeSystem
{
    static uint ENC_BASE= 26; // encoding base
    static uint TIME_MOD= (uint) Mathf.Pow( ENC_BASE, 6 );
    static uint HELP_MOD= (uint) Mathf.Pow( ENC_BASE, 6 );
    static uint DATA_MOD= (uint) Mathf.Pow( ENC_BASE, 4 );
    /// <summary>
    /// Each mask is the largest all-ones value not above the base power minus one, so XOR of masked
    /// values stays within 6 or 4 base-26 digits.
    /// </summary>
    static uint TIME_MASK= MaskValue(TIME_MOD - 1);
    static uint HELP_MASK= MaskValue(HELP_MOD - 1);
    static uint DATA_MASK= MaskValue(DATA_MOD - 1);

    public static string makeTimeCode(uint _data, uint _duration= 48U, uint _hash= 0U )
    {
        return makeTimeCodeUTC( hourUTC(), _data, _duration, _hash );
    }
    public static string makeTimeCodeUTC( uint _hourUTC, uint _data, uint _duration= 48U, uint _hash= 0U )
    {
        return makeCode( _data, _hourUTC + _duration, TIME_MASK, _hash );
    }
    public static uint timeCodeValue( string _code, uint _hash= 0U )
    {
        return codeValue( _code, TIME_MASK, _hash );
    }

    public static string makeHelpCode( uint _data, string _helpCode, uint _hash= 0U )
    {
        return makeCode(_data, Base26.decode(_helpCode), HELP_MASK, _hash );
    }
    public static uint helpCodeValue( string _code, uint _hash = 0U )
    {
        return codeValue( _code, HELP_MASK, _hash );
    }
    public static string nextHelpCode( string _helpCode= null )
    {
        return Base26.encode(Utils.SRAND((uint)(_helpCode == null ? Utils.TimeUTC : (int)Base26.decode(_helpCode))) & HELP_MASK, 6);
    }

    /// <summary>
    /// This and the checks below need a code of at least 10 characters, otherwise Substring throws.
    /// </summary>
    public static bool isTimeCode( string _code, uint _hash=0U, uint _numHours=2160U ) // 90 days
    {
        // decompress the code information
        uint seed  = Base26.decode( _code.Substring(4,6) );
        uint data  = Base26.decode( _code.Substring(0,4) );
        seed = (seed ^ _hash) & TIME_MASK;
        data = (data ^ _hash) & DATA_MASK;
        uint rand = randomise(data);
        seed= (seed ^ rand) & TIME_MASK;
        uint t = hourUTC();
        // Tries every hour from now up to now + _numHours - 1; with the default duration of 48, a
        // code made this hour matches at i = 48.
        for ( int i= (int) _numHours; 0 < i--; )
        {
            uint tt = (uint) (t + i);
            uint ss = randomise(tt) & TIME_MASK;
            if ( ss == seed )
                return true;
        }
        return false;
    }
    public static bool isHelpCode( string _code, string _helpCode, uint _hash = 0U )
    {
        // decompress the code information
        uint seed= Base26.decode( _code.Substring(4,6) );
        uint data= Base26.decode( _code.Substring(0,4) );
        seed = (seed ^ _hash) & HELP_MASK;
        data = (data ^ _hash) & DATA_MASK;
        uint r = randomise(data);
        seed= (seed ^ r) & HELP_MASK;
        // A code passes only for the help code whose decoded value was its seed in makeHelpCode.
        uint ss= Base26.decode( _helpCode );
        uint ssRandom= randomise(ss) & HELP_MASK;
        if ( seed == ssRandom ) return true;
        return false;
    }

    private static uint codeValue( string _code, uint SEED_MASK= 0U, uint _hash = 0U )
    {
        // decompress the code information
        uint seed= Base26.decode( _code.Substring(4,6) );
        uint data= Base26.decode( _code.Substring(0,4) );
        seed = (seed ^ _hash) & SEED_MASK;
        data = (data ^ _hash) & DATA_MASK;
        uint rand= randomise(data);
        // With _hash removed, XOR with randomise(data) leaves randomise(_seed) & SEED_MASK, and
        // XOR of that with data gives back the original _data & DATA_MASK.
        seed^= rand;
        return (data ^ seed) & DATA_MASK;
    }
    private static string makeCode( uint _data, uint _seed, uint SEED_MASK= 0U, uint _hash= 0U )
    {
        // encode the code:
        uint seed = (randomise(_seed) & SEED_MASK );
        uint data = (_data ^ seed) & DATA_MASK;
        uint randData= randomise(data);
        seed = (seed ^ randData) & SEED_MASK;
        data = (data ^ _hash) & DATA_MASK;
        seed = (seed ^ _hash) & SEED_MASK;

        // generate a string from the two encoded numbers
        string strData= Base26.encode(data,4);
        string strSeed= Base26.encode(seed,6);
        return strData+ strSeed;
    }

    /// <summary>
    /// Returns val if it is all ones, otherwise the largest all-ones value below it: val = 10
    /// (binary 1010) spreads to res = 15, which differs, so the result is 7.
    /// </summary>
    private static uint MaskValue( uint val )
    {
        uint res= val;
        uint can= val;
        while ( can != 0 )
        {
            can>>= 1;
            res|= res >> 1;
        }
        if ( val == res ) return val;
        return res>>1;
    }
    private static uint randomise(uint seed){ return Utils.SRAND(Utils.SRAND(Utils.SRAND(seed))); }
    private static uint hourUTC() { return (uint) Utils.TimeUTC / 3600; }
}
