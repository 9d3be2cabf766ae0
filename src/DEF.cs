/*
 * Central set of compile-time constants for the program. It holds the replay version range and
 * record size, the frame timing, and the directory and file-name pieces for data, replay, music
 * and sound files. It also holds the window and view bounds, state codes for game flow, menus,
 * stages and objects, key indices, save and report bit flags, script command keywords, map chip
 * codes, and message-box text. Every member is `const`, so each use site gets the value copied in
 * when it is compiled, and any assembly that reads a value must be rebuilt after it changes.
 * Several members are built from others, such as `WAIT`, `IMG_INIT`, `VER_REP_MAX`, `T_CLEAR_2_N`
 * and the `MAP_ENEMY` and `MAP_LIGHT` series, so editing a base value also moves every value
 * derived from it.
 */
using System;

namespace RenreRa
{
    public class DEF
    {/// <summary> バージョン100=c#各国語化版 </summary>
        public const int VERSION = 102;
        public const int SIZE_REP = 9001;
        /// <summary>
        /// The upper bound of the replay version range follows `VERSION`, so raising `VERSION` also
        /// raises the newest accepted replay version, while the lower bound stays fixed at 100.
        /// </summary>
        public const int VER_REP_MAX = (VERSION);
        public const int VER_REP_MIN = 100;

        public const int FPS = 30;
        /// <summary>
        /// Integer division truncates: 1000 / 30 gives 33, not 33.33, and changing `FPS` to 60
        /// would give 16.
        /// </summary>
        public const int WAIT = (1000 / FPS);

        /// <summary>
        /// Each directory ends with a backslash, so a file name can be appended directly. The BGM,
        /// SE and image directories are the same folder as `DIR_DAT`.
        /// </summary>
        public const String DIR_DAT = "data\\";
        public const String DIR_REP = "replay\\";
        public const String DIR_BGM = "data\\";
        public const String DIR_SE = "data\\";
        public const String DIR_IMG = "data\\";
        /// <summary>
        /// Image, animation, BGM and SE files all share the ".dat" extension, so files of different
        /// kinds are told apart only by their base names.
        /// </summary>
        public const String FILE_REP = ".replay";
        public const String FILE_IMG = ".dat";
        public const String FILE_ANM = ".dat";
        public const String FILE_BGM = ".dat";
        public const String FILE_SE = ".dat";
        /// <summary>
        /// Concatenation happens at compile time: "data\\" + "1dot" + ".dat" gives data\1dot.dat.
        /// </summary>
        public const String IMG_INIT = DIR_IMG + "1dot" + FILE_IMG;

        public const int WIN_W = 640;
        public const int WIN_H = 480;
        public const int MAP_W = 64;
        public const int MAP_H = 64;
        /// <summary>
        /// The view bounds extend 128 past every window edge: -128 to 640 + 128 = 768 horizontally,
        /// and -128 to 480 + 128 = 608 vertically.
        /// </summary>
        public const int VIEW_X_MIN = -128;
        public const int VIEW_X_MAX = 768;
        public const int VIEW_Y_MIN = -128;
        public const int VIEW_Y_MAX = 608;

        /// <summary>
        /// The top-level game states are spaced apart (0, 10, 50, 100, 200). The `GAME_DEMO_*`
        /// sub-values reuse small numbers, for example `GAME_DEMO_OP` equals `GAME_TITLE`, so they
        /// only make sense alongside `GAME_DEMO` and cannot share one variable with the top-level
        /// codes.
        /// </summary>
        public const int GAME_TITLE = 0;
        public const int GAME_DEMO = 10;
        public const int GAME_DEMO_OP = 0;
        public const int GAME_DEMO_TEST = 999;
        public const int GAME_DEMO_AFTER_1 = 1;
        public const int GAME_DEMO_AFTER_2 = 2;

        public const int GAME_GAMESTART = 50;
        public const int GAME_RSLT = 100;
        public const int GAME_OP = 200;

