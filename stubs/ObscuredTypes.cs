// Stand-in for the anti-cheat library's obscured types: plain values, and prefs kept in PlayerPrefs
// as they are.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt( int v ) { return new ObscuredInt { value = v }; }
		public static implicit operator int( ObscuredInt v ) { return v.value; }
	}

	public struct ObscuredBool
	{
		bool value;

		public static implicit operator ObscuredBool( bool v ) { return new ObscuredBool { value = v }; }
		public static implicit operator bool( ObscuredBool v ) { return v.value; }
	}

	public static class ObscuredPrefs
	{
		public static int GetInt( string key ) { return PlayerPrefs.GetInt( key ); }
		public static void SetInt( string key, int value ) { PlayerPrefs.SetInt( key, value ); }
		public static string GetString( string key ) { return PlayerPrefs.GetString( key ); }
		public static void SetString( string key, string value ) { PlayerPrefs.SetString( key, value ); }
		/// <summary>
		/// This stub stores a long under the plain key as its decimal text, and GetLong gives 0 if
		/// that text is missing or not a number; the library encrypts it instead.
		/// </summary>
		public static void SetLong( string key, long value ) { PlayerPrefs.SetString( key, value.ToString() ); }

		public static long GetLong( string key )
		{
			long value;
			return long.TryParse( PlayerPrefs.GetString( key ), out value ) ? value : 0;
		}

		public static void Save() { PlayerPrefs.Save(); }
	}
}
