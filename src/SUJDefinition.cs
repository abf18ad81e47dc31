/*
 * Holds the program's shared constants in one class: preference key strings, size limits, id
 * bands, per-scene atlas name lists, server endpoint addresses, status and error code strings,
 * tutorial and request numbers, a campaign-type enum and a rank enum. Nearly everything is a
 * compile-time const, so the value is baked into each use. The two static dictionaries of atlas
 * lists are the only mutable shared state. Two static methods sort unit and equip ids into a
 * special band by testing them against the id constants. Endpoint constants are built by joining
 * one base address with a relative path, so the base decides the server for all of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;

/**
 *  SUJ定義
 */
public class SUJDefinition
{
    // デバッグフラグ
    public const bool IsDebug = true;

    // タイムアウト秒数
    public const float TIMEOUT_SECOND = 30.0f;

    // PlayerPrefsキー
    public const string PPDungeonType = "Dungeon.Type";
    /// <summary>
    /// Every dungeon key is "Dungeon." plus a suffix that matches the field name. The value is the
    /// key itself, so changing a value creates a different key string, and nothing saved under the
    /// old string will match it any more.
    /// </summary>
    public const string PPDungeonDungeonId = "Dungeon.DungeonId";
    public const string PPDungeonStageId = "Dungeon.StageId";
    public const string PPDungeonPartyId = "Dungeon.PartyId";
    public const string PPDungeonRaidPartyId = "Dungeon.RaidPartyId";
    public const string PPDungeonQuestId = "Dungeon.QuestId";
    public const string PPDungeonQuestStart = "Dungeon.QuestStart";
    public const string PPDungeonEventId = "Dungeon.EventId";
    public const string PPDungeonCampaignId = "Dungeon.CampaignId";
    public const string PPDungeonScrollTarget = "Dungeon.ScrollTarget";
    /// <summary>
    /// The tutorial flags are split into two keys, one under "Gacha." and one under "Title.". They
    /// are strings and are separate from the integer TUTORIAL_* step numbers defined further down.
    /// </summary>
    public const string PPGachaTutorial = "Gacha.Tutorial";
    public const string PPTitleTutorial = "Title.Tutorial";
    /// <summary>
    /// Each sound channel (BGM, SE, VOICE) has its own key, so each one can be set and cleared
    /// without touching the other two.
    /// </summary>
    public const string PPSoundBGM = "Sound.BGM";
    public const string PPSoundSE = "Sound.SE";
    public const string PPSoundVOICE = "Sound.VOICE";
    /// <summary>
    /// EASY and AUTO are kept under two separate "Play." keys rather than one combined setting.
    /// </summary>
    public const string PPPlayEASY = "Play.EASY";
    public const string PPPlayAUTO = "Play.AUTO";
    public const string PPCampaignId = "Campaign.Id";
    /// <summary>
    /// The accepted-request list and the friend list each have their own pair of keys, a sort type
    /// and a HighRow flag, so the two lists keep separate sort states.
    /// </summary>
    public const string PPFriendAcceptSortType = "Friend.AcceptSortType";
    public const string PPFriendAcceptSortHighRow = "Friend.AcceptSortHighRow";
    public const string PPFriendListSortType = "Friend.ListSortType";
    public const string PPFriendListSortHighRow = "Friend.ListSortHighRow";
    /// <summary>
    /// The shop age agreement has a key of its own. It is separate from the age endpoint and from
    /// the age-limit error code further down.
    /// </summary>
    public const string PPShopAgeAgreement = "Shop.AgeAgreement";
    /// <summary>
    /// Units and equips each get a matching set of three keys, Attribute, Type and HighRow, all
    /// under the "UnitEdit." prefix, so the two sorts are stored apart.
    /// </summary>
    public const string PPUnitSortAttribute = "UnitEdit.UnitSortAttribute";
    public const string PPUnitSortType = "UnitEdit.UnitSortType";
    public const string PPUnitSortHighRow = "UnitEdit.UnitSortHighRow";
    public const string PPEquipSortAttribute = "UnitEdit.EquipSortAttribute";
    public const string PPEquipSortType = "UnitEdit.EquipSortType";
    public const string PPEquipSortHighRow = "UnitEdit.EquipSortHighRow";
    /// <summary>
    /// Training and limit break each keep a unit start id and an equip start id, which makes four
    /// independent keys. They use "UnitTraining." and "UnitLimitBreak." as prefixes.
    /// </summary>
    public const string PPUnitTrainingUnitStartId = "UnitTraining.UnitStartId";
    public const string PPUnitTrainingEquipStartId = "UnitTraining.EquipStartId";
    public const string PPUnitLimitBreakUnitStartId = "UnitLimitBreak.UnitStartId";
    public const string PPUnitLimitBreakEquipStartId = "UnitLimitBreak.EquipStartId";
    /// <summary>
    /// The selected message partner is stored as three separate keys (user id, name and unit id).
    /// Nothing in these strings ties the three together.
    /// </summary>
    public const string PPMessageSelectUserId = "Message.SelectUserId";
    public const string PPMessageSelectUserName = "Message.SelectUserName";
    public const string PPMessageSelectUserUnitId = "Message.SelectUserUnitId";
    /// <summary>
    /// This party key uses the "UnitEdit." prefix and not a "Party." one, so the key prefix does
    /// not follow the field name here.
    /// </summary>
    public const string PPPartyDecide = "UnitEdit.PartyDecide";
    /// <summary>
    /// The two dungeon-select keys hold the sell and mix types under the "DungeonSelect." prefix.
    /// </summary>
    public const string PPDungeonSelectSellType = "DungeonSelect.SellType";
    public const string PPDungeonSelectMixType = "DungeonSelect.MixType";
	/// <summary>
	/// The agreement, data version and next-scene keys follow the same "Screen.Setting" dotted form
	/// as the keys above.
	/// </summary>
	public const string PPAgreementValue = "Agreement.Value";
	/// <summary>
	/// This key is only a name. It holds no version value and is separate from the AppliVersion and
	/// BuildVersion string constants at the end of the class.
	/// </summary>
	public const string PPDataVersion = "Download.DataVersion";
	/// <summary>
	/// The key name suggests it stores the name of the next scene for the main menu. Scene names
	/// also appear as keys of the atlas dictionaries below.
	/// </summary>
	public const string PPMainMenuNextScene = "MainMenu.NextScene";

    // 最大値定義
    public const int MAX_SKILL_LEVEL = 5;
    /// <summary>
    /// Rarity runs up to 6. The per-rarity cap error codes further down name only rarities 2
    /// through 5.
    /// </summary>
    public const int MAX_RARE = 6;
    /// <summary>
    /// A party holds five members. The formation error "0311" is also described as more than five.
    /// </summary>
    public const int MAX_PARTY_COUNT = 5;
    /// <summary>
    /// The limit break count stops at 3.
    /// </summary>
    public const int LIMIT_BREAK_MAX = 3;
    /// <summary>
    /// These two are floats, unlike the integer limits around them. They are a spacing and a base Y
    /// position in the same units, so the base plus one spacing gives -540 + 600 = 60.
    /// </summary>
    public const float BANNER_SPACE = 600.0f;
    public const float BANNER_BASE_POS_Y = -540.0f;
    /// <summary>
    /// The cap on friend requests is 50, the same number as the board comment and log limits
    /// further down.
    /// </summary>
    public const int FRIEND_REQUEST_MAX = 50;
    /// <summary>
    /// Unit ids from 9000 up to, but not including, 10000 form the special band. The event band
    /// starts at 10000, and isSpecialUnit tests against exactly these two bounds.
    /// </summary>
    public const int SPECIAL_UNIT_NUMBER = 9000;
    public const int EVENT_UNIT_NUMBER = 10000;
    /// <summary>
    /// Equip ids use the same numbers as unit ids, but through their own constants. Changing an
    /// equip bound leaves the unit band as it is, and the reverse is also true.
    /// </summary>
    public const int SPECIAL_EQUIP_NUMBER = 9000;
    public const int EVENT_EQUIP_NUMBER = 10000;
    /// <summary>
    /// The gacha point cap is 9999. With GACHA_NORMAL_POINT set to 200 below, 49 steps of 200 reach
    /// 9800, and a 50th step would reach 10000, which is past this cap.
    /// </summary>
    public const int MAX_GACHA_POINT = 9999;

    // ダンジョンのハッシュ鍵
    public const string DUNGEON_HASH_KEY = "YOUR_DUNGEON_HASH_KEY";

    // シーンごとに使用するアトラス
    public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> UsingAtlasList = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>()
    {
        {"GachaMenu", new System.Collections.Generic.List<string>{"Gacha", "Invite"}},
        {"HomeMenu", new System.Collections.Generic.List<string>{"Home", "Help"}},
        {"InviteMenu", new System.Collections.Generic.List<string>{"Invite"}},
        {"Info", new System.Collections.Generic.List<string>{"Invite"}},
        {"RankingMenu", new System.Collections.Generic.List<string>{"Ranking"}},
        {"ShopMenu", new System.Collections.Generic.List<string>{"Home", "Quest"}},



        //ダンジョンシーンに遷移したシーンが、ダンジョンシーンのバナー以外で使用するアタラス
        {"Dungeon", new System.Collections.Generic.List<string>{"ItemIcon", "ItemList", "dungeon", "Dn_card", "Dn_cutin_normal", "Dn_cutin_event"}},

        //ダンジョンセレクトシーンに遷移したシーンが、アタラスを使用するシーン
        {"DungeonSelect", new System.Collections.Generic.List<string>{"D_icon"}},

        {"Friend", new System.Collections.Generic.List<string>{"Invite", "Friend"}},			// Friend, InviteにUI-Ow_Row2が使用されている
        {"Mission", new System.Collections.Generic.List<string>{"ItemList", "Mission", "Home"}},
        {"Present", new System.Collections.Generic.List<string>{"ItemList", "Mission"}},
        {"OtherHelp", new System.Collections.Generic.List<string>{"Help"}},                     // Help, HomeMenuにHelpが使われている
        {"Quest", new System.Collections.Generic.List<string>{"dungeon", "Quest", "ItemList"}},

        {"UnitMenu", new System.Collections.Generic.List<string>{"Party_command", "Training_effect", "Training"}}, // Party_commandはKakuseiMenuとDekirumonでも使用されている
        {"KakuseiMenu", new System.Collections.Generic.List<string>{"Dekirumon", "Training_effect"}},
        {"EventDekirumon", new System.Collections.Generic.List<string>{"Dekirumon", "Ranking", "Invite", "ItemList"}},	//Ranking, Inviteは別のシーンとUVが違う為に2重読み
    };



