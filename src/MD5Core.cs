/*
 * MD5 digest of a text's UTF-8 bytes, as 32 lower-case hex digits.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class MD5Core {
	public static string GetHashString(string input) {
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
	}
}