        /// <summary>
        /// Key indices run contiguously from 0 to 15, and `KEY_MAX` is their count, usable as an
        /// array length. A new key would take index 16 and require raising `KEY_MAX`.
        /// </summary>
        public const int KEY_UP = 0; /// <summary>↑</summary>
        public const int KEY_DOWN = 1; /// <summary>↓</summary>
        public const int KEY_RIGHT = 2; /// <summary>→</summary>
        public const int KEY_LEFT = 3; /// <summary>←</summary>
        public const int KEY_ESC = 4;
        public const int KEY_Z = 5;
        public const int KEY_X = 6;
        public const int KEY_C = 7;
        public const int KEY_V = 8;
        public const int KEY_A = 9;
        public const int KEY_S = 10;
        public const int KEY_D = 11; /// <summary>フルは不使用</summary>
        public const int KEY_CTRL = 12;
        public const int KEY_F11 = 13;
        public const int KEY_R = 14;
        public const int KEY_T = 15;
        public const int KEY_MAX = 16;

        public const String SAVE_FILE = "save.dat";
        public const int SAVE_SECRET = 0x7F804639;
        /// <summary>
        /// Each of these is a single high bit (bits 30, 29 and 28), so they can be combined with OR
        /// in one int and tested with AND without disturbing each other.
        /// </summary>
        public const int SAVE_NOMIS = 0x40000000;
        public const int SAVE_SPEED = 0x20000000;
        public const int SAVE_MEDAL = 0x10000000;
        /// <summary>
        /// These three are values of a small state, 0, 1 and 2, not independent bits; ORing `GET`
        /// and `OK` gives 3, which has no name here.
        /// </summary>
        public const int SAVE_MEDAL_NONE = 0x0;
        public const int SAVE_MEDAL_GET = 0x1;
        public const int SAVE_MEDAL_OK = 0x2;
        /// <summary>
        /// These are bits 0 and 4. `SAVE_OTHE1` has the same numeric value as `SAVE_MEDAL_GET`, so
        /// the two must not be stored in the same field.
        /// </summary>
        public const int SAVE_OTHE1 = 0x1;
        public const int SAVE_OTHE2 = 0x10;

        /// <summary>
        /// Each report flag is a distinct bit from bit 0 to bit 7, so all eight fit in one byte and
        /// together make 0xFF.
        /// </summary>
        public const int REPORT_STORYEND = 0x1;
        public const int REPORT_OMAKE = 0x2;
        public const int REPORT_SUPERREPLAY = 0x4;
        public const int REPORT_GALLERY = 0x8;
        public const int REPORT_SOUNDTEST = 0x10;
        public const int REPORT_COMPLETE = 0x20;
        public const int REPORT_TIMEATTACK = 0x40;
        public const int REPORT_MEDAL = 0x80;

