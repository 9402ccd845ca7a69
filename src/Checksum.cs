using System.Text;

using UnityEngine;

internal class Checksum
{
	public static string Generate(long timestamp)
	{
		// Seed from the milliseconds within the current hour.
		long minute = timestamp % (60 * 60 * 1000);
		// cannot generate hash for 0
		if (minute <= 0)
		{
			// Zero or negative values, including negative timestamps, are replaced by a fixed
			// seed.
			minute = 10;
		}

		// Shift the milliseconds some, so when we hash one minute, we don't
		// have the same value all over the measure
		int shiftedMillis = (int)(timestamp % 1000);
		// The bound is kept at least 100, and is at most 999.
		if (shiftedMillis < 100) // 0.1 s
		{
			shiftedMillis = 100;
		}

		// Same timestamp always gives the same hash, since the seed and bound are derived from it.
		JavaRng random = new JavaRng(minute);
		string genString = "CHECKSUM_SALT_PLACEHOLDER" + random.NextInt(shiftedMillis);
		byte[] bytes = Encoding.UTF8.GetBytes(genString);
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		StringBuilder str = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Upper-case hex, two characters per byte, 32 characters for MD5.
			str.Append(hashBytes[i].ToString("X2"));
		}
		return str.ToString();
	}
}
