/*
 * 32-bit FNV-1a: XOR each byte in, then multiply by the prime, wrapping in uint; strings hash
 * their ASCII bytes, where non-ASCII characters become '?'.
 */
using System.Text;

public static class MHHash {

	public static uint FNV32 (byte[] buf)
	{
		const uint FNV_OFFSET_BASIS = 2166136261u;
		const uint FNV_PRIME = 16777619u;
		uint ret = FNV_OFFSET_BASIS;	
	
		for (uint i = 0; i < buf.Length; i++)
		{
			ret = ret ^ buf[i];
			ret = ret * FNV_PRIME;
		}
		
		return ret;
	}
	
	public static uint FNV32 (string str)
	{
		return FNV32 (Encoding.ASCII.GetBytes ( str ));
	}		
}