        /// <summary>
        /// Each top-level screen code from `T_STAGE` (0) to `T_STG_T` (13) is unique, with its
        /// sub-item codes declared after it. Sub-item numbers repeat across screens, for example
        /// `T_STAGE_NORMAL` and `T_TITLE_STAGE` are both 0, so a sub-item is meaningful only
        /// together with its screen.
        /// </summary>
        public const int T_STAGE = 0;
        public const int T_STAGE_NORMAL = 0;
        public const int T_STAGE_TIMEAT = 1;
        public const int T_STAGE_SCOREV = 2;
        /// <summary>
        /// The title sub-items are not numbered in declaration order: `DEBUG` is 3, between
        /// `OPTION` 2 and `REPLAY` 4, and `CLOSE` jumps to 9.
        /// </summary>
        public const int T_TITLE = 1;
        public const int T_TITLE_STAGE = 0;
        public const int T_TITLE_OPTION = 2;
        public const int T_TITLE_REPLAY = 4;
        public const int T_TITLE_OMAKE = 5;
        public const int T_TITLE_DEBUG = 3;
        public const int T_TITLE_CLOSE = 9;
        public const int T_OPTION = 2;
        public const int T_OPTION_SCORE = 0;
        public const int T_OPTION_CLEAR = 1;
        public const int T_OPTION_REPLAY = 2;
        public const int T_OPTION_OPERATE = 3;
        public const int T_OPTION_SCREEN = 4;
        /// <summary>
        /// The back entries of the option and omake screens share the value 10.
        /// </summary>
        public const int T_OPTION_BACKT = 10;
        public const int T_DEBUG = 3;
        public const int T_CLEAR = 4;
        public const int T_CLEAR_1_Y = 0;
        public const int T_CLEAR_2_Y = 2;
        public const int T_CLEAR_3_Y = 3;
        /// <summary>
        /// Each `_N` code is its `_Y` code plus `T_CLEAR_1_N`: `T_CLEAR_2_N` = 2 + 10 = 12 and
        /// `T_CLEAR_3_N` = 3 + 10 = 13. Subtracting 10 from an `_N` code therefore gives the
        /// matching `_Y` code.
        /// </summary>
        public const int T_CLEAR_1_N = 10;
        public const int T_CLEAR_2_N = T_CLEAR_2_Y + T_CLEAR_1_N;
        public const int T_CLEAR_3_N = T_CLEAR_3_Y + T_CLEAR_1_N;
        public const int T_SCORE = 5;
        public const int T_REPLAY = 6;
        public const int T_OMAKE = 7;
        public const int T_OMAKE_AFTER_1 = 1;
        public const int T_OMAKE_AFTER_2 = 2;
        public const int T_OMAKE_ILLUST = 3;
        public const int T_OMAKE_MOVIE = 4;
        public const int T_OMAKE_SOUND = 5;
        public const int T_OMAKE_OTHER = 6;
        public const int T_OMAKE_BACKT = 10;
        public const int T_AFTER = 8;
        public const int T_ILLUST = 9;
        public const int T_ILLUST_TOP = 0;
        public const int T_ILLUST_VIEW = 1;
        public const int T_SOUND = 10;
        public const int T_SOUND_BGM = 0;
        public const int T_SOUND_SE = 1;

        public const int T_OMAKE_2 = 11;

        public const int T_OPERATE = 12;
        public const int T_OPERATE_ASD = 0;
        public const int T_OPERATE_AS = 1;

        public const int T_STG_T = 13;

        /// <summary>
        /// `R_PRE` through `R_IDLE` are consecutive from 0 to 4, and `R_S`, `R_E` and `R_T` start a
        /// separate run at 10. The `R_CALL_*` codes form their own set, so `R_CALL_NONE` equals
        /// `R_PRE` only numerically.
        /// </summary>
        public const int R_PRE = 0;
        public const int R_WAIT = 1;
        public const int R_REPORT = 2;
        public const int R_REPLAY = 3;
        public const int R_IDLE = 4;
        public const int R_S = 10;
        public const int R_E = 11;
        public const int R_T = 12;
        public const int R_CALL_NONE = 0;
        public const int R_CALL_GET1 = 1;
        public const int R_CALL_GETA = 10;

        /// <summary>
        /// These command keywords are lowercase strings, so the text itself is the value and
        /// editing one changes which text it matches. Mirroring on and off are two separate
        /// keywords, not one keyword with an argument.
        /// </summary>
        public const String E_FIL_SET = "filter_set";
        public const String E_FIL_NONE = "filter_none";
        public const String E_FIL_RED = "filter_red";
        public const String E_FIL_SEPIA = "filter_sepia";
        public const String E_MSC_BGM = "music_bgm";
        public const String E_MSC_SE = "music_se";
        public const String E_BAG_SET = "bg_set";
        public const String E_BAG_GAM = "bg_game";
        public const String E_FAD_SET = "fade_set";
        public const String E_FAD_ADD = "fade_add";
        public const String E_FAD_COL = "fade_color";
        public const String E_ANM_LRD = "anime_load";
        public const String E_ANM_SCL = "anime_scale";
        public const String E_ANM_POS = "anime_pos";
        public const String E_CHA_LRD = "ch_load";
        public const String E_CHA_MIR_T = "ch_mir_on";
        public const String E_CHA_MIR_F = "ch_mir_off";
        public const String E_CHA_POS = "ch_pos";
        public const String E_CHA_ADD = "ch_add";
        public const String E_CHA_SET = "ch_set";
        public const String E_MSG_NAM = "name_set";
        public const String E_MSG_SET = "msg_set";
        public const String E_MSG_POS = "msg_pos";
        /// <summary>
        /// These three ints, 0, 1 and 2, are declared directly after the `msg_pos` keyword and are
        /// the only numeric members in this keyword group.
        /// </summary>
        public const int E_MSG_POS_U = 0;
        public const int E_MSG_POS_M = 1;
        public const int E_MSG_POS_D = 2;
        public const String E_CAM_ADD_X = "camera_add_x";
        public const String E_CAM_ADD_Y = "camera_add_y";
        public const String E_TIM_SET = "timer_set";
        public const String E_SWT_SET = "sw_timer_start";
        public const String E_SWW_SET = "sw_wait_set";
        public const String E_LRD_SET = "load_set";