    //バナー以外の、TOP_MENUシーンに遷移したシーンで使用する共通アタラス
    public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> UsingAtlasListPart = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>()
    {
        {"HomeMenu_LoginBonus", new System.Collections.Generic.List<string>{"ItemList", "Login", "Startdash", "ItemIcon"}},
    };


    /// <summary>
    /// SPECIALユニットの判定を行うメソッド
    /// </summary>
    public static bool isSpecialUnit(int id)
    {
        // Tests a half-open range, so 9000 and 9999 give true while 8999 and 10000 give false.
        // Negative ids and ids at or above the event band give false. If SPECIAL_UNIT_NUMBER were
        // set at or above EVENT_UNIT_NUMBER, no id could pass and the method would always return
        // false.
        return (SPECIAL_UNIT_NUMBER <= id) && (id < EVENT_UNIT_NUMBER);
    }

    /// <summary>
    /// SPECIAL装備の判定を行うメソッド
    /// </summary>
    public static bool isSpecialEquip(int id)
    {
        // Works the same way as isSpecialUnit but uses the equip constants. With the values shown,
        // 9500 gives true and 10000 gives false, because 10000 is where the equip event band
        // begins.
        return (SPECIAL_EQUIP_NUMBER <= id) && (id < EVENT_EQUIP_NUMBER);
    }

