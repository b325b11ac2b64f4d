using System;
using System.Text;

/// <summary>
/// The game's in-memory value encoding: a value is kept as the Base64 of its UTF-8 text XORed with
/// the key's bytes, and decoded again on every read. Null or empty decodes to 0 or an empty string.
/// </summary>
public static class LoadingWindows
{
	public static string NextE(int value, string key)
	{
		return NextE(value.ToString(), key);
	}

	public static string NextE(string value, string key)
	{
		if(value == null) value = string.Empty;
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), key));
	}

	public static string NextE(string value, string key, string extra)
	{
		return NextE(value, key + extra);
	}

	public static string[] NextE(int[] values, string key)
	{
		string[] list = new string[values.Length];
		for(int i = 0; i < values.Length; i++) list[i] = NextE(values[i], key);
		return list;
	}

	public static string NextD(string value, string key)
	{
		if(string.IsNullOrEmpty(value)) return string.Empty;
		return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(value), key));
	}

	public static int NextDint(string value, string key)
	{
		string text = NextD(value, key);
		return text.Length == 0 ? 0 : int.Parse(text);
	}

	public static string NextDstring(string value, string key, string extra)
	{
		return NextD(value, key + extra);
	}

	public static int[] NextDintArray(string[] values, string key)
	{
		int[] list = new int[values.Length];
		for(int i = 0; i < values.Length; i++) list[i] = NextDint(values[i], key);
		return list;
	}

	static byte[] Xor(byte[] data, string key)
	{
		byte[] keyBytes = Encoding.UTF8.GetBytes(key);
		for(int i = 0; i < data.Length; i++) data[i] ^= keyBytes[i % keyBytes.Length];
		return data;
	}
}
