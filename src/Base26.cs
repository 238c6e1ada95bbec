/*
 * Converts unsigned integers to and from base-26 strings with digits 'a' (0) to 'z' (25), most
 * significant first; padding adds leading 'a' zeros.
 */
using System.Text;

public static class Base26
{
	public static string encode (uint number, uint padding = 0)
	{
		string ret = string.Empty;
		do 
		{
			// The do-while emits "a" for zero; 27 gives "bb".
			uint index = number % 26;
			ret = (char)('a' + index) + ret;
			number = (number - index) / 26;
		} while (number > 0);
		
		while (ret.Length < padding)
			ret = "a" + ret;
		
		return ret;
	}
	
	public static uint decode (string base26)
	{
		byte[] encoding = Encoding.ASCII.GetBytes (base26);
		uint ret = 0;
		for (uint i = 0; i < base26.Length; i++)
		{
			ret = ret * 26;
			ret += encoding[i] - (uint)'a';
		}
		return ret;
	}
}