    // URL
    public const string BASE_URL = "http://api.game-server.example/public_html/ArcanaFiling/index.php/";
    /// <summary>
    /// This content address is a standalone constant and is not built from BASE_URL. It has no
    /// trailing slash, so any path added to it needs its own separator.
    /// </summary>
    public const string BANDLE_BASE_URL = "http://cdn.game-server.example/sp/suj/suj_prod2";
    /// <summary>
    /// The item list and help addresses are complete addresses of their own and do not depend on
    /// BASE_URL.
    /// </summary>
    public const string GACHA_ITEMLIST_URL = "http://news.game-server.example/suj/news/details.aspx?id=01&no=1&p=1";
    public const string HELP_URL = "http://support.game-server.example/support/index.aspx";
    /// <summary>
    /// Each store link is a separate constant, so each platform's link can be changed without
    /// touching the other.
    /// </summary>
    public const string APPLI_URL_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.example.penguin";
    public const string APPLI_URL_APP_STORE = "https://play.google.com/store/apps/details?id=com.example.penguin";
    /// <summary>
    /// Every endpoint from here on is BASE_URL followed by a relative path with no leading slash.
    /// This relies on BASE_URL ending in "/". Because these are compile-time consts, changing
    /// BASE_URL changes every endpoint when the code is rebuilt.
    /// </summary>
    public const string URL_CAMPAIGN_RECEIVE = BASE_URL + "campaign/receive";
    public const string URL_VERSION_UPDATE_VERSION = BASE_URL + "version/update_version";
    public const string URL_CHARGE_POINT_EXEC = BASE_URL + "charge_point/exec";
    /// <summary>
    /// Version file lists have separate Android and iOS paths. The tutorial downloads below are
    /// split the same way, while the all, resource, name and first file lists share one path.
    /// </summary>
    public const string URL_DOWNLOAD_VERSION_FILES_ANDROID = BASE_URL + "download/version_files_android";
    public const string URL_DOWNLOAD_VERSION_FILES_IOS = BASE_URL + "download/version_files_ios";
    public const string URL_DOWNLOAD_ALL_FILES = BASE_URL + "download/all_files";
    public const string URL_DOWNLOAD_ALL_RESOURCES = BASE_URL + "download/all_resources";
    public const string URL_DOWNLOAD_NAME_FILES = BASE_URL + "download/name_files";
    public const string URL_DOWNLOAD_FIRST_FILES = BASE_URL + "download/first_files";
	public const string URL_DOWNLOAD_TUTORIAL_FILES_ANDROID = BASE_URL + "download/tutorial_files_android";
	public const string URL_DOWNLOAD_TUTORIAL_FILES_IOS = BASE_URL + "download/tutorial_files_ios";
    /// <summary>
    /// This group uses five suffixes: companion, start, clear, friend_request and resume. The same
    /// five recur for the day, dekirumon and gerila dungeons, each under a different path prefix.
    /// </summary>
    public const string URL_DUNGEON_COMPANION = BASE_URL + "dungeon/companion";
    public const string URL_DUNGEON_START = BASE_URL + "dungeon/start";
    public const string URL_DUNGEON_CLEAR = BASE_URL + "dungeon/clear";
    public const string URL_DUNGEON_FRIEND_REQUEST = BASE_URL + "dungeon/friend_request";
    public const string URL_DUNGEON_RESUME = BASE_URL + "dungeon/resume";
    public const string URL_DUNGEON_DEBUG_ALL_STAGE_CLEAR = BASE_URL + "dungeon/debug_all_stage_clear";
    /// <summary>
    /// Equip operations have their own paths (equip_limit_break, equip_mix, equip_sell,
    /// equip_lock). These sit beside the unit forms limit_break, mix, sell and lock defined further
    /// down.
    /// </summary>
    public const string URL_EQUIP_LIMIT_BREAK_EXEC = BASE_URL + "equip_limit_break/exec";
    public const string URL_EQUIP_MIX_EXEC = BASE_URL + "equip_mix/exec";
    public const string URL_EQUIP_SELL_EXEC = BASE_URL + "equip_sell/exec";
    public const string URL_EQUIP_LOCK_EXEC = BASE_URL + "equip_lock/exec";
    /// <summary>
    /// The formation paths come in pairs. One pair is exec and generate, and the other is
    /// select_main and exec_select_main.
    /// </summary>
    public const string URL_FORMATION_EXEC = BASE_URL + "formation/exec";
    public const string URL_FORMATION_GENERATE = BASE_URL + "formation/generate";
    public const string URL_FORMATION_SELECT_MAIN = BASE_URL + "formation/select_main";
    public const string URL_FORMATION_EXEC_SELECT_MAIN = BASE_URL + "formation/exec_select_main";
    /// <summary>
    /// The friend paths are grouped under "friend/". The friend error codes starting with 14 use
    /// the same group name.
    /// </summary>
    public const string URL_FRIEND_ACCEPT = BASE_URL + "friend/accept";
    public const string URL_FRIEND_ACCEPT_EXEC = BASE_URL + "friend/accept_exec";
    public const string URL_FRIEND_UPDATE = BASE_URL + "friend/update";
    public const string URL_FRIEND_REMOVE = BASE_URL + "friend/remove";
    public const string URL_FRIEND_SEARCH = BASE_URL + "friend/search";
    public const string URL_FRIEND_REQUEST = BASE_URL + "friend/request";
    /// <summary>
    /// Four gacha kinds each have their own exec path: gacha, nature_gacha, point_gacha and
    /// step_gacha. Error codes are grouped by the same names under 13, 51, 37 and 43.
    /// </summary>
    public const string URL_GACHA_EXEC = BASE_URL + "gacha/exec";
    public const string URL_GIT_HOOK_PULL = BASE_URL + "git_hook/pull";
    /// <summary>
    /// Info is fetched as a list and as a detail. The error code "2101" is also named after info.
    /// </summary>
    public const string URL_INFO_GET_INFO = BASE_URL + "info/get_info";
    public const string URL_INFO_DETAIL = BASE_URL + "info/detail";
    /// <summary>
    /// The invite paths pair with the error codes starting with 23, which cover self-invites,
    /// mutual invites and recipient limits.
    /// </summary>
    public const string URL_INVITE_GET_REWARD = BASE_URL + "invite/get_reward";
    public const string URL_INVITE_EXEC = BASE_URL + "invite/exec";
    /// <summary>
    /// Item paths cover recoveries, retry, extension, gold change and boost. The error codes
    /// starting with 18 share the ITEM_LOGIC name.
    /// </summary>
    public const string URL_ITEM_HP_RECOVERY = BASE_URL + "item/hp_recovery";
    public const string URL_ITEM_ACT_RECOVERY = BASE_URL + "item/act_recovery";
    public const string URL_ITEM_GP_RECOVERY = BASE_URL + "item/gp_recovery";
    public const string URL_ITEM_DUNGEON_RETRY = BASE_URL + "item/dungeon_retry";
    public const string URL_ITEM_EXTENSION = BASE_URL + "item/extension";
    public const string URL_ITEM_CHANGE_GOLD = BASE_URL + "item/change_gold";
    public const string URL_ITEM_EXEC_BOOST = BASE_URL + "item/exec_boost";
    public const string URL_LIMIT_BREAK_EXEC = BASE_URL + "limit_break/exec";
    /// <summary>
    /// The maintenance confirm path shares the "mainte" name with MAINTE_CODE and with error code
    /// "2901".
    /// </summary>
    public const string URL_MAINTE_OPEN_CONFIRM = BASE_URL + "mainte/open_confirm";
    /// <summary>
    /// A name change under member_useful. Error code "4402" is described as allowing up to three
    /// changes.
    /// </summary>
    public const string URL_MEMBER_USEFUL_CHANGE_NAME = BASE_URL + "member_useful/change_name";
    /// <summary>
    /// Missions have clear and receive paths. Daily missions have their own path group further
    /// down.
    /// </summary>
    public const string URL_MISSION_CLEAR = BASE_URL + "mission/clear";
    public const string URL_MISSION_RECEIVE = BASE_URL + "mission/receive";
    public const string URL_MIX_EXEC = BASE_URL + "mix/exec";
    /// <summary>
    /// The my-page index sits alone in its group. Error code "0101" is also named after mypage.
    /// </summary>
    public const string URL_MYPAGE_INDEX = BASE_URL + "mypage/index";
    public const string URL_NATURE_GACHA_EXEC = BASE_URL + "nature_gacha/exec";
    public const string URL_OTHER_MEMBER_DETAIL = BASE_URL + "other_member/detail";
    public const string URL_POINT_GACHA_EXEC = BASE_URL + "point_gacha/exec";
    /// <summary>
    /// The present paths cover fetching, receiving one present and receiving all. The error codes
    /// starting with 20 share the PRESENT name.
    /// </summary>
    public const string URL_PRESENT_GET_PRESENT = BASE_URL + "present/get_present";
    public const string URL_PRESENT_RECEIVE = BASE_URL + "present/receive";
    public const string URL_PRESENT_RECEIVE_ALL = BASE_URL + "present/receive_all";
    /// <summary>
    /// The plain request group has twelve paths and includes friend_request. The gorgeous and
    /// quest_2 request groups below each have the first eleven without friend_request, which they
    /// place under their battle groups instead.
    /// </summary>
    public const string URL_REQUEST_INDEX = BASE_URL + "request/index";
    public const string URL_REQUEST_RECEIVE = BASE_URL + "request/receive";
    public const string URL_REQUEST_RANK_LIST = BASE_URL + "request/rank_list";
    public const string URL_REQUEST_COOPERATION = BASE_URL + "request/cooperation";
    public const string URL_REQUEST_SECEDE = BASE_URL + "request/secede";
    public const string URL_REQUEST_HELP_OUT = BASE_URL + "request/help_out";
    public const string URL_REQUEST_WATCH_COMMENT = BASE_URL + "request/watch_comment";
    public const string URL_REQUEST_WATCH_UPDATE = BASE_URL + "request/watch_update";
    public const string URL_REQUEST_START = BASE_URL + "request/start";
    public const string URL_REQUEST_HP_RECOVERY = BASE_URL + "request/hp_recovery";
    public const string URL_REQUEST_CANCEL = BASE_URL + "request/cancel";
    public const string URL_REQUEST_FRIEND_REQUEST = BASE_URL + "request/friend_request";
    /// <summary>
    /// The ten request battle paths (attack through friend_request) are repeated in the same order
    /// under the gorgeous and quest_2 battle prefixes.
    /// </summary>
    public const string URL_REQUEST_BATTLE_ATTACK = BASE_URL + "request_battle/attack";
    public const string URL_REQUEST_BATTLE_BEFORE = BASE_URL + "request_battle/before";
    public const string URL_REQUEST_BATTLE_UPDATE = BASE_URL + "request_battle/update";
    public const string URL_REQUEST_BATTLE_DIE_UPDATE = BASE_URL + "request_battle/die_update";
    public const string URL_REQUEST_BATTLE_SITUATION = BASE_URL + "request_battle/situation";
    public const string URL_REQUEST_BATTLE_BATTLE_LOG = BASE_URL + "request_battle/battle_log";
    public const string URL_REQUEST_BATTLE_REBORN = BASE_URL + "request_battle/reborn";
    public const string URL_REQUEST_BATTLE_CLEAR = BASE_URL + "request_battle/clear";
    public const string URL_REQUEST_BATTLE_TIME_OVER = BASE_URL + "request_battle/time_over";
    public const string URL_REQUEST_BATTLE_FRIEND_REQUEST = BASE_URL + "request_battle/friend_request";
    /// <summary>
    /// Seed paths come as a create and success pair under "seed/".
    /// </summary>
    public const string URL_SEED_CREATE = BASE_URL + "seed/create";
    public const string URL_SEED_SUCCESS = BASE_URL + "seed/success";
    public const string URL_SELL_EXEC = BASE_URL + "sell/exec";
    public const string URL_LOCK_EXEC = BASE_URL + "lock/exec";
    /// <summary>
    /// The two log paths sit under "shell_log/", one for gacha logs and one for act logs.
    /// </summary>
    public const string URL_SHELL_LOG_GACHA_LOG = BASE_URL + "shell_log/gacha_log";
    public const string URL_SHELL_LOG_ACT_LOG = BASE_URL + "shell_log/act_log";
    /// <summary>
    /// Purchase has one path per store (apple, google, editor), plus an age check that pairs in
    /// name with error code "2204".
    /// </summary>
    public const string URL_SHOP_INDEX = BASE_URL + "shop/index";
    public const string URL_SHOP_PRODUCT = BASE_URL + "shop/product";
    public const string URL_SHOP_CHECK_AGE = BASE_URL + "shop/check_age";
    public const string URL_SHOP_BUY_APPLE = BASE_URL + "shop/buy_apple";
    public const string URL_SHOP_BUY_GOOGLE = BASE_URL + "shop/buy_google";
    public const string URL_SHOP_BUY_EDITOR = BASE_URL + "shop/buy_editor";
    public const string URL_SHOP_REVIEW = BASE_URL + "shop/review";
    /// <summary>
    /// The three services fb, tw and ln each have an exec path and a callback path. The error codes
    /// starting with 28 share the SNS name.
    /// </summary>
    public const string URL_SNS_FB_EXEC = BASE_URL + "sns/fb_exec";
    public const string URL_SNS_FB_CALLBACK = BASE_URL + "sns/fb_callback";
    public const string URL_SNS_TW_EXEC = BASE_URL + "sns/tw_exec";
    public const string URL_SNS_TW_CALLBACK = BASE_URL + "sns/tw_callback";
    public const string URL_SNS_LN_EXEC = BASE_URL + "sns/ln_exec";
    public const string URL_SNS_LN_CALLBACK = BASE_URL + "sns/ln_callback";
    /// <summary>
    /// These start_appli paths create the member, then register a name and a leader. Error code
    /// "0001" is named after a missing leader in start_appli.
    /// </summary>
    public const string URL_START_APPLI_CREATE_MEMBER = BASE_URL + "start_appli/create_member";
    public const string URL_START_APPLI_REGIST_NAME = BASE_URL + "start_appli/regist_name";
    public const string URL_START_APPLI_REGIST_LEADER = BASE_URL + "start_appli/regist_leader";
    /// <summary>
    /// Game start and tutorial end each have a single path. Error code "2501" is named after the
    /// tutorial end.
    /// </summary>
    public const string URL_START_GAME_EXEC = BASE_URL + "start_game/exec";
    public const string URL_STEP_GACHA_EXEC = BASE_URL + "step_gacha/exec";
    public const string URL_TUTORIAL_END = BASE_URL + "tutorial/end";
    /// <summary>
    /// Day dungeons use a two-segment prefix, "days/day_dungeon/", in front of the same five
    /// suffixes as the plain dungeon.
    /// </summary>
    public const string URL_DAY_DUNGEON_COMPANION = BASE_URL + "days/day_dungeon/companion";
    public const string URL_DAY_DUNGEON_START = BASE_URL + "days/day_dungeon/start";
    public const string URL_DAY_DUNGEON_CLEAR = BASE_URL + "days/day_dungeon/clear";
    public const string URL_DAY_DUNGEON_FRIEND_REQUEST = BASE_URL + "days/day_dungeon/friend_request";
    public const string URL_DAY_DUNGEON_RESUME = BASE_URL + "days/day_dungeon/resume";
    /// <summary>
    /// The gorgeous request paths sit under "events/gorgeous_request/". Their error codes run from
    /// 3202 to 3225.
    /// </summary>
    public const string URL_GORGEOUS_REQUEST_INDEX = BASE_URL + "events/gorgeous_request/index";
    public const string URL_GORGEOUS_REQUEST_RECEIVE = BASE_URL + "events/gorgeous_request/receive";
    public const string URL_GORGEOUS_REQUEST_RANK_LIST = BASE_URL + "events/gorgeous_request/rank_list";
    public const string URL_GORGEOUS_REQUEST_COOPERATION = BASE_URL + "events/gorgeous_request/cooperation";
    public const string URL_GORGEOUS_REQUEST_SECEDE = BASE_URL + "events/gorgeous_request/secede";
    public const string URL_GORGEOUS_REQUEST_HELP_OUT = BASE_URL + "events/gorgeous_request/help_out";
    public const string URL_GORGEOUS_REQUEST_WATCH_COMMENT = BASE_URL + "events/gorgeous_request/watch_comment";
    public const string URL_GORGEOUS_REQUEST_WATCH_UPDATE = BASE_URL + "events/gorgeous_request/watch_update";
    public const string URL_GORGEOUS_REQUEST_START = BASE_URL + "events/gorgeous_request/start";
    public const string URL_GORGEOUS_REQUEST_HP_RECOVERY = BASE_URL + "events/gorgeous_request/hp_recovery";
    public const string URL_GORGEOUS_REQUEST_CANCEL = BASE_URL + "events/gorgeous_request/cancel";
    /// <summary>
    /// The battle side of the gorgeous request uses its own segment, gorgeous_request_battle, not a
    /// subfolder of gorgeous_request.
    /// </summary>
    public const string URL_GORGEOUS_REQUEST_BATTLE_ATTACK = BASE_URL + "events/gorgeous_request_battle/attack";
    public const string URL_GORGEOUS_REQUEST_BATTLE_BEFORE = BASE_URL + "events/gorgeous_request_battle/before";
    public const string URL_GORGEOUS_REQUEST_BATTLE_UPDATE = BASE_URL + "events/gorgeous_request_battle/update";
    public const string URL_GORGEOUS_REQUEST_BATTLE_DIE_UPDATE = BASE_URL + "events/gorgeous_request_battle/die_update";
    public const string URL_GORGEOUS_REQUEST_BATTLE_SITUATION = BASE_URL + "events/gorgeous_request_battle/situation";
    public const string URL_GORGEOUS_REQUEST_BATTLE_BATTLE_LOG = BASE_URL + "events/gorgeous_request_battle/battle_log";
    public const string URL_GORGEOUS_REQUEST_BATTLE_REBORN = BASE_URL + "events/gorgeous_request_battle/reborn";
    public const string URL_GORGEOUS_REQUEST_BATTLE_CLEAR = BASE_URL + "events/gorgeous_request_battle/clear";
    public const string URL_GORGEOUS_REQUEST_BATTLE_TIME_OVER = BASE_URL + "events/gorgeous_request_battle/time_over";
    public const string URL_GORGEOUS_REQUEST_BATTLE_FRIEND_REQUEST = BASE_URL + "events/gorgeous_request_battle/friend_request";
    /// <summary>
    /// Four ranking views (my_ranking, page, oneself, specified) exist for the gorgeous event, and
    /// the quest_2 event repeats them.
    /// </summary>
    public const string URL_GORGEOUS_REQUEST_RANKING_MY_RANKING = BASE_URL + "events/gorgeous_request_ranking/my_ranking";
    public const string URL_GORGEOUS_REQUEST_RANKING_PAGE = BASE_URL + "events/gorgeous_request_ranking/page";
    public const string URL_GORGEOUS_REQUEST_RANKING_ONESELF = BASE_URL + "events/gorgeous_request_ranking/oneself";
    public const string URL_GORGEOUS_REQUEST_RANKING_SPECIFIED = BASE_URL + "events/gorgeous_request_ranking/specified";
    /// <summary>
    /// The quest_2 paths repeat the gorgeous list path for path, with only the prefix changed.
    /// Neither group has error codes of its own in this class.
    /// </summary>
    public const string URL_QUEST_2_REQUEST_INDEX = BASE_URL + "events/quest_2_request/index";
    public const string URL_QUEST_2_REQUEST_RECEIVE = BASE_URL + "events/quest_2_request/receive";
    public const string URL_QUEST_2_REQUEST_RANK_LIST = BASE_URL + "events/quest_2_request/rank_list";
    public const string URL_QUEST_2_REQUEST_COOPERATION = BASE_URL + "events/quest_2_request/cooperation";
    public const string URL_QUEST_2_REQUEST_SECEDE = BASE_URL + "events/quest_2_request/secede";
    public const string URL_QUEST_2_REQUEST_HELP_OUT = BASE_URL + "events/quest_2_request/help_out";
    public const string URL_QUEST_2_REQUEST_WATCH_COMMENT = BASE_URL + "events/quest_2_request/watch_comment";
    public const string URL_QUEST_2_REQUEST_WATCH_UPDATE = BASE_URL + "events/quest_2_request/watch_update";
    public const string URL_QUEST_2_REQUEST_START = BASE_URL + "events/quest_2_request/start";
    public const string URL_QUEST_2_REQUEST_HP_RECOVERY = BASE_URL + "events/quest_2_request/hp_recovery";
    public const string URL_QUEST_2_REQUEST_CANCEL = BASE_URL + "events/quest_2_request/cancel";
    public const string URL_QUEST_2_REQUEST_BATTLE_ATTACK = BASE_URL + "events/quest_2_request_battle/attack";
    public const string URL_QUEST_2_REQUEST_BATTLE_BEFORE = BASE_URL + "events/quest_2_request_battle/before";
    public const string URL_QUEST_2_REQUEST_BATTLE_UPDATE = BASE_URL + "events/quest_2_request_battle/update";
    public const string URL_QUEST_2_REQUEST_BATTLE_DIE_UPDATE = BASE_URL + "events/quest_2_request_battle/die_update";
    public const string URL_QUEST_2_REQUEST_BATTLE_SITUATION = BASE_URL + "events/quest_2_request_battle/situation";
    public const string URL_QUEST_2_REQUEST_BATTLE_BATTLE_LOG = BASE_URL + "events/quest_2_request_battle/battle_log";
    public const string URL_QUEST_2_REQUEST_BATTLE_REBORN = BASE_URL + "events/quest_2_request_battle/reborn";
    public const string URL_QUEST_2_REQUEST_BATTLE_CLEAR = BASE_URL + "events/quest_2_request_battle/clear";
    public const string URL_QUEST_2_REQUEST_BATTLE_TIME_OVER = BASE_URL + "events/quest_2_request_battle/time_over";
    public const string URL_QUEST_2_REQUEST_BATTLE_FRIEND_REQUEST = BASE_URL + "events/quest_2_request_battle/friend_request";
    public const string URL_QUEST_2_REQUEST_RANKING_MY_RANKING = BASE_URL + "events/quest_2_request_ranking/my_ranking";
    public const string URL_QUEST_2_REQUEST_RANKING_PAGE = BASE_URL + "events/quest_2_request_ranking/page";
    public const string URL_QUEST_2_REQUEST_RANKING_ONESELF = BASE_URL + "events/quest_2_request_ranking/oneself";
    public const string URL_QUEST_2_REQUEST_RANKING_SPECIFIED = BASE_URL + "events/quest_2_request_ranking/specified";
    /// <summary>
    /// The dekirumon dungeon repeats the five dungeon suffixes under "events/" and adds a separate
    /// ranking index.
    /// </summary>
    public const string URL_DEKIRUMON_DUNGEON_COMPANION = BASE_URL + "events/dekirumon_dungeon/companion";
    public const string URL_DEKIRUMON_DUNGEON_START = BASE_URL + "events/dekirumon_dungeon/start";
    public const string URL_DEKIRUMON_DUNGEON_CLEAR = BASE_URL + "events/dekirumon_dungeon/clear";
    public const string URL_DEKIRUMON_DUNGEON_FRIEND_REQUEST = BASE_URL + "events/dekirumon_dungeon/friend_request";
    public const string URL_DEKIRUMON_DUNGEON_RESUME = BASE_URL + "events/dekirumon_dungeon/resume";
    public const string URL_DEKIRUMON_RANKING_INDEX = BASE_URL + "events/dekirumon_ranking/index";
    /// <summary>
    /// Gerila dungeons sit under "gerilas/gerila_dungeon/" with the same five suffixes.
    /// </summary>
    public const string URL_GERILA_DUNGEON_COMPANION = BASE_URL + "gerilas/gerila_dungeon/companion";
    public const string URL_GERILA_DUNGEON_START = BASE_URL + "gerilas/gerila_dungeon/start";
    public const string URL_GERILA_DUNGEON_CLEAR = BASE_URL + "gerilas/gerila_dungeon/clear";
    public const string URL_GERILA_DUNGEON_FRIEND_REQUEST = BASE_URL + "gerilas/gerila_dungeon/friend_request";
    public const string URL_GERILA_DUNGEON_RESUME = BASE_URL + "gerilas/gerila_dungeon/resume";
    /// <summary>
    /// Constant names here do not mirror the paths. URL_RANKING_RANKING maps to get_ranking and
    /// FRIEND_RANKING to get_friend_ranking, so a path cannot be worked out from the name.
    /// </summary>
    public const string URL_RANKING_RANKING = BASE_URL + "ranking/get_ranking";
    public const string URL_RANKING_POPULATION = BASE_URL + "ranking/population";
    public const string URL_RANKING_MY_RANKING = BASE_URL + "ranking/my_ranking";
    public const string URL_RANKING_ALL_MY_RANKING = BASE_URL + "ranking/all_my_ranking";
    public const string URL_RANKING_UPDATE_RANKING = BASE_URL + "ranking/update_ranking";
    public const string URL_RANKING_FRIEND_RANKING = BASE_URL + "ranking/get_friend_ranking";
    /// <summary>
    /// Each weekly path repeats "weekly_" inside the "weekly_ranking/" folder. For example, the
    /// population path ends in "weekly_ranking/weekly_population".
    /// </summary>
    public const string URL_WEEKLY_RANKING_RANKING = BASE_URL + "weekly_ranking/weekly_get_ranking";
    public const string URL_WEEKLY_RANKING_POPULATION = BASE_URL + "weekly_ranking/weekly_population";
    public const string URL_WEEKLY_RANKING_MY_RANKING = BASE_URL + "weekly_ranking/weekly_my_ranking";
    public const string URL_WEEKLY_RANKING_ALL_MY_RANKING = BASE_URL + "weekly_ranking/weekly_all_my_ranking";
    public const string URL_WEEKLY_RANKING_UPDATE_RANKING = BASE_URL + "weekly_ranking/weekly_update_ranking";
    public const string URL_WEEKLY_RANKING_FRIEND_RANKING = BASE_URL + "weekly_ranking/weekly_get_friend_ranking";
    /// <summary>
    /// The user information, PIN and age paths each sit alone in their own group. The PIN path
    /// pairs in name with the error codes starting with 52.
    /// </summary>
    public const string URL_USER_INFORMATION_GET = BASE_URL + "user_information/get";
    public const string URL_PIN_EXEC = BASE_URL + "pin/exec";
    public const string URL_AGE_EXEC = BASE_URL + "age/exec";
    /// <summary>
    /// Kakusei has an index path and an exec path. Error code "5301" is named after the kakusei
    /// exec.
    /// </summary>
    public const string URL_KAKUSEI_INDEX = BASE_URL + "kakusei/index";
    public const string URL_KAKUSEI_EXEC = BASE_URL + "kakusei/exec";
    /// <summary>
    /// Message paths cover the member list, message list, send and delete.
    /// </summary>
    public const string URL_MESSAGE_GET_MEMBER_LIST = BASE_URL + "message/get_member_list";
    public const string URL_MESSAGE_DELETE = BASE_URL + "message/delete";
    public const string URL_MESSAGE_GET_MESSAGE_LIST = BASE_URL + "message/get_message_list";
    public const string URL_MESSAGE_SEND = BASE_URL + "message/send";
    /// <summary>
    /// Daily missions live apart from the "mission/" group, with their own list and receive paths.
    /// </summary>
    public const string URL_DAILY_MISSION_GET_MISSION_LIST = BASE_URL + "daily_mission/get_mission_list";
    public const string URL_DAILY_MISSION_RECEIVE = BASE_URL + "daily_mission/receive";

