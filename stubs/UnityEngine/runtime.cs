// Stand-in for the engine (UnityEngine): its static services. Input, Screen and Time hold what the
// host sets; PlayerPrefs are kept in a file beside the program, so a later start finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// Never yields 1 here, since NextDouble stays below 1; Unity's Random.value can also
		/// return 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at a thirtieth of a second unless the host changes it; in Unity it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static float realtimeSinceStartup;
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static float dpi;
	}

	public static class Input
	{
		public static bool[] mouse_buttons = new bool[3];
		public static Vector3 mousePosition;

		public static bool GetMouseButton( int button ) { return mouse_buttons[button]; }
	}

	// assets are the files under Resources/ beside the program, found by name without extension
	public static class Resources
	{
		public static Object Load( string path )
		{
			string dir = Path.Combine( AppContext.BaseDirectory, "Resources" );
			string[] found = Directory.Exists( dir ) ? Directory.GetFiles( dir, path + ".*" ) : new string[0];
			if( found.Length == 0 ) return null;
			return new TextAsset { name = path, text = File.ReadAllText( found[0] ) };
		}
	}

	public enum SystemLanguage
	{
		English,
		Italian
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = string.Empty;

		// the level's objects come from its scene, which the host builds; the ones before are dropped
		public static void LoadLevel( string name )
		{
			player_loop.unload();
			loadedLevelName = name;
			Debug.Log( "load level " + name );
		}
	}

	public static class PlayerPrefs
	{
		static string file = Path.Combine( AppContext.BaseDirectory, "PlayerPrefs.json" );
		static Dictionary<string, string> prefs = File.Exists( file )
			? JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( file ) )
			: new Dictionary<string, string>();

		public static void SetInt( string key, int value ) { prefs[key] = value.ToString(); }
		public static void SetString( string key, string value ) { prefs[key] = value; }

		public static int GetInt( string key )
		{
			int value;
			return int.TryParse( GetString( key ), out value ) ? value : 0;
		}

		public static string GetString( string key )
		{
			string value;
			return prefs.TryGetValue( key, out value ) && value != null ? value : string.Empty;
		}

		/// <summary>
		/// Prefs reach the file only through this call; Unity also writes them on its own when the
		/// application quits.
		/// </summary>
		public static void Save() { File.WriteAllText( file, JsonSerializer.Serialize( prefs ) ); }

		public static void DeleteAll()
		{
			prefs.Clear();
			File.Delete( file );
		}
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
	}

	public static class Shader
	{
		public static Dictionary<string, object> globals = new Dictionary<string, object>();

		public static void SetGlobalColor( string name, Color value ) { globals[name] = value; }
		public static void SetGlobalFloat( string name, float value ) { globals[name] = value; }
		public static void SetGlobalVector( string name, Vector4 value ) { globals[name] = value; }
	}
}