        /// <summary>
        /// The readiness codes run consecutively from -2 to 2, which puts `RDY_READY` at zero, with
        /// the two pre-ready states negative.
        /// </summary>
        public const int RDY_NONE = -2;
        public const int RDY_INIT = -1;
        public const int RDY_READY = 0;
        public const int RDY_GO = 1;
        public const int RDY_GOAL = 2;

        public const int G_MODE_NORMAL = 0;
        public const int G_MODE_TIMEAT = 1;
        public const int G_MODE_REPLAY = 2;

        /// <summary>
        /// `MEN_NONE` is -1 rather than 0, so an int left at the C# default of zero reads as
        /// `MEN_PAUSE`, not as "no menu".
        /// </summary>
        public const int MEN_NONE = -1;
        public const int MEN_PAUSE = 0;
        public const int MEN_MISS = 1;
        public const int MEN_RESULT_S = 2;
        public const int MEN_RESULT_E = 3;
        public const int MEN_RESULT_T = 4;

        public const int CAM_MODE1 = 0;
        public const int CAM_MODE2 = 1;

        public const int STG_PRE = 0;
        public const int STG_MAIN = 1;
        public const int STG_POST = 2;
        public const int STG_MISS = 3;
        public const int STG_GOAL = 4;
        public const int STG_PAUSE = 5;