    // ステータスコード
    public const string SUCCESS_CODE = "0200"; // 成功
    /// <summary>
    /// Status codes are four-digit strings that step by 100 from "0200" to "0900". As strings,
    /// "0200" and "200" are different values, so the leading zero must be kept in any comparison.
    /// No error code below repeats one of these eight strings.
    /// </summary>
    public const string MAINTE_CODE = "0300"; // メンテナンス中
    public const string DATA_UPDATE_CODE = "0400"; // データ更新中
    public const string APPLI_UPDATE_CODE = "0500"; // アプリ更新推奨
    /// <summary>
    /// The retry code is "0600". It sits between the app-update code and the user-deleted code.
    /// </summary>
    public const string RETRY_CODE = "0600"; // 再通信
    public const string USER_DELETE_CODE = "0700"; // ユーザーが削除されている
    public const string SERVER_ERROR_CODE = "0800"; // サーバーエラー
    /// <summary>
    /// The timeout status is a string code. It is separate from the TIMEOUT_SECOND number at the
    /// top of the class.
    /// </summary>
    public const string TIMEOUT_CODE = "0900"; // 通信タイムアウト

    // エラーコード
    public const string ERROR_CODE_LEADER_NO_START_APPLI_LOGIC = "0001"; // リーダー未設定エラー
    /// <summary>
    /// Error codes are a feature prefix plus a two-digit detail. Here 01 is mypage, 02 dungeon, 03
    /// formation, 05 mix and 06 limit break. The numbers have gaps (0203 and 0213 are not defined),
    /// so a code should not be inferred from its neighbours.
    /// </summary>
    public const string ERROR_CODE_RECOVERY_MYPAGE_LOGIC = "0101"; // 回復量エラー
    public const string ERROR_CODE_RANK_DUNGEON_LOGIC = "0201"; // ランクエラー
    public const string ERROR_CODE_ACT_DUNGEON_LOGIC = "0202"; // 行動力が足りません。
    public const string ERROR_CODE_SECRET_DUNGEON_LOGIC = "0204"; // 期間内に合言葉ダンジョンが見つからない
    public const string ERROR_CODE_TEMP_DUNGEON_LOGIC = "0205"; // ダンジョンへ遷移できません
    public const string ERROR_CODE_FRIEND_DUNGEON_LOGIC = "0206"; // 助っ人を選択してください
    public const string ERROR_CODE_OTHER_NONE_DUNGEON_LOGIC = "0207"; // 他人のダンジョン未実装
    /// <summary>
    /// Dungeon codes 0202 to 0214 line up with day dungeon codes by adding 2500, for example 0208 +
    /// 2500 = 2708. The match holds up to 0214.
    /// </summary>
    public const string ERROR_CODE_MAX_DUNGEON_LOGIC = "0208"; // ダンジョン上限エラー
    public const string ERROR_CODE_REQUEST_MAX_DUNGEON_LOGIC = "0209"; // ダンジョン救援要請上限エラー
    public const string ERROR_CODE_ALREADY_DUNGEON_LOGIC = "0210";
    public const string ERROR_CODE_ALREADY_REQUEST_MINE_DUNGEON_LOGIC = "0211"; // 自分の討伐要請情報
    public const string ERROR_CODE_ALREADY_REQUEST_OTHER_DUNGEON_LOGIC = "0212"; // 他人の討伐要請情報
    public const string ERROR_CODE_ALREADY_CLEAR_DUNGEON_LOGIC = "0214"; // クリア情報が存在しない
    public const string ERROR_CODE_STAGE_DUNGEON_LOGIC = "0215"; // ステージ情報が存在しない
    public const string ERROR_CODE_EQUIP_MAX_DUNGEON_LOGIC = "0216"; // 装備所持上限
    public const string ERROR_CODE_UNIT_MAX_DUNGEON_LOGIC = "0217"; // ユニット所持上限
    public const string ERROR_CODE_EQUIP_AND_UNIT_MAX_DUNGEON_LOGIC = "0218"; // ユニットと装備所持上限
    public const string ERROR_CODE_EVENT_NONE_OPEN = "0219"; // イベント開催していないので行けない
    /// <summary>
    /// The rarity cap codes alternate between unit and equip. For rarity n the unit code is 0220 +
    /// 2×(n−2) and the equip code is one more, so rarity 4 gives 0224 for units and 0225 for
    /// equips.
    /// </summary>
    public const string ERROR_CODE_MAX_UNIT_RARE2_OVER = "0220";
    public const string ERROR_CODE_MAX_EQUIP_RARE2_OVER = "0221";
    public const string ERROR_CODE_MAX_UNIT_RARE3_OVER = "0222";
    public const string ERROR_CODE_MAX_EQUIP_RARE3_OVER = "0223";
    public const string ERROR_CODE_MAX_UNIT_RARE4_OVER = "0224";
    public const string ERROR_CODE_MAX_EQUIP_RARE4_OVER = "0225";
    public const string ERROR_CODE_MAX_UNIT_RARE5_OVER = "0226";
    public const string ERROR_CODE_MAX_EQUIP_RARE5_OVER = "0227";
    /// <summary>
    /// The formation codes start with 03. Fields in this block and in the mix, limit break and
    /// equip blocks end in a trailing underscore, which is part of their names.
    /// </summary>
    public const string ERROR_CODE_COST_OVER_FORMATION_LOGIC_ = "0302"; // コストオーバー
    public const string ERROR_CODE_DECK_FORMATION_LOGIC_ = "0303"; // デッキ情報なし
    public const string ERROR_CODE_SLOT_OVER_FORMATION_LOGIC_ = "0304"; // スロットオーバー
    public const string ERROR_CODE_OTHER_FORMATION_LOGIC_ = "0305"; // 退場ユニットが多いので、外せません。
    public const string ERROR_CODE_NOTHING_EQUIP_FORMATION_LOGIC_ = "0307"; // 装備（武器）が装備されていません
    public const string ERROR_CODE_NOTHING_EQUIP_UNIT_FORMATION_LOGIC_ = "0308"; // 装備品データがありません
    /// <summary>
    /// 0309 and 0310 carry the same description but are different values, so code must match on the
    /// value and not on the text.
    /// </summary>
    public const string ERROR_CODE_NOTHING_FORMATION_UNIT_FORMATION_LOGIC_ = "0309"; // 先鋒メンバーを選出してください
    public const string ERROR_CODE_NON_FORMATION_UNIT_FORMATION_LOGIC_ = "0310"; // 先鋒メンバーを選出してください
    public const string ERROR_CODE_DECK_NUM_OVER_FORMATION_LOGIC_ = "0311"; // 5人より多い
    public const string ERROR_CODE_NON_SET_FORMATION_LOGIC_ = "0312"; // フォーメーションが保持していない
    /// <summary>
    /// The G-shortage error exists once for each operation: mix 0502, limit break 0602, equip mix
    /// 0902, equip limit break 1002 and item 1820.
    /// </summary>
    public const string ERROR_CODE_MONEY_MIX_LOGIC_ = "0502"; // G不足エラー
    public const string ERROR_CODE_NOTHING_BASE_UNIT_MIX_LOGIC_ = "0503"; // ベースユニットなし
    public const string ERROR_CODE_NOTHING_MATERIAL_UNIT_MIX_LOGIC_ = "0504"; // 素材ユニットなし
    public const string ERROR_CODE_MONEY_LIMIT_BREAK_LOGIC_ = "0602"; // G不足エラー
    public const string ERROR_CODE_LIMIT_OVER_LIMIT_BREAK_LOGIC_ = "0603"; //特殊能力枠の上限オーバー
    public const string ERROR_CODE_MATERIAL_LIMIT_BREAK_LOGIC_ = "0604"; // 素材が不適
    public const string ERROR_CODE_NOTHING_BASE_UNIT_LIMIT_BREAK_LOGIC_ = "0605"; // ベースユニットなし
    public const string ERROR_CODE_NOTHING_MATERIAL_UNIT_LIMIT_BREAK_LOGIC_ = "0606"; // 素材ユニットなし
    /// <summary>
    /// The sell codes start with 07 for units and 11 for equips. In both, the second code is for an
    /// entry still used by a deck.
    /// </summary>
    public const string ERROR_CODE_NOTHING_UNIT_SELL_LOGIC = "0701"; // ユニットがいない
    public const string ERROR_CODE_DECK_SELL_LOGIC = "0702"; // ユニットはデッキに登録されています
    public const string ERROR_CODE_MONEY_EQUIP_MIX_LOGIC_ = "0902"; // G不足エラー
    public const string ERROR_CODE_REMOVE_EQUIP_MIX_LOGIC_ = "0903"; // 装備品の素材は、すべての武器・防具が外してあるものでないと選択できません。
    public const string ERROR_CODE_NOTHING_BASE_EQUIP_EQUIP_MIX_LOGIC_ = "0904"; // ベース装備品なし
    public const string ERROR_CODE_NOTHING_MATERIAL_EQUIP_EQUIP_MIX_LOGIC_ = "0905"; // 素材装備品なし
    public const string ERROR_CODE_RECOVERY_EQUIP_LIMIT_BREAK_LOGIC_ = "1001"; // 回復量エラー
    public const string ERROR_CODE_MONEY_EQUIP_LIMIT_BREAK_LOGIC_ = "1002"; // G不足エラー
    public const string ERROR_CODE_REMOVE_EQUIP_LIMIT_BREAK_LOGIC_ = "1003"; // 装備品の素材は、すべての武器・防具が外してあるものでないと選択できません。
    public const string ERROR_CODE_LIMIT_OVER_EQUIP_LIMIT_BREAK_LOGIC_ = "1004"; // 特殊能力枠の上限オーバー
    public const string ERROR_CODE_MATERIAL_EQUIP_LIMIT_BREAK_LOGIC_ = "1005"; // 素材が不適
    public const string ERROR_CODE_NOTHING_BASE_EQUIP_EQUIP_LIMIT_BREAK_LOGIC_ = "1007"; // ベース装備品なし
    public const string ERROR_CODE_NOTHING_MATERIAL_EQUIP_EQUIP_LIMIT_BREAK_LOGIC_ = "1008"; // 素材装備品なし
    public const string ERROR_CODE_NOTHING_EQUIP_EQUIP_SELL_LOGIC = "1101"; // 装備品がいない
    public const string ERROR_CODE_UNIT_EQUIP_SELL_LOGIC = "1102"; // 装備品はデッキに登録されていて売却できません
    /// <summary>
    /// The gacha codes start with 13, and nature gacha repeats the pattern starting with 51. 1302
    /// pairs with 5102, and 1304 to 1306 pair with 5104 to 5106.
    /// </summary>
    public const string ERROR_CODE_RECOVERY_GACHA_LOGIC = "1301"; // 回復量エラー
    public const string ERROR_CODE_ITEM_GACHA_LOGIC = "1302"; // 募集アイテムなし
    public const string ERROR_CODE_OVER_ITEM_GACHA_LOGIC = "1303"; // 募集アイテム過剰消費
    public const string ERROR_CODE_OVER_PULL_GACHA_LOGIC = "1304"; // ガチャ上限オーバー
    public const string ERROR_CODE_GACHA_ID_GACHA_LOGIC = "1305"; // ガチャＩＤ
    public const string ERROR_CODE_ZERO_PULL_GACHA_LOGIC = "1306"; // ガチャ回数エラー
    /// <summary>
    /// The friend codes start with 14. The gap from 1410 to 1413 means 1411 and 1412 are not
    /// defined here.
    /// </summary>
    public const string ERROR_CODE_ABSENT_FRIEND_LOGIC = "1402"; // 申請期間外なので受けられない
    public const string ERROR_CODE_TERM_FRIEND_LOGIC = "1403"; // 申請期間免
    public const string ERROR_CODE_INVITE_NONE_FRIEND_LOGIC = "1404"; // 招待コードに間違いがあります
    public const string ERROR_CODE_MAX_FRIEND_LOGIC = "1405"; // フレンド人数上限エラー
    public const string ERROR_CODE_REQUEST_MAX_FRIEND_LOGIC = "1406"; // フレンド要請上限エラー
    public const string ERROR_CODE_ALREADY_FRIEND_LOGIC = "1407";
    public const string ERROR_CODE_ALREADY_REQUEST_MINE_FRIEND_LOGIC = "1408"; // 自分の申請情報なし
    public const string ERROR_CODE_ALREADY_REQUEST_OTHER_FRIEND_LOGIC = "1409"; // 他人の申請情報なし
    public const string ERROR_CODE_ONESELF_FRIEND_LOGIC = "1410"; // 自分を申請できない
    public const string ERROR_CODE_OTHER_MAX_FRIEND_LOGIC = "1413"; // 他人フレンド人数上限エラー
    /// <summary>
    /// The request codes start with 15. Each gorgeous code is its request code plus 1700, for
    /// example 1509 + 1700 = 3209. There is no 3201 or 3226 counterpart to 1501 or 1526.
    /// </summary>
    public const string ERROR_CODE_ACT_REQUEST_LOGIC = "1501"; // 森へ行く時間がなく、森へ行けることができないので失敗
    public const string ERROR_CODE_GP_REQUEST_LOGIC = "1502"; // ゴールドポイントが足りず失敗
    public const string ERROR_CODE_RANK_REQUEST_LOGIC = "1503"; // ランク足りず救援要請制限失敗
    public const string ERROR_CODE_NGWORD_REQUEST_LOGIC = "1504"; // 禁止ワードが使われて救援要請が失敗
    public const string ERROR_CODE_MEMBER_OVER_REQUEST_LOGIC = "1505"; // リクエスト最大数超過で失敗
    public const string ERROR_CODE_ALREADY_START_REQUEST_LOGIC = "1506"; // 募集中ではないルエスト情報なので失敗
    public const string ERROR_CODE_ALREADY_END_REQUEST_LOGIC = "1507"; // リクエストは終わったのでキャンセル失敗
    public const string ERROR_CODE_ALREADY_OUT_REQUEST_LOGIC = "1508"; // すでに抜けて失敗
    public const string ERROR_CODE_NOT_HOST_REQUEST_LOGIC = "1509"; // 救援要請主でないので、コメントできない
    public const string ERROR_CODE_GP_MAX_REQUEST_LOGIC = "1510";
    public const string ERROR_CODE_NOTHING_REQUEST_REQUEST_LOGIC = "1512"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_REQUEST_COOP_REQUEST_LOGIC = "1513"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_REQUEST_ID_REQUEST_LOGIC = "1514"; // 救援要請IDなし
    public const string ERROR_CODE_NON_HOST_AND_TIME_REQUEST_LOGIC = "1515"; // 救援要請権限なしでエラー
    public const string ERROR_CODE_BEFORE_MAINTE_REQUEST_LOGIC = "1516"; // メンテナンス前の討伐要請はHP回復、討伐要請中止が失敗
    public const string ERROR_CODE_ALREADY_START_WITH_JOIN_REQUEST_LOGIC = "1517"; // 参加済みで失敗
    public const string ERROR_CODE_UNCONFIRME_REQUEST_LOGIC = "1518"; // 未確認の報酬が存在しているのでエラー
    public const string ERROR_CODE_CRYSTAL_REQUEST_LOGIC = "1521"; // クリスタル不足
    public const string ERROR_CODE_NOT_DEATH_REQUEST_LOGIC = "1522"; // 救援召喚対象者が、死亡していないので蘇生できない
    public const string ERROR_CODE_ALREADY_DOWN_REQUEST_LOGIC = "1523"; // 救援ボスが討伐されていない
    public const string ERROR_CODE_ALREADY_REBORN_REQUEST_LOGIC = "1524"; // 選択者は蘇生していて、失敗
    public const string ERROR_CODE_EVENT_NONE_OPEN_REQUEST_LOGIC = "1525"; // イベント開催していないので失敗
    public const string ERROR_CODE_ALREADY_COOP_REQUEST_LOGIC = "1526"; // 救援要請応援選択済。
    /// <summary>
    /// The request battle codes start with 16. The gorgeous battle codes are these plus 1700, so
    /// 1612 to 1619 become 3312 to 3319.
    /// </summary>
    public const string ERROR_CODE_ALREADY_DOWN_REQUEST_BATTLE_LOGIC = "1602"; // すでに討伐済みエラー
    public const string ERROR_CODE_ALREADY_END_REQUEST_BATTLE_LOGIC = "1607";
    public const string ERROR_CODE_NOTHING_REQUEST_REQUEST_BATTLE_LOGIC = "1612"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_REQUEST_BATTLE_LOGIC = "1613"; // 救援要請バトル情報がない
    public const string ERROR_CODE_CRYSTAL_REQUEST_BATTLE_LOGIC = "1614"; // クリスタル不足
    public const string ERROR_CODE_NOT_CLEAR_REQUEST_BATTLE_LOGIC = "1615"; // 救援要請募集中
    public const string ERROR_CODE_ALREADY_RESULT_REQUEST_BATTLE_LOGIC = "1616"; // 結果報告済み
    public const string ERROR_CODE_NOT_END_REQUEST_BATTLE_LOGIC = "1617"; // バトル終了していません
    public const string ERROR_CODE_NOT_REBORN_TIME_REQUEST_BATTLE_LOGIC = "1618"; // 4分経ってないので蘇生失敗
    public const string ERROR_CODE_DAMAGE_OVER_REQUEST_BATTLE_LOGIC = "1619"; // バトルのダメージ規制エラー
    /// <summary>
    /// The item codes start with 18 and are not declared in value order, since 1807 comes after
    /// 1802 and 1811. Because each is a separate const, declaration order has no effect.
    /// </summary>
    public const string ERROR_CODE_ALREADY_DOWN_ITEM_LOGIC = "1802"; // すでに討伐しているのでエラー
    public const string ERROR_CODE_CRYSTAL_ITEM_LOGIC = "1811"; // クリスタル不足
    public const string ERROR_CODE_ALREADY_END_ITEM_LOGIC = "1807"; // 終わってるのでダメージ
    public const string ERROR_CODE_GP_MAX_ITEM_LOGIC = "1810";
    public const string ERROR_CODE_NOTHING_REQUEST_ITEM_LOGIC = "1812"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_ITEM_LOGIC = "1813"; // アイテムないよ
    public const string ERROR_CODE_ALREADY_REBORN_ITEM_LOGIC = "1814"; // すでに蘇生済でエラー
    public const string ERROR_CODE_NOT_DEATH_ITEM_LOGIC = "1815"; // 死んでないので蘇生できない
    public const string ERROR_CODE_FRAME_OVER_ITEM_LOGIC = "1816"; // フレーム数完了でダメージ処理不可
    public const string ERROR_CODE_ACT_MAX_ITEM_LOGIC = "1817"; // 行動力が最大値を超える
    public const string ERROR_CODE_GOLD_MAX_ITEM_LOGIC = "1818"; // ゴールドが最大値を超える
    public const string ERROR_CODE_ALREADY_BOOST_ITEM_LOGIC = "1819"; // 経験値加算済みでエラー
    public const string ERROR_CODE_MONEY_ITEM_LOGIC = "1820"; // G不足
    /// <summary>
    /// One code each for other member 19, present 20 and info 21. Each one starts with its feature
    /// prefix.
    /// </summary>
    public const string ERROR_CODE_NOTHING_MEMBER_OTHER_MEMBER_LOGIC = "1901"; // 他人のプレイヤー情報がない
    public const string ERROR_CODE_NOTHING_PRESENT_PRESENT_LOGIC = "2001"; // 報酬受け取りＩＤなし
    public const string ERROR_CODE_ITEM_MAX_PRESENT_LOGIC = "2002"; // 上限エラー
    public const string ERROR_CODE_ALREADY_RECEIVE_PRESENT_LOGIC = "2003"; // すでに受け取ったエラー
    public const string ERROR_CODE_PRESENT_ZERO_PRESENT_LOGIC = "2004"; // 受け取ろうとした報酬がない
    public const string ERROR_CODE_NOTHING_INFO_INFO_LOGIC = "2101"; // お知らせがない
    /// <summary>
    /// The shop codes start with 22. 2201 and 2203 have no description, so only the names say what
    /// they are.
    /// </summary>
    public const string ERROR_CODE_RECEIPT_SHOP_LOGIC = "2201";
    public const string ERROR_CODE_ALREADY_RESULT_SHOP_LOGIC = "2202"; // 該当するレシート番号がない
    public const string ERROR_CODE_CRYSTAL_MAX_SHOP_LOGIC = "2203";
    public const string ERROR_CODE_AGE_LIMIT_SHOP_LOGIC = "2204"; // 該当する電話番号が、過去約1年の間に購入した電話番号
    /// <summary>
    /// Invite codes 2301 to 2305 cover a missing code, a repeat entry, self-invites, mutual invites
    /// and the recipient cap.
    /// </summary>
    public const string ERROR_CODE_NOTHING_CODE_INVITE_LOGIC = "2301"; // コード作ってないのに入力処理しています。
    public const string ERROR_CODE_ALREADY_INPUT_INVITE_LOGIC = "2302"; // すでに入力済みです
    public const string ERROR_CODE_ONESELF_INVITE_LOGIC = "2303"; // 自分への招待報酬の受け取りをしようとしています。
    public const string ERROR_CODE_MUTUAL_INVITE_LOGIC = "2304"; // お互いに招待し合ってたら、報酬はもらえません。
    public const string ERROR_CODE_INVITE_MAX_INVITE_LOGIC = "2305"; // 受取人数の上限を超えました
    public const string ERROR_CODE_ALREADY_END_TUTORIAL_LOGIC = "2501"; // すでにチュートリアル終了しているので失敗
    /// <summary>
    /// The mission codes start with 26, and each marks one state of a mission: wrong id, already
    /// cleared, already received or not cleared.
    /// </summary>
    public const string ERROR_CODE_WRONG_MISSION_ID_MISSION_LOGIC = "2601"; //該当するミッションIDはユーザーに割り当てられていない
    public const string ERROR_CODE_ALREADY_CLEAR_MISSION_LOGIC = "2602"; // すでにクリア済みのミッション
    public const string ERROR_CODE_ALREADY_RECEIVE_MISSION_LOGIC = "2603"; // すでに報酬受け取り済みの報酬
    public const string ERROR_CODE_NON_CLEAR_MISSION_LOGIC = "2604"; // クリアしていない
    /// <summary>
    /// Day dungeon codes start with 27. Adding 2500 maps them from the plain dungeon codes up to
    /// 2714. After that, 2715 is inserted, so stage is 0215 but 2716, and the equip and unit caps
    /// shift by one to 2717 to 2719.
    /// </summary>
    public const string ERROR_CODE_ACT_DAYS_DAY_DUNGEON_LOGIC = "2702"; // 行動力が足りません。
    public const string ERROR_CODE_CRYSTAL_DAYS_DAY_DUNGEON_LOGIC = "2703"; // クリスタルが足りません。
    public const string ERROR_CODE_SECRET_DAYS_DAY_DUNGEON_LOGIC = "2704"; // 合言葉ダンジョンではない
    public const string ERROR_CODE_TEMP_DAYS_DAY_DUNGEON_LOGIC = "2705"; // ダンジョンへ遷移できません
    public const string ERROR_CODE_FRIEND_DAYS_DAY_DUNGEON_LOGIC = "2706"; // 助っ人を選択してください
    public const string ERROR_CODE_OTHER_NONE_DAYS_DAY_DUNGEON_LOGIC = "2707"; // 他人のダンジョン未実装
    public const string ERROR_CODE_MAX_DAYS_DAY_DUNGEON_LOGIC = "2708"; // ダンジョン上限エラー
    public const string ERROR_CODE_REQUEST_MAX_DAYS_DAY_DUNGEON_LOGIC = "2709"; // ダンジョン救援要請上限エラー
    public const string ERROR_CODE_ALREADY_DAYS_DAY_DUNGEON_LOGIC = "2710"; // 他のダンジョンをプレイ中
    public const string ERROR_CODE_ALREADY_REQUEST_MINE_DAYS_DAY_DUNGEON_LOGIC = "2711"; // 自分の討伐要請情報
    public const string ERROR_CODE_ALREADY_REQUEST_OTHER_DAYS_DAY_DUNGEON_LOGIC = "2712"; // 他人の討伐要請情報
    public const string ERROR_CODE_ALREADY_CLEAR_DAYS_DAY_DUNGEON_LOGIC = "2714"; // クリア情報が存在しない
    public const string ERROR_CODE_NOT_OPEN_DAYS_DAY_DUNGEON_LOGIC = "2715"; // ステージ情報がない
    public const string ERROR_CODE_STAGE_DAYS_DAY_DUNGEON_LOGIC = "2716"; // ステージ情報
    public const string ERROR_CODE_EQUIP_MAX_DAYS_DAY_DUNGEON_LOGIC = "2717"; // 装備所持上限
    public const string ERROR_CODE_UNIT_MAX_DAYS_DAY_DUNGEON_LOGIC = "2718"; // ユニット所持上限
    public const string ERROR_CODE_EQUIP_AND_UNIT_MAX_DAYS_DAY_DUNGEON_LOGIC = "2719"; // ユニットと装備所持上限
    /// <summary>
    /// SNS codes 2801 and 2802 cover a wrong token and receiving crystal more than four times a
    /// month.
    /// </summary>
    public const string ERROR_CODE_MISS_SNS_LOGIC = "2801"; // トークンが間違っているのでエラー
    public const string ERROR_CODE_OVER_SNS_LOGIC = "2802"; // 月4回以上クリスタルの受け取りは失敗
    /// <summary>
    /// One maintenance code (2901) and four campaign codes (3001 to 3004) start with their feature
    /// prefixes.
    /// </summary>
    public const string ERROR_CODE_MAINTE_CONTINUE_MAINTE_LOGIC = "2901"; // メンテナンスの方が開始していないのにメンテナンス続きはエラー
    public const string ERROR_CODE_NOTHING_OPEN_CAMPAIGN_LOGIC = "3001"; // キャンペーンが開始出来ていない
    public const string ERROR_CODE_NOTHING_NO_CAMPAIGN_LOGIC = "3002"; // キャンペーンが存在しない
    public const string ERROR_CODE_UN_CLEAR_CAMPAIGN_LOGIC = "3003"; // キャンペーンクリアしていない
    public const string ERROR_CODE_ALREADY_RECEIVE_CAMPAIGN_LOGIC = "3004"; // すでに報酬を受け取っている
    /// <summary>
    /// The gorgeous request block copies the descriptions from the request block above, offset by
    /// 1700.
    /// </summary>
    public const string ERROR_CODE_GP_EVENTS_GORGEOUS_REQUEST_LOGIC = "3202"; // ゴールドポイントが足りず失敗
    public const string ERROR_CODE_RANK_EVENTS_GORGEOUS_REQUEST_LOGIC = "3203"; // ランク足りず救援要請制限失敗
    public const string ERROR_CODE_NGWORD_EVENTS_GORGEOUS_REQUEST_LOGIC = "3204"; // 禁止ワードが使われて救援要請が失敗
    public const string ERROR_CODE_MEMBER_OVER_EVENTS_GORGEOUS_REQUEST_LOGIC = "3205"; // リクエスト最大数超過で失敗
    public const string ERROR_CODE_ALREADY_START_EVENTS_GORGEOUS_REQUEST_LOGIC = "3206"; // 募集中ではないルエスト情報なので失敗
    public const string ERROR_CODE_ALREADY_END_EVENTS_GORGEOUS_REQUEST_LOGIC = "3207"; // リクエストは終わったのでキャンセル失敗
    public const string ERROR_CODE_ALREADY_OUT_EVENTS_GORGEOUS_REQUEST_LOGIC = "3208"; // すでに抜けて失敗
    public const string ERROR_CODE_NOT_HOST_EVENTS_GORGEOUS_REQUEST_LOGIC = "3209"; // 救援要請主でないので、コメントできない
    public const string ERROR_CODE_GP_MAX_EVENTS_GORGEOUS_REQUEST_LOGIC = "3210";
    public const string ERROR_CODE_NOTHING_REQUEST_EVENTS_GORGEOUS_REQUEST_LOGIC = "3212"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_REQUEST_COOP_EVENTS_GORGEOUS_REQUEST_LOGIC = "3213"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_REQUEST_ID_EVENTS_GORGEOUS_REQUEST_LOGIC = "3214"; // 救援要請IDなし
    public const string ERROR_CODE_NON_HOST_AND_TIME_EVENTS_GORGEOUS_REQUEST_LOGIC = "3215"; // 救援要請権限なしでエラー
    public const string ERROR_CODE_BEFORE_MAINTE_EVENTS_GORGEOUS_REQUEST_LOGIC = "3216"; // メンテナンス前の討伐要請はHP回復、討伐要請中止が失敗
    public const string ERROR_CODE_ALREADY_START_WITH_JOIN_EVENTS_GORGEOUS_REQUEST_LOGIC = "3217"; // 参加済みで失敗
    public const string ERROR_CODE_UNCONFIRME_EVENTS_GORGEOUS_REQUEST_LOGIC = "3218"; // 未確認の報酬が存在しているのでエラー
    public const string ERROR_CODE_CRYSTAL_EVENTS_GORGEOUS_REQUEST_LOGIC = "3221"; // クリスタル不足
    public const string ERROR_CODE_NOT_DEATH_EVENTS_GORGEOUS_REQUEST_LOGIC = "3222"; // 救援召喚対象者が、死亡していないので蘇生できない
    public const string ERROR_CODE_ALREADY_DOWN_EVENTS_GORGEOUS_REQUEST_LOGIC = "3223"; // 救援ボスが討伐されていない
    public const string ERROR_CODE_ALREADY_REBORN_EVENTS_GORGEOUS_REQUEST_LOGIC = "3224"; // 選択者は蘇生していて、失敗
    public const string ERROR_CODE_EVENT_NONE_OPEN_EVENTS_GORGEOUS_REQUEST_LOGIC = "3225"; // イベント開催していないので失敗
    /// <summary>
    /// The gorgeous battle codes mirror 1602, 1607 and 1612 to 1619, each plus 1700.
    /// </summary>
    public const string ERROR_CODE_ALREADY_DOWN_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3302"; // すでに討伐済みエラー
    public const string ERROR_CODE_ALREADY_END_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3307";
    public const string ERROR_CODE_NOTHING_REQUEST_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3312"; // 救援要請情報がない
    public const string ERROR_CODE_NOTHING_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3313"; // 救援要請バトル情報がない
    public const string ERROR_CODE_CRYSTAL_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3314"; // クリスタル不足
    public const string ERROR_CODE_NOT_CLEAR_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3315"; // 救援要請募集中
    public const string ERROR_CODE_ALREADY_RESULT_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3316"; // 結果報告済み
    public const string ERROR_CODE_NOT_END_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3317"; // バトル終了していません
    public const string ERROR_CODE_NOT_REBORN_TIME_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3318"; // 4分経ってないので蘇生失敗
    public const string ERROR_CODE_DAMAGE_OVER_EVENTS_GORGEOUS_REQUEST_BATTLE_LOGIC = "3319"; // バトルのダメージ規制エラー
    /// <summary>
    /// The gacha ticket shortage error exists for two kinds, point gacha 3702 and step gacha 4302.
    /// The first code of each block marks a campaign error.
    /// </summary>
    public const string ERROR_CODE_POINT_GACHA_NOT_CAMPAIGN_POINT_GACHA_LOGIC = "3701"; // ポイントガチャキャンペーン不可エラー
    public const string ERROR_CODE_POINT_GACHA_POINT_POINT_GACHA_LOGIC = "3702"; // ガチャチケット不足
    public const string ERROR_CODE_STEP_GACHA_NOT_CAMPAIGN_STEP_GACHA_LOGIC = "4301"; // ステップアップガチャキャンペーンエラー
    public const string ERROR_CODE_STEP_GACHA_ITEM_STEP_GACHA_LOGIC = "4302"; // ガチャチケット不足
    /// <summary>
    /// Codes starting with 44 belong to the name change path. The description of 4401 is word for
    /// word the same as that of 1504.
    /// </summary>
    public const string ERROR_CODE_NGWORD_MEMBER_USEFUL_LOGIC = "4401"; // 禁止ワードが使われて救援要請が失敗
    public const string ERROR_CODE_OVER_MEMBER_USEFUL_LOGIC = "4402"; // 変更できるのは3回までです
    /// <summary>
    /// The nature gacha adds 5107 and 5108 for campaign type and day-of-week checks, which the
    /// plain gacha block has no equivalent for.
    /// </summary>
    public const string ERROR_CODE_ITEM_NATURE_GACHA_LOGIC = "5102"; // 募集アイテムなし
    public const string ERROR_CODE_OVER_PULL_NATURE_GACHA_LOGIC = "5104"; // ガチャ上限オーバー
    public const string ERROR_CODE_GACHA_ID_NATURE_GACHA_LOGIC = "5105"; // ガチャＩＤ
    public const string ERROR_CODE_ZERO_PULL_NATURE_GACHA_LOGIC = "5106"; // ガチャ回数エラー
    public const string ERROR_CODE_NOT_CAMPAIGN_NATURE_GACHA_LOGIC = "5107"; // キャンペーンタイプ不正
    public const string ERROR_CODE_NOT_DAY_NATURE_GACHA_LOGIC = "5108"; // 曜日エラー
    /// <summary>
    /// The PIN codes start with 52, and the kakusei code with 53. 5203 is described as more than
    /// five entries.
    /// </summary>
    public const string ERROR_CODE_NO_EXISTS_PIN_LOGIC = "5201"; // シンアイテムIDはDBに存在しない／ユーザーに割り当てられていない
    public const string ERROR_CODE_ALREADY_USED_PIN_LOGIC = "5202"; // 該当するレコードのPIN識別フラグが有効になっている
    public const string ERROR_CODE_INPUT_OVER_PIN_LOGIC = "5203"; // 入力回数が５回を超過しているのでエラー
    public const string ERROR_CODE_POINT_KAKUSEI_EXEC_LOGIC = "5301"; // 所持ポイント不足

