/*
 * Static formatting helpers for durations in seconds, comma-grouped integers, dollar amounts and
 * title case.
 */
using UnityEngine;

public class UString : MonoBehaviour {
			
	
	// Format time string
	public static string formatTime(int _duration)
	{
		// 3725 seconds gives "1:02:05"; hours are not padded.
		return (_duration/3600).ToString() + ":" + ((_duration/60)%60).ToString("00") + ":" + (_duration%60).ToString("00");
	}
	public static string formatTimeMinuteSeconds(int _duration)
	{
		// Minutes are not capped at 60: 3725 gives "62:05".
		int m = Mathf.FloorToInt(_duration / 60F);
		int s = Mathf.FloorToInt(_duration - m * 60);
        return string.Format("{0:0}:{1:00}",m,s);
	}
	
	public static string formatMoney(int _n, int nDigits = 0) 
	{
		return "$" + format_number(_n);
	}
	
	
	public static string format_number(int number) 
	{
		if (number == 0) return "0"; 
		string ret = string.Empty;
		if (number < 0) ret = "-";
		string s = string.Empty;
		number = Mathf.Abs(number);
		
		// Peels off three digits per pass: 1234567 builds ",567", then ",234,567", then
		// "1,234,567".
		for (; number != 0; number /= 1000) 
		{
           	if (number >= 1000) 	
				s=","+(number%1000).ToString("000")+s;	
			else 
				s=number.ToString()+s;      
		}
		 return ret+s;
	}
	
	public static string ToTitleCase(string str)
	{
		// Lowercases first because ToTitleCase leaves all-caps words unchanged.
		return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
	}
}