        /// <summary>
        /// マップチップ用
        /// </summary>
        public const int MAP_NONE = 0;
        /// <summary>
        /// Map chip codes fit in one byte, from 0 up to `MAP_PLAYER` at 255, and are grouped in
        /// blocks of ten. The eight `COL_` codes take 1 to 8, right after `MAP_NONE` at 0.
        /// </summary>
        public const int COL_000 = 1;
        public const int COL_00F = 2;
        public const int COL_0F0 = 3;
        public const int COL_0FF = 4;
        public const int COL_F00 = 5;
        public const int COL_F0F = 6;
        public const int COL_FF0 = 7;
        public const int COL_FFF = 8;
        public const int MAP_GOAL = 10;
        public const int COL_CHG_0 = 20;
        public const int MAP_SWITCH_A = 30;
        public const int MAP_SWITCH_B = 31;
        public const int MAP_SWITCH_C = 32;
        public const int MAP_SWITCH_D = 33;
        public const int MAP_SWITCH_E = 34;
        public const int MAP_CHANGE_A = 35;
        public const int MAP_CHANGE_B = 36;
        /// <summary>
        /// A digit chip is `MAP_NUMBER_0` plus the digit, for example 7 gives 40 + 7 = 47.
        /// </summary>
        public const int MAP_NUMBER_0 = 40;
        public const int MAP_NUMBER_1 = 41;
        public const int MAP_NUMBER_2 = 42;
        public const int MAP_NUMBER_3 = 43;
        public const int MAP_NUMBER_4 = 44;
        public const int MAP_NUMBER_5 = 45;
        public const int MAP_NUMBER_6 = 46;
        public const int MAP_NUMBER_7 = 47;
        public const int MAP_NUMBER_8 = 48;
        public const int MAP_NUMBER_9 = 49;
        public const int MAP_ENEMY_0 = 50;///<summary>座</summary>
        public const int MAP_ENEMY_1 = MAP_ENEMY_0 + 1;///<summary>立</summary>
        public const int MAP_ENEMY_2 = MAP_ENEMY_0 + 2;///<summary>寝</summary>
        public const int MAP_ENEMY_3 = MAP_ENEMY_0 + 3;///<summary>動</summary>
        public const int MAP_ENEMY_4 = MAP_ENEMY_0 + 4;///<summary>座(ゴール)</summary>
        public const int MAP_ENEMY_5 = MAP_ENEMY_0 + 5;///<summary>敵で無いやつ</summary>
        /// <summary>
        /// `MAP_LIGHT_1` to `MAP_LIGHT_6` are offsets from `MAP_LIGHT_0`, so moving the base value
        /// shifts all seven codes, 70 to 76 here.
        /// </summary>
        public const int MAP_LIGHT_0 = 70;
        public const int MAP_LIGHT_1 = MAP_LIGHT_0 + 1;
        public const int MAP_LIGHT_2 = MAP_LIGHT_0 + 2;
        public const int MAP_LIGHT_3 = MAP_LIGHT_0 + 3;
        public const int MAP_LIGHT_4 = MAP_LIGHT_0 + 4;
        public const int MAP_LIGHT_5 = MAP_LIGHT_0 + 5;
        public const int MAP_LIGHT_6 = MAP_LIGHT_0 + 6;
        /// <summary>
        /// The `P` index adds 0 to 3 to 90, and `M1` adds another 4. For example, `MAP_RED_P2_M1` =
        /// 90 + 2 + 4 = 96.
        /// </summary>
        public const int MAP_RED_P0_M0 = 90;
        public const int MAP_RED_P1_M0 = 91;
        public const int MAP_RED_P2_M0 = 92;
        public const int MAP_RED_P3_M0 = 93;
        public const int MAP_RED_P0_M1 = 94;
        public const int MAP_RED_P1_M1 = 95;
        public const int MAP_RED_P2_M1 = 96;
        public const int MAP_RED_P3_M1 = 97;
        public const int MAP_NORMAL_A = 110;
        public const int MAP_NORMAL_A2 = 111;
        public const int MAP_UP_A = 120;
        public const int MAP_DOWN_A = 130;
        public const int MAP_SHUTTER_C = 140;
        public const int MAP_SHUTTER_O = 141;
        /// <summary>
        /// The hint codes continue past 9 with `A` = 160 and `B` = 161, so hint n is 150 + n for n
        /// from 0 to 11.
        /// </summary>
        public const int MAP_HINT_0 = 150;
        public const int MAP_HINT_1 = 151;
        public const int MAP_HINT_2 = 152;
        public const int MAP_HINT_3 = 153;
        public const int MAP_HINT_4 = 154;
        public const int MAP_HINT_5 = 155;
        public const int MAP_HINT_6 = 156;
        public const int MAP_HINT_7 = 157;
        public const int MAP_HINT_8 = 158;
        public const int MAP_HINT_9 = 159;
        public const int MAP_HINT_A = 160;
        public const int MAP_HINT_B = 161;
        public const int ROPE_0 = 170;
        public const int ROPE_1 = ROPE_0 + 1;

        public const int MAP_NORMAL_B = 210;
        public const int MAP_NORMAL_B2 = 211;
        public const int MAP_MEDAL = 240;
        /// <summary>
        /// `MAP_LIMIT` sits just below `MAP_PLAYER`, taking the top two values a byte can hold.
        /// </summary>
        public const int MAP_LIMIT = 254;
        public const int MAP_PLAYER = 255;

        /// <summary>
        /// オブジェクト用
        /// </summary>
        public const int OBJ_IDLE = 0;
        /// <summary>
        /// The object states are consecutive from 0 to 7, with `OBJ_IDLE` at zero.
        /// </summary>
        public const int OBJ_WALK = 1;
        public const int OBJ_JUMP = 2;
        public const int OBJ_DOWN = 3;
        public const int OBJ_C_IDLE = 4;
        public const int OBJ_NYAA = 5;
        public const int OBJ_ROPE = 6;
        public const int OBJ_EYE = 7;