    // チュートリアルに使う設定
    public const int TUTORIAL_FIRST = 1;
    /// <summary>
    /// Tutorial steps run from 1 to 4 in order: first, gacha, unit, quest.
    /// </summary>
    public const int TUTORIAL_GACHA = 2;
    public const int TUTORIAL_UNIT = 3;
    public const int TUTORIAL_QUEST = 4;

    // pt_user_mission内のチュートリアルで使われるミッションIDの値
    public const int MISSION_ID_TUTORIAL_TRAINING = 1;
    /// <summary>
    /// Mission ids 1, 4 and 17 are not consecutive. Each is a fixed id taken from the mission table
    /// named in the heading comment.
    /// </summary>
    public const int MISSION_ID_TUTORIAL_GACHA = 4;
    public const int MISSION_ID_TUTORIAL_QUEST = 17;

    // request/request_battle の定数
    public const int MAX_REQUEST_NUM = 10; /* 募集最大数 */
    /// <summary>
    /// Both this and MAX_REQUEST_NUM are 10 but are separate constants, so changing one does not
    /// change the other.
    /// </summary>
    public const int REQUEST_MAX_NUM = 10; // リクエスト数上限
    public const int REQUEST_FRIEND_MAX_NUM = 5; // フレンドリクエスト許容数
    /// <summary>
    /// The request party holds four players, one fewer than MAX_PARTY_COUNT.
    /// </summary>
    public const int REQUEST_PARTY_MAX = 4; // リクエストプレイヤー数
    public const int REQUEST_BBS_MAX = 50; // 掲示板コメント数
    public const int REQUEST_LOG_MAX = 50; // 行動ログ数
    /// <summary>
    /// Shares the value 300 with RECOVERY_SECONDS below, but the two are independent constants.
    /// </summary>
    public const int REQUEST_REBORN_TIME = 300; // 復活までの時間
    public const int DUNGEON_MAX_COMBO = 70; // ダンジョン最高コンボ数
    /// <summary>
    /// This per-attack board post limit of 1 sits beside the board limit of 50. Its comment says it
    /// is not stored in the database.
    /// </summary>
    public const int REQUEST_BBS_MAX_WITH_ATTACK = 1; /* ダメージ最大掲示可能数(DBには登録されない)  */
    public const int REQUEST_CLEAR_MIN_POINT = 5; /* クリアしたときのコメントポイント最小値 */
    /// <summary>
    /// Join status values start at 1, so 0 is not a defined join status here.
    /// </summary>
    public const int REQUEST_JOIN_STATUS_ANY = 1; /* 未参加可能にした場合 */
    public const int REQUEST_JOIN_STATUS_FRIEND = 2; /* フレンドのみ参加可能にした場合 */
    /// <summary>
    /// These are integers with the friend value four times the other, 20 against 5.
    /// </summary>
    public const int REQUEST_PARTNER_GACHA_FRIEND = 20; /* フレンド指名ガチャ発生確率 */
    public const int REQUEST_PARTNER_GACHA_OTHER = 5; /* 他人指名ガチャ発生確率 */
    /// <summary>
    /// Hunt status moves in the order 0, 1, 2 for before, during and after recruiting.
    /// </summary>
    public const int HUNT_STATUS_YET = 0; /* 募集前 */
    public const int HUNT_STATUS_NOW = 1; /* 募集中 */
    public const int HUNT_STATUS_END = 2; /* 募集終了 */
    /// <summary>
    /// Member status 0 is normal, 1 is dead and 2 is revived. A revived member is stored as 2
    /// rather than going back to 0.
    /// </summary>
    public const int REQUEST_MEMBER_STATUS_NORMAL = 0; /* 通常状態 */
    public const int REQUEST_MEMBER_STATUS_DIE = 1; /* 死亡 */
    public const int REQUEST_MEMBER_STATUS_REBORN = 2; /* 蘇生 */

