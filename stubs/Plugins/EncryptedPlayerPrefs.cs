// Stand-in for EncryptedPlayerPrefs: PlayerPrefs values guarded by an MD5 check, so a hand-edited value reads as the default.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Each value is stored under its key, with hex(MD5(key + value + secret)) under key + "_chk". A value whose
/// check is missing or does not match reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
	const string Secret = "standin-7f3a91c2";
	const string CheckSuffix = "_chk";

	public static int GetInt(string key) { return GetInt(key, 0); }
	public static int GetInt(string key, int defaultValue)
	{
		if (!PlayerPrefs.HasKey(key)) return defaultValue;
		int value = PlayerPrefs.GetInt(key, defaultValue);
		return Valid(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)) ? value : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + CheckSuffix, Check(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
	}

	public static string GetString(string key) { return GetString(key, ""); }
	public static string GetString(string key, string defaultValue)
	{
		if (!PlayerPrefs.HasKey(key)) return defaultValue;
		string value = PlayerPrefs.GetString(key, null);
		return value != null && Valid(key, value) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		value = value ?? "";
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + CheckSuffix, Check(key, value));
	}

	static bool Valid(string key, string value)
	{
		string stored = PlayerPrefs.GetString(key + CheckSuffix, "");
		return stored.Length > 0 && string.Equals(stored, Check(key, value), System.StringComparison.OrdinalIgnoreCase);
	}

	static string Check(string key, string value)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key + value + Secret));
		var sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