        public const int P_TGMI = 0;
        public const int P_LEON = 1;

        /// <summary>
        /// Each BGM name already includes the ".dat" extension but no directory, so a full path
        /// still needs `DIR_BGM` in front. `BGM_MAX` is 11, matching the 11 BGM names declared
        /// here.
        /// </summary>
        public const String BGM_GAME = "okasy" + FILE_BGM;
        public const String BGM_STG1 = "irassyaimase" + FILE_BGM;
        public const String BGM_STG2 = "tumugi" + FILE_BGM;
        public const String BGM_STG3 = "maitati" + FILE_BGM;
        public const String BGM_STG4 = "yodomi" + FILE_BGM;
        public const String BGM_STG5 = "yamidoukutu" + FILE_BGM;
        public const String BGM_STG6 = "rinsen" + FILE_BGM;
        public const String BGM_STG7 = "21_dousureba" + FILE_BGM;
        public const String BGM_NAKI = "kudake" + FILE_BGM;
        public const String BGM_LAST = "fortune" + FILE_BGM;
        public const String BGM_TIME = "cross" + FILE_BGM;
        public const int BGM_MAX = 11;



        /// <summary>
        /// File names are kept exactly as written, including their letter case, because they must
        /// match the names on disk.
        /// </summary>
        public const String SE_ANS2 = "crrect_answer2" + FILE_SE;
        public const String SE_ANS3 = "Crrect_answer3" + FILE_SE;
        public const String SE_BTN1 = "button01a" + FILE_SE;
        public const String SE_JMP1 = "powerup05" + FILE_SE;
        public const String SE_JMP2 = "jump12" + FILE_SE;
        public const String SE_DOWN = "short_punch1" + FILE_SE;
        public const String SE_PIII = "shrill_whistle02" + FILE_SE;
        public const String SE_FIND = "blackout6" + FILE_SE;
        public const String SE_BOMB = "destruction01" + FILE_SE;

        public const String SE_DENN = "surprise" + FILE_SE;
        public const String SE_ANGL = "Angel_chorus2" + FILE_SE;
        public const String SE_NYAA = "cat1a" + FILE_SE;
        public const String SE_CHNC = "powerup04" + FILE_SE;
        public const String SE_GAGA = "full_laser" + FILE_SE;

        public const String SE_ZGAN = "giant_robot_attacking1" + FILE_SE;
        public const String SE_DMG7 = "damage7" + FILE_SE;
        public const String SE_TIIN = "Budda_small_bell" + FILE_SE;
        public const String SE_ASHI = "running1_cut" + FILE_SE;
        public const String SE_PALI = "tableware_crash1" + FILE_SE;

        public const String SE_SLEN = "siren1" + FILE_SE;
        public const String SE_BTN6 = "button06" + FILE_SE;
        public const String SE_VIB1 = "phone_vibration1" + FILE_SE;
        public const String SE_BASH = "encounting" + FILE_SE;
        public const String SE_SEL1 = "select01" + FILE_SE;


        public const String SE_JMP3 = "jump08" + FILE_SE;
        public const String SE_CON4 = "coin04" + FILE_SE;
        public const String SE_KAZE = "swish1" + FILE_SE;
        public const String SE_PITA = "swish2" + FILE_SE;
        public const String SE_WAAA = "cheers2" + FILE_SE;

        /// <summary>
        /// `SE_MAX` is 29, matching the 29 SE names declared above: 9 + 5 + 5 + 5 + 5.
        /// </summary>
        public const int SE_MAX = 29;

        /// <summary>
        /// The first two strings are dialog headings meaning "Error" and "Confirm". The third is a
        /// message saying the program is already running.
        /// </summary>
        public const String ERR_H_ERR = "エラー";
        public const String ERR_H_CHK = "確認";
        public const String ERR_M_MULTIOPEN = "【怪盗レオン】は既に起動しています。";


    }
}