    // フレンドガチャのポイント増加分量
    public const int GACHA_NORMAL_POINT = 200;

    // 行動力HP回復するための時間 5分
    public const int RECOVERY_SECONDS = 300;

    // キャンペーンタイプ
    public enum CAMPAIGN_TYPE
    {
        /// <summary>
        /// Values 1 to 16 are numbered in order. Because no member is 0, default(CAMPAIGN_TYPE) and
        /// an unset field hold a value with no name.
        /// </summary>
        CAMPAIGN_TYPE_FRIEND = 1, // フレンドポイント2倍
        CAMPAIGN_TYPE_LV_BONUS = 2, // マイレベルボーナス
        CAMPAIGN_TYPE_EVENT_DUNGEON = 3, // イベントダンジョン
        CAMPAIGN_TYPE_EVENT_QUEST = 4, // イベントクエスト
        CAMPAIGN_TYPE_EVENT_GACHA = 5, // イベントガチャ
        CAMPAIGN_TYPE_START_STAMP = 6, // ゲーム開始と同時にスタンプゲット
        CAMPAIGN_TYPE_EXP_UP_DUNGEON = 7, // ダンジョン報酬経験値アップ
        CAMPAIGN_TYPE_EXP_UP_DAY = 8, // 曜日ダンジョン報酬経験値アップ
        CAMPAIGN_TYPE_EXP_UP_REQUEST = 9, // 救援要請経験値アップ
        CAMPAIGN_TYPE_MONEY_UP_REQUEST = 10, // 救援要請ゴールドポイント獲得量アップ
        CAMPAIGN_TYPE_FAIR_UP_REQUEST = 11, // 救援要請運営ダメージ上昇
        CAMPAIGN_TYPE_GACHA_UP_REQUEST = 12, // 救援要請ガチャ上昇
        CAMPAIGN_TYPE_BOSSDROP_UP_REQUEST = 13, // 救援要請ボスドロップ上昇
        CAMPAIGN_TYPE_RAREDROP_UP_REQUEST = 14, // 救援要請レアドロップ上昇
        /// <summary>
        /// The last two numbered campaign types, 15 and 16, cover the mix dice count and the gold
        /// point rate on purchase.
        /// </summary>
        CAMPAIGN_TYPE_MIX_UP = 15, // 合成ダイス数アップ
        CAMPAIGN_TYPE_MONEY_UP_SHOP = 16, // 購入時の、ゴールドポイント付与割合上昇

