/*
 * Hashes strings with MD5 into lowercase hex and stores values in PlayerPrefs as "value__hash".
 * The readers recompute the hash and reject any stored value whose hash no longer matches.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

[Serializable]
public class Utils {
	
	private static string  LOCAL_KEY = "LOCAL_KEY_PLACEHOLDER";
	private static string SECRET_KEY = "SECRET_KEY_PLACEHOLDER"; 
	
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] byteResult;
		UTF8Encoding utf8 = new UTF8Encoding();
		byte[] byteToEncrypt = utf8.GetBytes(strToEncrypt);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

		byteResult = md5.ComputeHash(byteToEncrypt);

		string strResult = string.Empty;
		for(int i = 0; i < byteResult.Length; i++)
		{
			// Each byte becomes two hex digits; for example 0x0a gives "a", padded to "0a". The 16
			// bytes give 32 characters, so the final PadLeft never changes the result.
			strResult += Convert.ToString(byteResult[i], 16).PadLeft(2, '0');
		}			
		return strResult.PadLeft(32, '0');
	}	

	public static string GetSecretKey(string userId, string accessToken) {
		return Md5Sum (userId + "_" + SECRET_KEY + "!" + accessToken);
	}
	
	public static void LocalSaveInt (string key, int data) {
		// Example: saving 7 stores "7__" followed by the hash of "7@7!" plus LOCAL_KEY.
		string unMd5 = "" + data + "@" + data + "!" + LOCAL_KEY;
		string md5 = "" + data + "__" + Md5Sum (unMd5);
		PlayerPrefs.SetString(key, md5);
		PlayerPrefs.Save ();
	}
	
	public static void LocalSaveString (string key, string data) {
		string unMd5 = string.Empty + data + "@" + data + "!" + LOCAL_KEY;
		string md5 = string.Empty + data + "__" + Md5Sum (unMd5);
		PlayerPrefs.SetString(key, md5);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// Returns 0 for a missing key, a value without exactly one "__", a hash mismatch or an
	/// unparseable number, so a stored 0 can't be told apart from these cases.
	/// </summary>
	public static int LocalGetInt (string key) {
		if (!PlayerPrefs.HasKey (key))
			return 0;
		string strValue = PlayerPrefs.GetString (key);
		string[] data = strValue.Split (new string[] { "__" }, System.StringSplitOptions.None);
		if (data.Length != 2)
			return 0;
		string unMd5 = string.Empty + data [0] + "@" + data [0] + "!" + LOCAL_KEY; 
		unMd5 = Md5Sum (unMd5);
		if (!unMd5.Equals (data [1]))
			return 0;
		int r = 0;
		Int32.TryParse (data [0], out r);
		return r;
	}
	
	public static string LocalGetString (string key) {
		if (!PlayerPrefs.HasKey (key))
			return null;
		string strValue = PlayerPrefs.GetString (key);
		// Splits at the last "__" because the hex hash has no underscores, so a stored string that
		// itself contains "__" still reads back; null marks a missing or rejected value.
		int split = strValue.LastIndexOf ("__", StringComparison.Ordinal);
		string[] data = split < 0 ? new string[0] : new string[] { strValue.Substring (0, split), strValue.Substring (split + 2) };
		if (data.Length != 2)
			return null;
		string unMd5 = string.Empty + data [0] + "@" + data [0] + "!" + LOCAL_KEY; 
		unMd5 = Md5Sum (unMd5);
		if (!unMd5.Equals (data [1]))
			return null;
		return data [0];
	}
	
	public static void RemoveKey (string key) {
		PlayerPrefs.DeleteKey (key);
		PlayerPrefs.Save ();
	}
}
