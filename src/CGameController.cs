/*
 * Declares the game's shared enums and the SkillDelegate type used across its scripts. Members
 * without an explicit value continue by one from the previous member, so adding or reordering
 * members renumbers the later ones and changes what any stored integer maps to.
 * The CGameController class follows them, last in this file.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public enum E_ENEMY_TYPES
    {
        ENEMY_SPIRIT = 0,
        ENEMY_GOBLIN = 1,
        /// <summary>
        /// Takes the value 2.
        /// </summary>
        ENEMY_GOLEM,
    }

    public enum E_ENEMY_STATE
    {
        E_MOVE_TO_OBJECT = 0,
        E_MOVE_FROM_OBJECT = 1,
        E_STOP_ROAD = 2,
        E_ATTACK_OBJECT = 3,
        E_FIGHTING = 4,
        E_DEATH = 5,
        E_BOSS_PAUSE = 6,
        E_STAY = 7,
    }
    public enum E_HERO_STATE
    {
        E_HERO_WAIT = 0,
        E_HERO_MOVE_TO_ENEMY = 1,
        E_HERO_MOVE_TO_OBJECT = 2,
        E_HERO_WORK = 3,
        E_HERO_MOVE_FROM = 4,
        E_HERO_FIGHT = 5,
        E_HERO_WAIT_AFTER = 6,
        E_HERO_PROBLEM_STOP = 7,
    }
    public enum E_PEOPLE_TYPE
    {
        E_WORKER = 0,
        E_HERO = 1,
        /// <summary>
        /// E_WOMAN_HERO is 2, E_DEMON 3 and E_EMPTY 4.
        /// </summary>
        E_WOMAN_HERO,
        E_DEMON,
        E_EMPTY,
    }
    public enum E_SOLDIER_TYPES
    {
        SOLDIER_DEFAULT = 0,
        SOLDIER_SUN = 1,
        SOLDIER_RAIN = 2,
        SOLDIER_WIND = 3,
        SOLDIER_LIGHTNING = 4,
        SOLDIER_SNOW = 5,
    }
    public enum E_SOLDIER_STATES
    {
        E_SOLDIER_STOP = 0,
        E_SOLDIER_WALK_TO = 1,
        E_SOLDIER_WALK_FROM = 2,
        E_SOLDIER_MOVE_TO = 3,
        E_SOLDIER_FAST_TO = 4,
        E_SOLDIER_FIGHT = 5,
        E_SOLDIER_WORK = 6,
        E_SOLDIER_FAST_TO_HEAL = 7,
        E_SOLDIER_HEAL = 8,
    }

    public enum E_WEATHER_STATES
    {
        E_EMPTY_CLOUD = 0,
        E_RAIN_CLOUD = 1,
        E_LIGHTNING_CLOUD = 2,
        E_SUN = 3,
        E_WIND = 4,
        /// <summary>
        /// Implicit numbering continues from E_WIND = 4: E_SNOW is 5, E_NULL_WEATHER 10,
        /// E_ANY_WEATHER 11 and E_GOLD_MOON 18.
        /// </summary>
        E_SNOW,
        E_SUPER_SUN,
        E_SUPER_LIGHTNING,
        E_SUPER_WIND,
        E_WAVE,
        E_NULL_WEATHER,
        E_ANY_WEATHER,
        E_MOON,
        E_GOLD_WIND,
        E_GOLD_WAVE,
        E_GOLD_SUN,
        E_GOLD_RAIN,
        E_GOLD_RAINBOW,
        E_GOLD_MOON,
    }

    public enum E_CRAFT_TYPE
    {
        E_CRAFT_CRYSTAL = 0,
        E_CRAFT_COLUMN = 1,
        E_CRAFT_RAG = 2,
        E_CRAFT_WEATHER = 3,
    }

    /// <summary>
    /// Numbered 0 to 9 in declaration order, from E_FARM to E_JEWELLERY.
    /// </summary>
    public enum E_BUILDING_TYPES
    {
        E_FARM = 0,
        E_MILL,
        E_LUMBERCAMP,
        E_MINE,
        E_SUN_TOWER,
        E_WIND_TOWER,
        E_SNOW_TOWER,
        E_LIGHTNING_TOWER,
        E_TOWER,
        E_JEWELLERY,
    }

    public enum E_CRAFT_OBJECT_TYPE
    {
        E_CRAFT_OBJECT_DRESS = 0,
        E_CRAFT_OBJECT_DECOR = 1,
        E_CRAFT_SUPER_WIND = 2,
        E_CRAFT_OBJECT_FURNITURE = 3,
        E_CRAFT_SUPER_WAVE = 4,
        E_CRAFT_SUPER_RAINBOW = 5,
        E_CRAFT_SUPER_RAIN = 6,
        E_CRAFT_SUPER_SUN = 7,
        E_CRAFT_SUPER_MOON = 8,
        E_CRAFT_LAMP = 9,
        E_CRAFT_BALLOON = 10,
        E_CRAFT_ALTAR = 11,
        E_CRAFT_GOLD = 12,
        E_CRAFT_DEMON_RAG = 13,
        E_CRAFT_CAKE = 14,
    }

    public enum RESOURCE_TYPE
    {
        E_FOOD = 0,
        E_WOOD = 1,
        E_GOLD = 2,
        E_CRYSTAL = 3,
        E_REPUTE = 4,
        E_NONE_RESOURCE = 5

    }

    public enum E_WORKER_STATE
    {
        E_WAIT = 0,
        E_MOVE_TO = 1,
        E_WORK = 2,
        E_WAIT_AFTER = 3,
        E_MOVE_FROM = 4,
        E_MOVE_BACK_PANIC = 5,
        E_STOP = 6,
        E_STOP_PANIC = 7
    }

    public enum CURSOR_TYPE
    {
        SYSTEM_CURSOR,
        GAME_CURSOR,
        HIT_CURSOR,
        FINGER_CURSOR,
        BUILD_CURSOR,
        ATTACK_CURSOR,
        HEAL_CURSOR,
    }

    public enum BUILD_PANEL_TYPE
    {
        BUILD_PANEL_GROUND,
        BUILD_PANEL_WATER,
    }

	public enum E_SKILL_TYPE
	{
		E_SKILL_FAST_SPEED,
		E_SKILL_FREEZE,
		E_SKILL_RANDOM_RES,
		E_SKILL_PLUS_WORKER,
		E_SKILL_MORE_RES_FOOD,
		E_SKILL_MORE_RES_WOOD,
		E_SKILL_MORE_RES_GOLD,
		E_SKILL_MORE_RES_REPUTE,
	}
	
	
    /// <summary>
    /// Takes one string and returns nothing.
    /// </summary>
    public delegate void SkillDelegate(string f_name);
    
	
    public enum LEVEL_MUSIC_TYPE
    {
        BEACH_LEVEL = 0,
        CITY_LEVEL = 1,
        FLYING_LEVEL = 2,
        NIGHT_LEVEL = 3,
        FOREST_LEVEL = 4,
        FAIRY_FOREST_LEVEL = 5,
        
    }

    /// <summary>
    /// Members count up from arrow_top = 0, so no_arrow is 4 and arrow_bottom_right 5.
    /// </summary>
    [Serializable]
    public enum TutorialArrowType
    {
        arrow_top = 0,
        arrow_bottom,
        arrow_right,
        arrow_left,
        no_arrow,
        arrow_bottom_right,
    }

    [SerializeField]
    public enum MAIN_MENU_PANEL
    {
        MAIN_PANEL,
        QUIT_PANEL,
        GAME_MODE_PANEL,
        SETTINGS_PANEL,
        AWARDS_PANEL,
        CREDITS_PANEL,
        NEW_PLAYER_PANEL,
        EXTRAS_PANEL,
        PUZZLE_PANEL,
        GUIDE_PANEL,
        DOWNLOAD_MUSIC_PANEL,
        DOWNLOAD_IMAGE_PANEL,
        MOVIE_PANEL,
        COLLECTION_CLOSE_PANEL,
        MORE_GAME_PANEL
    }

	/// <summary>
	/// NewPlayerControl handles FILE_NOT_FOUND and HASH_DOES_NOT_MATCH as a failed load. When the
	/// list is read at start, anything other than READ_SUCCESS drops the profile.
	/// </summary>
	public enum READ_PROFILE_RESULT
	{
	    READ_SUCCESS,
	    FILE_NOT_FOUND,
	    HASH_NOT_FOUND,
	    HASH_DOES_NOT_MATCH,
	}

    /// <summary>
    /// Game-wide settings and the mouse cursor; kept across scenes, and a second instance
    /// destroys itself.
    /// </summary>
    public class CGameController : MonoBehaviour
    {
        public static CGameController Instance {get; private set;}

        /// <summary>
        /// Level being played: over 100 is an A level and over 1000 a B level.
        /// </summary>
        public int current_level;
        public bool COLLECTOR_MODE;
        public bool PELLARA_MODE;
        public bool GAME_PLAY_CHEATS;
        public bool DEMO_BUILD;

        private CURSOR_TYPE current_cursor = CURSOR_TYPE.GAME_CURSOR;
        private bool is_system_cursor;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Shows the cursor of that type, a texture in Resources named after the type in lower
        /// case ("hit_cursor"). While the system cursor is chosen the type is only remembered.
        /// </summary>
        public void setCursor(CURSOR_TYPE _type)
        {
            current_cursor = _type;
            if (is_system_cursor)
                return;

            Texture2D texture = null;
            if (_type != CURSOR_TYPE.SYSTEM_CURSOR)
                texture = Resources.Load<Texture2D>(_type.ToString().ToLowerInvariant());
            Cursor.SetCursor(texture, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// true shows the system cursor; false brings back the game cursor last set.
        /// </summary>
        public void setSystemCursor(bool b)
        {
            is_system_cursor = b;
            if (b)
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            else
                setCursor(current_cursor);
        }
    }
}