        /// <summary>
        /// The display types jump to 100 and 101, leaving 17 to 99 without members. Casting any int
        /// to this enum is allowed even when no member has that value.
        /// </summary>
        CAMPAIGN_TYPE_POPUP = 100, //ポップアップ
        CAMPAIGN_TYPE_HTML = 101,  //HTML表示
    }

    //ランク
    public enum RANK
    {
        /// <summary>
        /// Ranks run G, F, E, D, C, B, A, S, SS, SSS, each as minus, plain and plus. The value is 3
        /// × tier index + step + 1, so A+ (tier 6, step 2) gives 21.
        /// </summary>
        RANK_G_M = 1,//G-
        RANK_G = 2,//G
        RANK_G_P = 3,//G+
        RANK_F_M = 4,//F-
        RANK_F = 5,//F
        RANK_F_P = 6,//F+
        RANK_E_M = 7,//E-
        RANK_E = 8,//E
        RANK_E_P = 9,//E+
        /// <summary>
        /// D- is 10 because D is tier index 3, giving 3 × 3 + 0 + 1. Comparing values as integers
        /// orders the ranks from low to high.
        /// </summary>
        RANK_D_M = 10,//D-
        RANK_D = 11,//D
        RANK_D_P = 12,//D+
        RANK_C_M = 13,//C-
        RANK_C = 14,//C
        RANK_C_P = 15,//C+
        RANK_B_M = 16,//B-
        RANK_B = 17,//B
        RANK_B_P = 18,//B+
        RANK_A_M = 19,//A-
        RANK_A = 20,//A
        RANK_A_P = 21,//A+
        /// <summary>
        /// S- starts at 22, after 21 (A+). From here the ranks run through SS and SSS.
        /// </summary>
        RANK_S_M = 22,//S-
        RANK_S = 23,//S
        RANK_S_P = 24,//S+
        RANK_SS_M = 25,//SS-
        RANK_SS = 26,//SS
        RANK_SS_P = 27,//SS+
        RANK_SSS_M = 28,//SSS-
        RANK_SSS = 29,//SSS
        /// <summary>
        /// SSS+ is 30, the highest value. There is no member 0, so an unset rank has no name.
        /// </summary>
        RANK_SSS_P = 30,//SSS+
    }

    // アプリバージョン(Android)
    public const string AppliVersion_Android = "19";

    // アプリバージョン(iOS)
    public const string AppliVersion_iOS = "19";

    // ビルドバージョン
    public const string BuildVersion = "3.3.1";
}
