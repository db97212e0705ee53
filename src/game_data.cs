/*
 * Holds the game's single shared state object: it loads or seeds persistent player data, settings,
 * high-score tables and discounts, and answers queries about areas, bonuses and costs. Instance()
 * builds it lazily on first call. On a first boot it seeds defaults and writes them out; on later
 * boots it reads them back through load(). Gameplay code calls the consume_/collect_ methods to
 * change player_data. choose_bonus and choose_game_bonus pick what to spawn, and assign_bonus
 * applies a picked bonus, either through the static delegates or directly to player_data.
 * Persistence is split: player_data is binary-serialized into ObscuredPrefs, while settings and
 * scores go to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

using CodeStage.AntiCheat.ObscuredTypes;
using DawnArenaType;

[System.Serializable]
public class game_data
{
	/// <summary>
	/// Count of filled slots in areas and length of area_prefabs, set by set_prefab_areas.
	/// </summary>
	int num_areas;

	/// <summary>
	/// One delegate type per bonus kind, all with the same signature; assign_bonus invokes the
	/// matching static hook below.
	/// </summary>
	public delegate void AssignBonusCarpetDelegate( bonus_data bdata );
	public delegate void AssignBonusCoinsDelegate( bonus_data bdata );
	public delegate void AssignBonusAmmosDelegate( bonus_data bdata );
	public delegate void AssignBonusChestsDelegate( bonus_data bdata );
	public delegate void AssignBonusShieldsDelegate( bonus_data bdata );
	public delegate void AssignBonusOwlsDelegate( bonus_data bdata );
	public delegate void AssignBonusWingsDelegate( bonus_data bdata );
	public delegate void AssignBonusArmourDelegate( bonus_data bdata );
	public delegate void AssignBonusPotionsDelegate( bonus_data bdata );
	public delegate void AssignBonusQuestCollectibleDelegate( bonus_data bdata );
	public delegate void AssignBonusCollectibleDelegate( bonus_data bdata );
	public delegate void AssignBonusDoubleCoinsDelegate( bonus_data bdata );
	public delegate void AssignBonusDoubleScoreDelegate( bonus_data bdata );
	public delegate void AssignBonusMagnetDelegate( bonus_data bdata );
	public delegate void AssignBonusCrystalDelegate( bonus_data bdata );
	
	/// <summary>
	/// Static hooks raised by assign_bonus, so subscribers outlive any single instance; for several
	/// kinds a null hook makes assign_bonus credit the bonus straight into player_data instead.
	/// </summary>
	public static AssignBonusCarpetDelegate OnAssignBonusCarpet = null;
	public static AssignBonusCoinsDelegate OnAssignBonusCoins = null;
	public static AssignBonusAmmosDelegate OnAssignBonusAmmos = null;
	public static AssignBonusChestsDelegate OnAssignBonusChests = null;
	public static AssignBonusShieldsDelegate OnAssignBonusShields = null;
	public static AssignBonusOwlsDelegate OnAssignBonusOwls = null;
	public static AssignBonusWingsDelegate OnAssignBonusWings = null;
	public static AssignBonusArmourDelegate OnAssignBonusArmour = null;
	public static AssignBonusPotionsDelegate OnAssignBonusPotions = null;
	public static AssignBonusQuestCollectibleDelegate OnAssignBonusQuestCollectible = null;
	public static AssignBonusCollectibleDelegate OnAssignBonusCollectible = null;
	public static AssignBonusDoubleCoinsDelegate OnAssignBonusDoubleCoins = null;
	public static AssignBonusDoubleScoreDelegate OnAssignBonusDoubleScore = null;
	public static AssignBonusMagnetDelegate OnAssignBonusMagnet = null;
	public static AssignBonusCrystalDelegate OnAssignBonusCrystal = null;
	
	/// <summary>
	/// Rows loaded by load_language; each row holds a key name and its per-language texts, and
	/// get_string searches them linearly.
	/// </summary>
	private	locale_string[]  strings ;


	public int   fade_idx = 0;
	public float fade_white = 1.0f;
	public float fade_wait	= 0.1f;
	ObscuredInt first_boot = 0;
	public ObscuredInt continue_cost = 1 ;
	public int num_tips ;
	public float lvs_time = 10; // min
	public int lives_max = 10;
	public bool ar_mode = false;
	public int deaths = 0;
	/// <summary>
	/// Countdown of random crystal spawns before choose_game_bonus forces today's crystal; it is
	/// reset to 5 each time the forced pick happens.
	/// </summary>
	private int right_crystal_counter = 5;

	public List<GoogleProductTemplate>	products_list;

	/// <summary>
	/// Two 50-row tables, one for score and one for distance, kept sorted in descending order by
	/// insert_score.
	/// </summary>
	private hiscore_item[] hiscores;
	private hiscore_item[] hiscores_distance;
	
	private string[] 	random_names;
	public bool 		purchase_wait = false;
	public Texture2D 	screen_texture;
	public ObscuredBool tutorial_done = false;
	/// <summary>
	/// One spawn counter per BonusType, indexed by (int)type; choose_game_bonus increments every
	/// counter each call and resets a type's counter to zero when it spawns.
	/// </summary>
	public int[] 		bonus_counters;
	public int 			real_first_boot = 0;

	public float		clip_factor = 0.7f;
	
	private static game_data _instance = null;
	public  int			     last_score_entered = 0;
	public  int				 score_mode = 0;
	public GameState 		 shop_enter;
	public float 			 area_meters	= 0;

	public int  over_pattern = 0;
	public int 	over_pattern_len = 0;

	public  bool coins_doubled = false;
	public int 	 last_score = 0;

	public int get_num_areas()
	{
		return num_areas;
	}

	public int current_code = 0;
	public int map_mode 	= 0;
	public area_descriptor spawn_area = null;

	public bool tutorial_play = false;
	public quest_descriptor quest = null;
	public int	quest_count = 0;

	public int newrecord_score = 0;
	public int newrecord_distance = 0;

	public  int doors_over   = 0;
	public int valid_checkpoint_offset = 0;
	public float temp_score = 0;
	public int   temp_coins = 0;
	public float temp_meters = 0;

	public float average_fps 		   = 0;

	public int current_tutorial_msg = 0 ;

	public bool reset_dampers = false ;

	private Transform prefab_areas ;

	public bool amazon 				= false;
	
	public bool use_playservice 	= false;
	public bool playservice_connected = false;
	public int  playservice_rank	= 0;
	public bool leaderboard_updated = false;
	public bool leaderboard_loaded  = false;
	public bool leaderboard_loading = false;

	public bool checkpoint_bought 	= false;
	public bool checkpoint_over    		= false;
	public bool saveme_elapsed 		= false;

	public bool wear_shield = false;
	public bool wear_weapon = false;
	public float dmp_coins = 0;

	public bool play_pressed = false;
	public int cheats;
	public int rated;
	public int sounds;
	public int music;
	public int notifies;
	public int book_prize;
	public bool open_prize;
	public player_data plr_data;
	public bool play_clicked;
	public DateTime lives_time;
	public DateTime first_date;
	private DateTime ghtm;

	/// <summary>
	/// Collects every child that has an areainfo into areas (room for 256), then builds
	/// area_prefabs as a parallel array. The array writes go through the static instance, so this
	/// is meant to run on the singleton after Instance().
	/// </summary>
	public void set_prefab_areas( Transform p )
	{
		prefab_areas = p;

		areas = new areainfo[256];
		num_areas = 0;
		for( int n = 0; n < p.transform.childCount; n++ )
		{
			if (p.transform.GetChild(n).gameObject.GetComponent<areainfo>()!=null)
			{
				areas[num_areas++] = p.transform.GetChild(n).gameObject.GetComponent<areainfo>();
			}	
		}
				
		// Index n here matches areas[n], so plr_data.current_area can index either array; a slot
		// stays null if its areainfo has no area_prefab.
		_instance.area_prefabs = new GameObject[num_areas];

		for( int n = 0; n < num_areas; n++ )
		{
			if( _instance.areas[n] != null )
			if( _instance.areas[n].area_prefab != null )
			{
				_instance.area_prefabs[n] = _instance.areas[n].area_prefab.gameObject;
			}	
		}
	}

	public DateTime get_first_date()
	{
		return first_date;
	}

	/// <summary>
	/// The cost grows by 100 per area index and is capped at 500; for example, area 2 costs 300,
	/// and area 5 would cost 600, so it is capped to 500.
	/// </summary>
	public int get_checkpoint_cost()
	{
		int cost = 100 + ( plr_data.current_area *100 );
		if( cost > 500 )
		{
			cost = 500;
		}
		return cost;
	}

	private areainfo[] 		areas;
	private GameObject[]	area_prefabs;

	/// <summary>
	/// During tutorial play every descriptor getter returns the runner's tutorial area, whatever
	/// index is asked for. Past the end of area_prefabs, this getter returns null.
	/// </summary>
	public area_descriptor get_area_descriptor( int _a )
	{
		if (tutorial_play==true)
		{
			// Looked up by scene object name each call, so a scene object named "game" with a
			// runner component must exist.
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}
		
		if( _a >= area_prefabs.Length ) return null;
		return area_prefabs[_a].GetComponent<area_descriptor>();
	}

	public areainfo get_area( int n )
	{
		return areas[n] ;
	}

	public areainfo get_current_area()
	{
		return areas[plr_data.current_area] ;
	}

	public area_descriptor get_current_area_descriptor()
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}
		
		return area_prefabs[plr_data.current_area].GetComponent<area_descriptor>();
	}

	public area_descriptor get_curve_area_descriptor()
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}

		int a = plr_data.current_area;
		return area_prefabs[ a ].GetComponent<area_descriptor>();
	}

	public area_descriptor get_cam_area_descriptor(int ctx)
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}

			int a = plr_data.current_area;

		return area_prefabs[ a ].GetComponent<area_descriptor>();
	}

	/// <summary>
	/// With _next set it reads the area after the current one; when that runs past the last prefab
	/// it returns null rather than indexing out of range.
	/// </summary>
	public area_descriptor get_blocks_area_descriptor( bool _next = false )
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}

		int a = plr_data.current_area;
		if( _next == true ) a++;
		if( a < area_prefabs.Length )
			return area_prefabs[ a ].GetComponent<area_descriptor>();
		
		return null;
	}

	public area_descriptor get_env_area_descriptor( )
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}

		int a = plr_data.current_area;
		return area_prefabs[ a ].GetComponent<area_descriptor>();
	}

	public area_descriptor get_amb_area_descriptor()
	{
		if (tutorial_play==true)
		{
			runner r = GameObject.Find("game").GetComponent<runner>();
			return r.prefab_area_tutorial;
		}

		int a = plr_data.current_area;

		return area_prefabs[ a ].GetComponent<area_descriptor>();
	}

	/// <summary>
	/// When the online service is connected, this returns its reported rank instead of scanning the
	/// table. Otherwise it returns the index of the row flagged as the player, or -1 if there is
	/// none.
	/// </summary>
	public  int get_player_score_pos( hiscore_item[] table )
	{
		if( playservice_connected == true )
		{
			return playservice_rank;
		}

		for( int n = 0; n < table.Length; n++ )
		{
			if( table[n].player == true )
				return n ;
		}
		return -1;
	}

	/// <summary>
	/// Returns the score of the first row flagged as the player, or 0 when no such row exists.
	/// </summary>
	public  int get_player_score( hiscore_item[] table )
	{
		for( int n = 0; n < table.Length; n++ )
		{
			if( table[n].player == true )
				return table[n].score ;
		}
		return 0;
	}

	/// <summary>
	/// A score qualifies if it is at least as large as any row. A player score overwrites the
	/// player's existing row, or is refused if that row is already higher. Any other qualifying
	/// score replaces the last row. A bubble sort then restores descending order. Non-positive
	/// scores are always rejected.
	/// </summary>
	public bool insert_score( string name, int score, int face, bool plr, hiscore_item[] table )
	{
		bool rs = false;

		if( score <= 0 ) return false;

		for( int n = 0; n < table.Length; n++ )
		{
			if( score >= table[n].score )
			{
				rs = true;
				break;
			}
		}

		// Example: if the table is sorted and its last row holds 40, a non-player score of 55
		// replaces that row. The sort then moves 55 up past every lower row.
		if( rs == true )
		{
			bool found = false;

			if( plr == true )
			{
			   for( int n = 0; n < table.Length; n ++ )
			   {
				   if( table[n].player == true )
				   {
					   if( table[n].score > score ) return false;
					   table[n].set( name, score, face,plr );
					   found = true;
					   break;
				   }
			   }
			}
			
			// This is reached for non-player scores, and for a player who has no row yet; the
			// table's lowest row is sacrificed.
			if( found == false )
				table[ table.Length-1 ].set( name, score, face, plr );
			
			// sort
			for( int j = 1; j < table.Length; j++ )
			{
				for( int i = 0; i < table.Length-j; i++ )
				{
					if( table[i].score < table[(i+1)].score )
					{
						hiscore_item tmp = table[i];

						table[i] = table[(i+1)];
						table[(i+1)] = tmp;
					}
				}
			}
		}

		return rs;
	}

	/// <summary>
	/// Mode 0 returns a fixed id string; mode 1 and any other mode return an empty string.
	/// </summary>
	public string get_leaderboard_id( int mode=0 )
	{
		string id = string.Empty;

		switch(mode )
		{
			case 0:
			id = "LEADERBOARD_ID_PLACEHOLDER";
			break;

			case 1:
			id = string.Empty;
			break;
		}


		return id;
	}

	public string get_leaderboard_name()
	{
		string rs = "leaderboard_legendary_knights";
		return rs;
	}

	// local stuff

	public void count_tips()
	{
		// A tip is any entry whose key contains "str_tip_", which counts how many tip strings are
		// available; null rows or names are skipped.
		num_tips = 0;
		for( int n = 0; n < strings.Length; n++ )
		{
			if( strings[n] == null ) continue ;
			if( strings[n].name == null ) continue;
			if( strings[n].name.Contains("str_tip_") )
			{
				num_tips ++;
			}
		}
	}
	/// <summary>
	/// Returns the text for key nm, or "----" when no row matches. Column 0 holds English and
	/// column 1 Italian.
	/// </summary>
	public string get_string( string nm )
	{
		string rs;
		SystemLanguage lang = Application.systemLanguage;
		// Overwrites the detected system language, so the English column is always used.
		lang = SystemLanguage.English;
		for( int n = 0; n < strings.Length; n++ )
		{
			if( strings[n].name == nm )
			{
				switch( lang )
				{
				case SystemLanguage.English:
					rs = strings[n].text[0];
					break;
				case SystemLanguage.Italian:
					rs = strings[n].text[1];
					break;
				default:
					rs = strings[n].text[0]; // english default
					break;
				}
				return rs;
			}
		}
		return "----";
	}

	/// <summary>
	/// Only Android and iPhone count as non-PC; every other runtime platform, including the editor,
	/// returns true.
	/// </summary>
	public bool is_pc(){
		if( Application.platform == RuntimePlatform.Android || 
		    Application.platform == RuntimePlatform.IPhonePlayer )
			return false;

		return true;
	}

	/// <summary>
	/// Mode 0 returns the score table, mode 1 the distance table; any other mode returns null.
	/// </summary>
	public hiscore_item[] get_hiscores( int mode = 0 )
	{
		switch( mode )
		{
			case 0:
			return hiscores;

			case 1:
			return hiscores_distance;
		}
		return null;
	}

	//----------------- tools after boot -----------------------------------------------

	static public game_data Instance() // MAIN and ONLY ENTRY POINT
	{
		if( _instance == null ) 
		{
			// Set before any BinaryFormatter use in save and load, so that Mono's serializer works
			// through reflection.
			System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			
			_instance = new game_data();

			// base
			_instance.discounts = new DateTime[8];
			_instance.discounts_items = new int[8];
			_instance.plr_data = new player_data();
			
			// Sized to match bonus_counters being indexed by (int)BonusType.
			_instance.bonus_counters = new int[17];

			// roster
			string str = string.Empty;
			TextAsset assetText = Resources.Load("names") as TextAsset;
			if( assetText)
			{
				str = assetText.ToString();
				if( str.Length > 0 )
				{
					// Splitting on both newline characters can yield empty entries between the two
					// characters of a line ending.
					_instance.random_names = str.Split( '\n', '\r' );
				}
			}

			_instance.right_crystal_counter = 5;
			_instance.load_language();
			_instance.count_tips();
			
			// scores table
			_instance.hiscores = new hiscore_item[50];
			_instance.hiscores_distance = new hiscore_item[50];
			for( int n = 0; n < _instance.hiscores.Length; n++ )
			{
				_instance.hiscores[n] = new hiscore_item();
			}
			for( int n = 0; n < _instance.hiscores_distance.Length; n++ )
			{
				_instance.hiscores_distance[n] = new hiscore_item();
			}

			// populate ranking
			_instance.ghtm = DateTime.Now ;

			// Seeds the tables with rising fake scores: the first is 10, and each next score adds
			// 125 to 324. Every new seed is therefore at least the previous one, replaces the last
			// row, and sorts to the top. On later boots load_scores overwrites these values.
			int score = 10;
			int meters = 100;
			for( int n = 0; n < _instance.hiscores.Length; n++ )
			{
				// Random.value can be up to 1 inclusive, so sn can equal the array length.
				int sn    = (int)(UnityEngine.Random.value * _instance.random_names.Length);
				_instance.insert_score( _instance.random_names[ sn ] , score, (int)(UnityEngine.Random.value*1024) , false, _instance.hiscores );
				score += 125 + (int)(UnityEngine.Random.value*200);
			}
			for( int n = 0; n < _instance.hiscores_distance.Length; n++ )
			{
				int sn    = (int)(UnityEngine.Random.value * _instance.random_names.Length);
				_instance.insert_score( _instance.random_names[ sn ] , meters, (int)(UnityEngine.Random.value*1024) , false, _instance.hiscores_distance );
				meters += 125 + (int)(UnityEngine.Random.value*200);
			}

			// A stored flag of 0 means no earlier boot, so defaults are written; any other value
			// loads saved state.
			_instance.first_boot = ObscuredPrefs.GetInt("firstboot");
			if( _instance.first_boot == 0 ) 
			{
				_instance.continue_cost = 1;
				ObscuredPrefs.SetInt("ccost", _instance.continue_cost );
				ObscuredPrefs.Save();

				_instance.plr_data.earned_coins = _instance.plr_data.coins = 0;

				_instance.real_first_boot = 1;
				_instance.first_boot = 1;
				ObscuredPrefs.SetInt("firstboot", _instance.first_boot );

				// Runs before plr_data.save so that the first saved player_data already holds
				// today's three crystals.
				_instance.generate_daily_sequence();

				_instance.plr_data.save();

				_instance.cheats 	= 0;
				_instance.rated 	= 0;
				_instance.sounds 	= 1; 
				_instance.music		= 1;
				_instance.notifies  = 1;
				_instance.prefs_save();
	
				// Records the first-boot moment, which is read back just below as first_date.
				ObscuredPrefs.SetLong("daydt", DateTime.Now.ToBinary() );
					
				PlayerPrefs.SetInt("tutorial_done", _instance.tutorial_done==true ? 1:0 );
				
				_instance.save_discounts();
				_instance.save_scores();
				_instance.save_lives_time_now();
				_instance.save();
			}
			else
			{			
				_instance.load();	
				// Sets bit 0 of the area mask on every load, so the first area is always unlocked.
				_instance.plr_data.area_mask[0] |= 1;
				_instance.load_discounts();
			}

			// A stored value of 0 means no date was saved, and the current time is used instead.
			long tmp_datetime = ObscuredPrefs.GetLong("daydt");
			if( tmp_datetime != 0 )
				_instance.first_date = DateTime.FromBinary( tmp_datetime );
			else
			_instance.first_date = DateTime.Now;

			// With no saved lives timestamp, this starts one now and stores it.
			tmp_datetime = ObscuredPrefs.GetLong("lvst");
			if( tmp_datetime != 0 )
				_instance.lives_time = DateTime.FromBinary( tmp_datetime );
			else
				_instance.save_lives_time_now();

			_instance.plr_data.save();
			_instance.save();

			// Resets the global shader inputs once, when the singleton is created.
			Shader.SetGlobalColor( "amb_color" , new Color(1,1,1,1) );
			Shader.SetGlobalFloat( "curve_x" , 0 );
			Shader.SetGlobalFloat( "curve_y" , 0 );
		}

		return _instance;
	}

	/// <summary>
	/// Cards are stored as 16 flags per ushort. For example, id 37 reads element 37&gt;&gt;4 = 2
	/// and bit 37&amp;15 = 5.
	/// </summary>
	public bool owned_card( int _id )
	{
		return (plr_data.cards_mask[ _id >> 4 ] & (1 << (_id & 0xf) ) ) != 0;
	}

	/// <summary>
	/// Sets the same bit that owned_card tests, then saves the whole player_data.
	/// </summary>
	public void obtain_card( int _id )
	{
		plr_data.cards_mask[ _id >> 4 ] |= (ushort)( 1 << (_id & 0xf) );
		save();
	}

	public void complete_mission()
	{

	}

	/// <summary>
	/// For each active discount slot, this takes the time of day the discount started, moved to
	/// tomorrow, and measures from now. Only the Hours component of the span is used. For example,
	/// a start at 18:00 with now at 10:00 gives 32 hours, so t.Hours is 8. A single notification is
	/// scheduled after the smallest such hour value of 1 or more.
	/// </summary>
	public void schedule_discounts_reminder()
	{
		
		if( notifies == 0 ){
			return;
		}
		
		int found = 0;
		int min_hours = 24;
		
		for( int n = 0; n < 8; n++ )
		{
			if( discounts_items[n] != 0 )
			{
				DateTime datetime = discounts[n];
				DateTime now = DateTime.Now;
				DateTime rstdate = new DateTime( now.Year, now.Month, now.Day,
				                                datetime.Hour, datetime.Minute, datetime.Second
				                                );
				rstdate = rstdate.AddDays(1);

				TimeSpan t = rstdate - now;
				
				if( t.Hours >= 1 ){
					found++;
					if( t.Hours < min_hours ){
						min_hours = t.Hours;
					}
				}
			}
		}
		
		if( found > 0 ){
			if( min_hours < 1 ){
				min_hours = 1;
			}
			
			// The delay is given in seconds, so hours are multiplied by 3600.
			AndroidNotificationManager.instance.ScheduleLocalNotification("Legendary Knight", "Special Offer is near to end", (min_hours*60*60) );
		}
	}
	
	public void schedule_remindme_notification()
	{
		
		if( notifies == 0 ){
			return;
		}
		
		// Schedules 28 notifications, one every three days. n=2 gives 518400 seconds (6 days) and
		// n=29 gives 87 days.
		for( int n = 2; n < 30; n++ ){
			AndroidNotificationManager.instance.ScheduleLocalNotification( "We are missing you ! Come back and play",  "We are missing you ! Come back and play", 60*60*24*(n*3) );
		}
	}
	
	public void cancel_notifications()
	{
			AndroidNotificationManager.instance.CancelAllLocalNotifications();
	}
	
	/// <summary>
	/// Parses the language_pack text resource as a flat JSON array. Element 0 holds the row count,
	/// and rows of six cells start at index 6. Row n, cell j sits at 6 + n*6 + j; for example, row
	/// 2, cell 1 is element 19.
	/// </summary>
	public void load_language()
	{
	

		var tmp = Resources.Load("language_pack");
		if( tmp != null )
		{
			var raw_asset = tmp.ToString();

			ArrayList dict = (ArrayList)MiniJSON.jsonDecode( raw_asset );
			
			int num_keys = int.Parse( dict[0].ToString() );
			int key_nparams = 6;  // str, eng, it, *, *, *
			int key_base = key_nparams;
			int key_idx = 0;
			strings = new locale_string[ num_keys ];

			for( int n = 0; n < num_keys; n++ )
			{
				string [] cells = new string[ key_nparams ];
				for( int j = 0; j < key_nparams; j++ )
				{
				     cells[j] = dict[ key_base + n * key_nparams + j ].ToString();
				}
				
				strings[key_idx] = new locale_string(); 
				strings[key_idx++].set( cells[0],cells[1],cells[2],cells[3],cells[4], cells[5] );
			}
		
		}
		else
		{
			UnityEngine.Debug.Log( "missing language_pack !!" );
		}
	}

	/// <summary>
	/// Keys are built as "hi" or "hid" plus the row index, then a suffix for each field. Row 7's
	/// name, for example, is "hi7_n". These keys must stay identical to the ones save_scores
	/// writes.
	/// </summary>
	public void load_scores()
	{
		for( int n = 0; n < hiscores.Length; n++ )
		{
			string base_name = string.Format( "hi{00}", n );
			string nm = base_name + "_n";
			string sc = base_name + "_s";
			string fc = base_name + "_f";
			string pr = base_name + "_p";
			hiscores[n].name = PlayerPrefs.GetString( nm );
			hiscores[n].score = PlayerPrefs.GetInt( sc );
			hiscores[n].face = PlayerPrefs.GetInt( fc );
			hiscores[n].player = ( PlayerPrefs.GetInt( pr )!=0 ) ? true : false;
		}
		for( int n = 0; n < hiscores_distance.Length; n++ )
		{
			string base_name = string.Format( "hid{00}", n );
			string nm = base_name + "_n";
			string sc = base_name + "_s";
			string fc = base_name + "_f";
			string pr = base_name + "_p";
			hiscores_distance[n].name = PlayerPrefs.GetString( nm );
			hiscores_distance[n].score = PlayerPrefs.GetInt( sc );
			hiscores_distance[n].face = PlayerPrefs.GetInt( fc );
			hiscores_distance[n].player = ( PlayerPrefs.GetInt( pr )!=0 ) ? true : false;
		}
	}
	
	/// <summary>
	/// Writes both tables with the same key scheme load_scores reads, then flushes PlayerPrefs once
	/// at the end.
	/// </summary>
	public void save_scores()
	{
		for( int n = 0; n < hiscores.Length; n++ )
		{
			string base_name = string.Format( "hi{00}", n );
			string nm = base_name + "_n";
			string sc = base_name + "_s";
			string fc = base_name + "_f";
			string pr = base_name + "_p";
			PlayerPrefs.SetString( nm, hiscores[n].name  );
			PlayerPrefs.SetInt( sc, hiscores[n].score );
			PlayerPrefs.SetInt( fc, hiscores[n].face );
			PlayerPrefs.SetInt( pr, hiscores[n].player ? 1:0 );
		}
		for( int n = 0; n < hiscores_distance.Length; n++ )
		{
			string base_name = string.Format( "hid{00}", n );
			string nm = base_name + "_n";
			string sc = base_name + "_s";
			string fc = base_name + "_f";
			string pr = base_name + "_p";
			PlayerPrefs.SetString( nm, hiscores_distance[n].name  );
			PlayerPrefs.SetInt( sc, hiscores_distance[n].score );
			PlayerPrefs.SetInt( fc, hiscores_distance[n].face );
			PlayerPrefs.SetInt( pr, hiscores_distance[n].player ? 1:0 );
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Stores the settings that load() reads back from the same keys. It does not call
	/// PlayerPrefs.Save itself.
	/// </summary>
	public void prefs_save()
	{
		PlayerPrefs.SetInt("prf_cheats", cheats );
		PlayerPrefs.SetInt("prf_sounds", sounds );
		PlayerPrefs.SetInt("prf_music", music );
		PlayerPrefs.SetInt("prf_notifies", notifies );
		PlayerPrefs.SetInt("prf_rated", rated );	
	}
	
	/// <summary>
	/// An id already present in any slot is ignored. Otherwise the first empty slot (id 0) gets the
	/// id and the current time. When all eight slots are taken nothing is added, but the slots are
	/// still saved.
	/// </summary>
	public void add_discount( int scid )
	{
		for( int n = 0; n < 8; n++ )
		{
			if( discounts_items[n] == scid ) return;
		}
		
		for( int n = 0; n < 8; n++ )
		{
			if( discounts_items[n] == 0 )
			{
				discounts[n] = DateTime.Now;
				discounts_items[n] = scid;
				break;
			}
		}
		
		save_discounts();
	}

	/// <summary>
	/// Clears any slot whose start is at least one whole day old. A negative or zero day count
	/// leaves the slot active, and only a change triggers a save.
	/// </summary>
	public void check_discounts()
	{
		bool dirty = false;
		for( int n = 0; n < 8; n++ )
		{
			if( discounts_items[n] > 0 )
			{
				DateTime datetime = discounts[n];
				DateTime rstdate = DateTime.Now;

				TimeSpan t = rstdate - datetime;

				if( t.Days < 0 ){
					continue;
				}
				
				if( t.Days == 0 ){
				    continue;
				}
				
				if( t.Days >= 1 ){
					discounts_items[n] = 0;
					dirty = true;
				}
			}
		}
		
		if( dirty == true ){
		   save_discounts();
		}
	}
	
	/// <summary>
	/// Each slot is stored under "dscd"/"dsci" plus its index: the date as DateTime binary form,
	/// and the item id.
	/// </summary>
	public void save_discounts()
	{
		for( int n = 0; n < 8; n++ )
		{
			ObscuredPrefs.SetLong("dscd" + n.ToString(), discounts[n].ToBinary() );
			ObscuredPrefs.SetInt("dsci" + n.ToString(), discounts_items[n] );
		}
		ObscuredPrefs.Save();
		
	}
	
	public void load_discounts()
	{
		for( int n = 0; n < 8; n++ )
		{
			long tmp_datetime = ObscuredPrefs.GetLong("dscd" + n.ToString());
			// A stored 0 means no date was saved, so the in-memory default is kept for that slot.
			if( tmp_datetime != 0 )
				discounts[n] = DateTime.FromBinary( tmp_datetime );

			discounts_items[n] = ObscuredPrefs.GetInt("dsci" + n.ToString());
		}
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Serializes the singleton's player_data with BinaryFormatter, compresses the bytes,
	/// Base64-encodes them and adds a fixed prefix. The result is stored as one ObscuredPrefs
	/// string under "svdt". load() reverses these steps in the opposite order.
	/// </summary>
	public void save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream stream = new MemoryStream();

		bf.Serialize( stream, _instance.plr_data );

		byte[] compressedBytes = CompressionHelper.CompressBytes(stream.GetBuffer());
		string strdata = "_ver_1.03_" + Convert.ToBase64String( compressedBytes );

		UnityEngine.Debug.Log( "save data len : " + stream.GetBuffer().Length + " cmpr : " + compressedBytes.Length + " cmpdata .: " + strdata.Length );

		ObscuredPrefs.SetString("svdt",strdata);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Strips the prefix, decodes and decompresses, and deserializes into plr_data. It then reloads
	/// the settings, the tutorial and online-service flags, the score tables and the continue cost.
	/// </summary>
	public void load()
	{
		string data = ObscuredPrefs.GetString("svdt");
		data = data.Replace( "_ver_1.03_", string.Empty );

		byte[] decode   = Convert.FromBase64String( data );
		byte[] result	= CompressionHelper.DecompressBytes( decode ); 

		UnityEngine.Debug.Log( "load data len : " + data.Length + " dcmpr: " + result.Length );

		if( data != null )
		{
			if( data.Length > 0 )
			{
				MemoryStream ms = new MemoryStream( result );

				BinaryFormatter bf = new BinaryFormatter();
				plr_data = (player_data)bf.Deserialize( ms );
			}
		}

		cheats    = PlayerPrefs.GetInt("prf_cheats");
		sounds    = PlayerPrefs.GetInt("prf_sounds");
		music     = PlayerPrefs.GetInt("prf_music");
		notifies  = PlayerPrefs.GetInt("prf_notifies");
		rated     = PlayerPrefs.GetInt("prf_rated");
		tutorial_done   = (PlayerPrefs.GetInt("tutorial_done")>0)?true:false;
		use_playservice = (PlayerPrefs.GetInt("plrsvc")>0)?true:false;

		load_scores();
		
		continue_cost   = ObscuredPrefs.GetInt("ccost");
	}

	public float drag_time = 0 ;
	public int shop_news = 0;
	public int ar_camera_step = 0 ;
	public DateTime[] discounts;
	public int[] discounts_items;

	/// <summary>
	/// Fills daily_crystals with up to three distinct values from 0 to 7. Each slot gets up to
	/// eight random draws to find a value not yet taken. If all eight repeat, the slot keeps the 0
	/// from the reset loop and upper does not advance.
	/// </summary>
	public void generate_daily_sequence()
	{
		int upper = 0;
		ushort res = 0;
		for( int i = 0 ; i < 3; i++ ) plr_data.daily_crystals[i] = 0;

		for( int i = 0; i < 3; i++)
		{
			bool done = true;

			for( int j = 0; j < 8; j++ ){
				res = (ushort)Mathf.FloorToInt(UnityEngine.Random.value * 8f);

				// avoid repeat
				bool repeat = false;
				// Only the first upper entries are compared, which are the ones filled in this
				// call.
				for( int k = 0; k < upper; k++ )
				{
					if( plr_data.daily_crystals[k] == res )
					{
						repeat = true;
						break;
					}
				}
				if( !repeat )
				{
					done = false;
					break;
				}
			}

			if( done == false ) 
			{
				plr_data.daily_crystals[upper++] = res;
			}
		}

		string seq = string.Empty;
		for( int i = 0; i < 3; i++ )
		{
			seq = seq + " " + plr_data.daily_crystals[i];
		}
		Debug.Log( "daily seq : " + seq );
	}

	
	//--------------------------------------------------
	// progress count
	//--------------------------------------------------
	
	public void count_rolls()
	{       
	}
	
	public void count_slot_changes()
	{       

	}
	
	public void count_jumps()
	{       
		
	}
	
	/// <summary>
	/// Adds to both the spendable balance and the lifetime total, then saves.
	/// </summary>
	public void earn_coins( int _c ) 
	{
		plr_data.coins += _c;
		plr_data.earned_coins += _c;
		plr_data.save();
	}
	
	public void count_killed_enemy()
	{
		
		
	}
	
	public void reach_score( int _sc )
	{
	}
	
	public int get_coins()
	{
		return plr_data.coins;
	}
	
	public void reach_max_speed( float dt )
	{
	}
	
	/// <summary>
	/// Works only when the balance is positive. The balance is clamped at 0, while spent_coins
	/// counts the full amount requested. For example, 30 coins minus 50 leaves 0, and spent_coins
	/// grows by 50.
	/// </summary>
	public void consume_coins( int _c )
	{
		if( plr_data.coins > 0 )
		{
			dmp_coins = 0;
			plr_data.coins -= _c;
			plr_data.spent_coins += _c;
				
			if( plr_data.coins < 0 ) plr_data.coins = 0;

			plr_data.save();
		}
	}

	/// <summary>
	/// Wings are not used up in a tutorial area. This method does not save player_data.
	/// </summary>
	public void consume_wings()
	{
		if( get_current_area_descriptor().tutorial_area == false )
		if( plr_data.wings > 0 )
		{
			plr_data.wings --;
		}
	}

	public void crash_jar()
	{
		if( quest != null )
		{
			if( quest.type == QuestType.Crash )
			{
				quest_count++;
			}
		}
	}

    public void crash_chest()
    {
    }

	public void consume_armours()
	{
	}

	public void consume_chest() 
	{
	}

	public void consume_carpet()
	{
	}

	public void consume_magnet()
	{
		
	}
	
	public void consume_ammos()
	{
		if( plr_data.ammos > 0 )
		{
			plr_data.ammos --;
		}
	}
	
	/// <summary>
	/// Shields are not used up in a tutorial area, the same as wings. This method does not save.
	/// </summary>
	public void consume_shields()
	{
		if( get_current_area_descriptor().tutorial_area == false )
		if( plr_data.shields > 0 )
		{
			plr_data.shields --;
		}
	}
	
	/// <summary>
	/// Among the consume methods, this is the one that saves right away after a change.
	/// </summary>
	public void consume_lives()
	{
		if( plr_data.lives > 0 ){
			plr_data.lives --;

			plr_data.save();
		}
	}

	/// <summary>
	/// Leaves the count unchanged if fewer than np potions are held; it never goes below zero.
	/// </summary>
	public void consume_potions( int np )
	{
		if( plr_data.potions >= np ){
			plr_data.potions -= np;
		}
	}
	
	public void consume_owls()
	{
		if( plr_data.owls > 0 ){
			plr_data.owls --;
		}
	}
	
	public void collect_chests( int n )
	{
		plr_data.chests += n;
	
		plr_data.save();
		UnityEngine.Debug.Log( " plr chests " + plr_data.chests );
	}

	public void collect_shields( int n)
	{
		plr_data.shields += n;
		plr_data.save();
	}
	
	public void collect_ammos( int n)
	{
		plr_data.ammos += n;
		plr_data.save();
	}	
	
	public void collect_wings( int n)
	{
		plr_data.wings += n;
		plr_data.save();
	}
	
	public void collect_owls(int n)
	{
		plr_data.owls += n;
		plr_data.save();
	}	
	
	public void collect_potions( int n )
	{
		plr_data.potions += n;
		plr_data.save();
	}
		
	// main
	
	public void change_scene( string sc )
	{
		Application.LoadLevel( sc );
	}

	private void Awake()
	{
	}

	void Update() 
	{		
	  	
	}

	
	// music stuff

	public void set_music( AudioClip _mus, bool _loop = true )
	{
		// The music source is looked up by scene object name; nothing happens if it is absent.
		GameObject o = GameObject.Find("GameMusic");
		
		// Skipping an identical clip keeps the current track playing instead of restarting it. A
		// new clip plays only when music is enabled.
		if( o )
		if( o.GetComponent<AudioSource>().clip != _mus )
		{
			o.GetComponent<AudioSource>().clip = _mus;

			if( music != 0 ) o.GetComponent<AudioSource>().Play();
			else o.GetComponent<AudioSource>().Stop();

			o.GetComponent<AudioSource>().loop = _loop;
		}
	}

	public void save_lives_time_now()
	{
		lives_time = DateTime.Now;
		ObscuredPrefs.SetLong("lvst", lives_time.ToBinary() ); 
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Picks a spawn for the given context. The fake path serves tutorial picks. Otherwise
	/// rare_counter decides: when it is at or below zero, a rare bonus is picked and the counter is
	/// re-armed. Otherwise a common bonus is picked. rare_counter is decremented on every non-fake
	/// call.
	/// </summary>
	public bonus_data choose_bonus( bool allow_rares, int context , bool fake = false )
	{
		runner r = GameObject.Find("game").GetComponent<runner>();
		
		bonus_data bd = new bonus_data();
		bd.units = 1;
		bd.scale = 1.0f;
		
		if( fake == true ) // tutorial time
		{
			// Each branch draws a fresh random value, so a collectible has about a 0.275 × 0.725 ≈
			// 0.2 chance, and coins take the rest.
			if( UnityEngine.Random.value < 0.725f ) // potions
			{
				bd.prefab = r.bonus_prefabs.bonus_potion;
				bd.type = BonusType.Potions;
			}
			else if( ( UnityEngine.Random.value < 0.725f ) )
			{
				bd.type = BonusType.Collectible;
				bd.subtype = (int)(UnityEngine.Random.value * r.bonus_prefabs.collectibles.Length );
				bd.prefab = r.bonus_prefabs.collectibles[ bd.subtype ];
			}
			else
			{
				// Maps the random value to a tier of 0, 1 or 2. A value of 0.99 gives 3, which the
				// clamp turns into 2.
				int range = Mathf.Clamp( Mathf.FloorToInt( UnityEngine.Random.value/0.33f ), 0, 2 );
				bd.units = 50;
				switch( range )
				{
					case 0: bd.units = 50;  break;
					case 1: bd.units = 100; break;
					case 2: bd.units = 150; break;
				}
					
				bd.type = BonusType.Coins;
				bd.prefab = r.bonus_prefabs.bonus_money_bag;
			}
			
			return bd;
		}

		UnityEngine.Debug.Log( "rare counter " + plr_data.rare_counter.ToString() );
		if( plr_data.rare_counter <= 0 )
		{
			// Re-arms the counter to a value from 5 to 9. The decrement at the end of the method
			// applies right away, so 7 becomes 6.
			plr_data.rare_counter = 5 + Mathf.FloorToInt( UnityEngine.Random.value * 5);
			bd.units = 1;

			if( UnityEngine.Random.value < 0.125f )
			{
				bd.prefab = r.bonus_prefabs.bonus_potion;
				bd.type = BonusType.Potions;
			}
			else
			{
				bd.type = BonusType.Collectible;
				bd.subtype = (int)(UnityEngine.Random.value * r.bonus_prefabs.collectibles.Length );
				bd.prefab = r.bonus_prefabs.collectibles[ bd.subtype ];
			}
		} 
		else
		{
			// Context 0 widens the pick to five cases, and only case 4 (armour) is added by this.
			int chance = Mathf.FloorToInt( UnityEngine.Random.value * 4 );
			if( context == 0 ) // random spawn
			{
				chance = Mathf.FloorToInt( UnityEngine.Random.value * 5 );
			}
			
			int range = Mathf.Clamp( Mathf.FloorToInt( UnityEngine.Random.value/0.33f ), 0, 2 );
				
			switch( chance )
			{
			case 0:
				bd.units = 50;
					
				switch( range )
				{
				case 0: bd.units = 50;  break;
				case 1: bd.units = 100; break;
				case 2: bd.units = 150; break;
				}
					
				bd.type = BonusType.Coins;
				bd.prefab = r.bonus_prefabs.bonus_money_bag;
				break;
			case 2:
					
				switch( range )
				{
				case 0: bd.units = 5;  break;
				case 1: bd.units = 10; break;
				case 2: bd.units = 20; break;
				}
					
				bd.type = BonusType.Ammos;
				bd.prefab = r.bonus_prefabs.bonus_ammos;
				break;
				
			case 1:
					
				switch( range )
				{
				case 0: bd.units = 1;  break;
				case 1: bd.units = 1; break;
				case 2: bd.units = 1; break;
				}
					
				bd.type = BonusType.Shields;
				bd.prefab = r.bonus_prefabs.bonus_shields;
				break;
				
			case 3:
					
				switch( range )
				{
				case 0: bd.units = 1;  break;
				case 1: bd.units = 1; break;
				case 2: bd.units = 1; break;
				}
					
				bd.type = BonusType.Owls;
				bd.prefab = r.bonus_prefabs.bonus_owls;
				break;
				
			case 4:
				bd.units = 1;
					
				bd.type = BonusType.Armour;
				bd.prefab = r.bonus_prefabs.bonus_armour;
				break;
			}
		}

		plr_data.rare_counter--;
		return bd;
	}

	/// <summary>
	/// Uses the first rule that applies. An active quest wins over the tutorial area, which wins
	/// over the area's bonus_distribution components. The chosen type is then mapped to a prefab in
	/// the final switch. When no rule fires, the type stays None and no prefab is set.
	/// </summary>
	public bonus_data choose_game_bonus( bool external )
	{
		runner r = GameObject.Find("game").GetComponent<runner>();
		
		bonus_data bd = new bonus_data();
		bd.scale = 1.0f;
		bd.units = 1;
		bd.type = BonusType.None;

		// select a (reason) bonus, then a specific collectible
		int[] bonus_collectibles = new int[50];
		int num_bonus_collectibles = 0;
		for( int n = 0; n < r.bonus_prefabs.collectibles.Length; n++ )
		{
			if( r.bonus_prefabs.collectibles[n] == null ) continue ;
			
			arthur_bonus art = r.bonus_prefabs.collectibles[n].gameObject.GetComponent<arthur_bonus>();
			
			if( art != null )
			{
				bonus_collectibles[num_bonus_collectibles++] = n;
			}
		}
		int bonus_collectible = bonus_collectibles[ UnityEngine.Mathf.FloorToInt( UnityEngine.Random.value * num_bonus_collectibles ) ];

		if( quest != null )
		{
			// In a collect quest, only external spawns get the quest collectible. Other quests
			// leave external spawns empty and give internal spawns a 10% chance of coins, ammo or,
			// while the player is naked, armour.
			if( quest.type == QuestType.Collect )
			{
				// add auto collect friendly bonus
				if( external == true ){
					bd.type = BonusType.QuestCollectible;
				}
			}
			else  // any other quest, add external spawns
			{
				if( external == false ){
					if( UnityEngine.Random.value < 0.1f ){
						float val = UnityEngine.Random.value;
						int type  = UnityEngine.Mathf.FloorToInt( val / 0.33333334f );
						
						switch( type ){
							
						case 0: bd.type = BonusType.Coins;   bd.units = 20; break;
						case 1: bd.type = BonusType.Ammos;   bd.units = 5;  break;
						case 2: if( r.get_player_run().get_naked() ){ bd.type = BonusType.Armour;  bd.units = 1; } break;
						}
					}
				}
			}
		}
		else if( get_current_area_descriptor().tutorial_area == true ){
			// The tutorial returns a jar kind chosen by the runner; kinds outside 0 to 3 leave the
			// type as None.
			int ntype = r.get_tutorial_jar();
			switch( ntype ){
				
			case 0:	bd.type = BonusType.Coins;	   bd.units = 20;  break;
			case 1: bd.type = BonusType.Armour;	   bd.units = 1; break;
			case 2: bd.type = BonusType.Shields;   bd.units = 1; break;
			case 3: bd.type = BonusType.Ammos;	   bd.units = 2;  break;
			}
		}
		else // default spawn
		{
			float val = UnityEngine.Random.value;

			float sval = 1.0f;

			if( val < sval ){
			
				val = val / sval;
				
				// general distribution
				if( external == true )
				{
					// Every call increases all type counters. A distribution entry fires once its
					// type's counter reaches the entry's every value, and firing resets that
					// counter. This external loop stops at the first entry that is fired and
					// suitable.
					Component[] dists = spawn_area.gameObject.GetComponents<bonus_distribution>();
					bd.units = 1;
					
					for( int n = 0; n < bonus_counters.Length; n++ ){
						bonus_counters[n] ++;
					}
					
					bool suitable = false;

					// select last spawn
					for( int n = 0; n < dists.Length; n ++ )
					{
						bonus_distribution bb = (bonus_distribution)dists[n];
						
						int bu = 1;
						if( bb.external == true )
						{	
							if( bonus_counters[(int)bb.type] >= bb.every )
							{
								suitable = true;
								
								bd.type = bb.type;
								bonus_counters[(int)bb.type] = 0;
								
								// default units for 1
								bu = 1;
								switch( bd.type ){
								case  BonusType.Potions:	bd.units = 1; break;
								case  BonusType.Owls:       
									// An owl is not offered while the player still holds one, and
									// armour only while the player is naked.
									if( plr_data.owls > 0 ){
										suitable		  = false;
									}
									break;
								case  BonusType.Armour:     if( r.get_player_run().get_naked() == false ){ UnityEngine.Debug.Log( "naked false" );suitable = false; }else{UnityEngine.Debug.Log( "naked true" ); } break;
								// Offered only while fewer than three crystals are collected. The
								// pick comes from crystals not in today's daily list. After five
								// such random picks the counter reaches 0, and the sixth pick is
								// today's next daily crystal.
								case  BonusType.Crystal:    if( plr_data.current_crystal < 3 )
									{ 
										bd.type = BonusType.Crystal;

										// is the current random one daily ?
										int[] rands = new int[ r.bonus_prefabs.crystals.Length - 3 ];
										int pnd = 0;
										for( int i = 0 ; i < r.bonus_prefabs.crystals.Length; i++ )
										{
											bool found = false;
											for( int j = 0; j < 3; j++ ){
												if( i == plr_data.daily_crystals[0] ||
												   i == plr_data.daily_crystals[1] ||
												   i == plr_data.daily_crystals[2] ){
													found = true;
													break;
												}
											}
											if( found == false ){
												rands[pnd] = i;
												pnd++;
											}
										}

										int rnd = UnityEngine.Mathf.FloorToInt( UnityEngine.Random.value * ( r.bonus_prefabs.crystals.Length - 3 ) );
										string ser = string.Empty;
										for( int k = 0; k < rands.Length; k++ )
										{
											ser = ser + " " + rands[k];
										}

										bd.subtype = rands[ rnd ] ;

										// force daily
										if( right_crystal_counter <= 0 ){
											bd.subtype = plr_data.daily_crystals[plr_data.current_crystal];
											right_crystal_counter = 5;
										}else{
											right_crystal_counter--;
										}
									}
									else{ bd.type = BonusType.None; bd.units = 0; suitable = false; }
									
									break;
								// For these kinds the unit count comes from the runner's
								// parameters. Ammo and wings are refused while the player still
								// holds some.
								case  BonusType.Coins:      bu = r.get_parms().coinbag_units;   break;
								case  BonusType.Ammos:      bu = r.get_parms().ammo_units;      if( plr_data.ammos > 0 ){ suitable = false; } break;
								case  BonusType.Wings:      bu = r.get_parms().wings_units;     if( plr_data.wings > 0 ){ suitable = false; } break;
								}
								
								// conditions
								if( suitable == true )
								{
									bd.units = bu;
									break;
								}
								else
								{
									// An unsuitable entry clears the choice, and the loop moves on
									// to the next distribution entry.
									bd.type = BonusType.None;
									bd.units = 0;
								}
							}
						}
					}
				}
				else
				{
					Component[] dists = spawn_area.gameObject.GetComponents<bonus_distribution>();
					bd.units = 1;
			
					for( int n = 0; n < bonus_counters.Length; n++ ){
					    bonus_counters[n] ++;
					}
					
					// Unlike the external loop, this one does not stop, so the last firing
					// internal entry decides the type.
					for( int n = 0; n < dists.Length; n ++ )
					{
						bonus_distribution bb     = (bonus_distribution)dists[n];
						
						if( bb.external == false )
						{					    
							if( bonus_counters[(int)bb.type] >= bb.every ){
							
							bd.type	= bb.type;
							bonus_counters[(int)bb.type] = 0;
							
							switch( bd.type ){
							case BonusType.Armour:
							     if( r.get_player_run().get_naked() == false ){
									bd.type = BonusType.None;
									bd.units = 0;
								}else{
									UnityEngine.Debug.Log( "naked true" );
							     }
							     break;
							    case BonusType.Coins:  bd.units = r.get_parms().coinbag_units;     break;
							    case BonusType.Ammos:  bd.units = r.get_parms().ammo_units;        break;
							    case BonusType.Wings:  bd.units = r.get_parms().wings_units;       break;
							    case BonusType.Potions: bd.units = 1; break;
							    }
							}
						}
					}
	
				

					// These checks run after the distribution and can override it. A naked player
					// may be switched to armour or to 5 ammo. While the boss is alive, a player
					// without ammo or sword gets 5 ammo.
					if( r.get_player_run().get_naked() == true )
					{
						if( UnityEngine.Random.value < 0.5f || r.get_boss_alive() == true ){
							bd.type = BonusType.Armour;
						}
						if( UnityEngine.Random.value < 0.25f ){
							bd.type = BonusType.Ammos;
							bd.units = 5;
						}
					}
					else{
						if( r.get_boss_alive() == true )
						{
							if( plr_data.ammos <= 0 || r.get_player_run().attached_sword == null ){
								bd.type = BonusType.Ammos;
								bd.units = 5;
							}
						}
					}
				}
			}
		}
		
		// connect to building unit
		
		switch (bd.type)
		{
		case BonusType.Chest:    bd.prefab = r.bonus_prefabs.bonus_chest;    break;
		case BonusType.Coins:    bd.prefab = r.bonus_prefabs.bonus_money_bag; break;
		case BonusType.Ammos:    bd.prefab = r.bonus_prefabs.bonus_ammos;    break;
		case BonusType.Shields:  bd.prefab = r.bonus_prefabs.bonus_shields;  break;
		case BonusType.Wings:    bd.prefab = r.bonus_prefabs.bonus_wings;    break;
		case BonusType.Armour:   bd.prefab = r.bonus_prefabs.bonus_armour;   break;
		case BonusType.Owls:     bd.prefab = r.bonus_prefabs.bonus_owls;     break;
		    
		case BonusType.QuestCollectible:  bd.prefab = r.bonus_prefabs.quest_collectible; break;
		case BonusType.Collectible:
			
			bd.prefab = r.bonus_prefabs.collectibles[bd.subtype];
			bd.subtype = bonus_collectible;
			bd.prefab = r.bonus_prefabs.collectibles[bd.subtype];
			
			break;
			
		case BonusType.DoubleCoins:  bd.prefab = r.bonus_prefabs.bonus_double_coins;  break;
		case BonusType.DoubleScore:  bd.prefab = r.bonus_prefabs.bonus_double_score;  break;
		case BonusType.Carpet:		 bd.prefab = r.bonus_prefabs.bonus_carpet;	      break;
		case BonusType.Magnet:		 bd.prefab = r.bonus_prefabs.bonus_magnet;		  break;
		case BonusType.Potions:     bd.prefab = r.bonus_prefabs.bonus_potion;     break;
		case BonusType.Crystal:    bd.prefab = r.bonus_prefabs.crystals[bd.subtype];     break;
		}
		
		return bd;
	}
		
	/// <summary>
	/// Applies a bonus chosen above. It raises the matching static hook, and for ammo, chests,
	/// shields, wings and potions it falls back to the collect_ methods when nobody is subscribed.
	/// Owls, coins and collectibles update player_data first and then raise their hook.
	/// </summary>
	public void assign_bonus( bonus_data bdata , int context )
	{
		UnityEngine.Debug.Log( "assign bonus " + bdata.type.ToString() + " x " + bdata.units.ToString() );
		switch( bdata.type )
		{
		case BonusType.Magnet: 
			if( OnAssignBonusMagnet != null )
				OnAssignBonusMagnet( bdata );
			break;
		case BonusType.DoubleCoins: 
			if( OnAssignBonusDoubleCoins != null )
				OnAssignBonusDoubleCoins( bdata );
			break;
		case BonusType.DoubleScore:  
			if( OnAssignBonusDoubleScore != null )
				OnAssignBonusDoubleScore( bdata );
			break;
		case BonusType.Carpet:
			if( OnAssignBonusCarpet != null )
				OnAssignBonusCarpet( bdata );
			break;
		case BonusType.Ammos:
			if( OnAssignBonusAmmos != null )
				OnAssignBonusAmmos( bdata );
			else
				collect_ammos( bdata.units );
			break;
		case BonusType.Chest:
			
			if( OnAssignBonusChests != null )
				OnAssignBonusChests( bdata );
			else
				collect_chests( bdata.units );
			
			break;
		case BonusType.Owls:
			
			plr_data.owls += bdata.units;
			
			if( OnAssignBonusOwls != null )
				OnAssignBonusOwls( bdata );
			
			break;
		case BonusType.Shields:
			
			if( OnAssignBonusShields != null )
				OnAssignBonusShields( bdata );
			else
				collect_shields( bdata.units );
			
			break;
		case BonusType.Wings:
			if( OnAssignBonusWings != null )
				OnAssignBonusWings( bdata );
			else
				collect_wings( bdata.units );
			break;
		case BonusType.Potions:
			if( OnAssignBonusPotions != null )
				OnAssignBonusPotions( bdata );
			else
				collect_potions( bdata.units );
			break;
		case BonusType.Coins:
			
			// Context 0 adds to the run's temp_coins; any other context adds to the saved balance.
			// Neither branch saves player_data here.
			if( context == 0 ){
				temp_coins += bdata.units;
			}else{
				plr_data.coins += bdata.units;
			}
			
			if( OnAssignBonusCoins != null )
				OnAssignBonusCoins( bdata );

			break;
		case BonusType.Armour:
			if( OnAssignBonusArmour != null )
				OnAssignBonusArmour( bdata );
			break;
			
		case BonusType.Collectible:
			// The count is raised at bdata.subtype, which the final switch of choose_game_bonus
			// sets to the index of a collectible prefab.
			plr_data.collectibles[ bdata.subtype ] ++;
			plr_data.save();
			if( OnAssignBonusCollectible != null )
				OnAssignBonusCollectible( bdata );

			break;

		case BonusType.QuestCollectible:
			
			if( OnAssignBonusQuestCollectible != null )
				OnAssignBonusQuestCollectible( bdata );

			break;
		}
	}

	public void set_cheats( int v )
	{
		cheats = v;
	}
	
	/// <summary>
	/// Mutes or unmutes the AudioSource on the scene object "game" by setting its volume to 0 or 1.
	/// The value is stored but not saved; prefs_save does that.
	/// </summary>
	public void set_sounds( int v )
	{
		sounds = v;
		
		GameObject o = GameObject.Find("game");
		if( o != null ){
			if( sounds == 0 ){
				o.GetComponent<AudioSource>().volume = 0;
			}else{
				o.GetComponent<AudioSource>().volume = 1;
			}
		}
	}
	
	/// <summary>
	/// Stops or restarts the music source at once. set_music with a clip also checks this flag
	/// before it plays.
	/// </summary>
	public void set_music( int v )
	{
		music = v;
		
		GameObject o = GameObject.Find("GameMusic");
		if( o != null ){
			if( music == 0 ){
				o.GetComponent<AudioSource>().Stop();
			}else{
				o.GetComponent<AudioSource>().Play();
			}
		}
	}

	public void set_notifies( int v )
	{
		notifies = v;
	}
}
