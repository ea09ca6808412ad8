/*
 * Gathers the game's fixed names and numbers into nested classes: scene and song names, scoring
 * values, level parameters, gameplay limits, achievement thresholds and store product ids. The
 * scoring properties and GetDiffMisses are getters, not constants. Each reads
 * GameController.Instance.LevelDifficulty on every access and returns the HARD value, or otherwise
 * the normal one, so it needs a live GameController.
 */
using UnityEngine;

using Torvotor.DrumsRealGame.Game;
using static Torvotor.DrumsRealGame.Game.Settings;

namespace Torvotor.DrumsRealGame.Utils
{
    public class Constants
    {
        /// <summary>
        /// These are compared with the active scene's name, as SettingsPanel does with MAIN_MENU,
        /// so each must match its scene's name exactly.
        /// </summary>
        public class ScenesNames
        {
            public const string SPLASH_SCREEN = "SplashScreen";
            public const string MAIN_MENU = "MainMenuScene";

            public const string SCORES = "ScoresScene";
            public const string MOREAPPS = "MoreAppsScene";
            public const string ABOUT_US = "AboutUsScene";

            public const string LEVEL_1 = "Level1Garage";
            public const string LEVEL_2 = "Level3Party";
            public const string LEVEL_3 = "Level2Club";
            public const string LEVEL_4 = "Level4Techno";
            public const string LEVEL_5 = "Level5Ibiza";
        }

        public class SongNames
        {
            public const string LEVEL_1 = "AcousticRock";
            public const string LEVEL_2 = "FiveCentsBack";
            public const string LEVEL_3 = "MarathonMan";
            public const string LEVEL_4 = "KeepItReal";
            public const string LEVEL_5 = "BustinLooseWLead";
        }

        public class Scores
        {
          

            /// <summary>
            /// HARD gives five times the normal points: 5 against 1 here, then 10 against 2 and 15
            /// against 3 in the next two getters.
            /// </summary>
            public static int GOOD_POINTS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 5;
                    }

                    return 1;
                }
            }

            public static int BRILLIANT_POINTS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 10;
                    }

                    return 2;
                }
            }

            public static int PERFECT_POINTS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 15;
                    }

                    return 3;
                }
            }

            /// <summary>
            /// Always negative: -125 on HARD and -25 otherwise.
            /// </summary>
            public static int MISS_POINTS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return -125;
                    }

                    return -25;
                }
            }

            /// <summary>
            /// The two bonuses below also scale by five on HARD: 500 against 100 and 1500 against
            /// 300.
            /// </summary>
            public static int NO_MISS_BONUS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 500;
                    }

                    return 100;
                }
            }

            public static int ALL_PERFECT_BONNUS
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 1500;
                    }

                    return 300;
                }
            }

            /// <summary>
            /// Combo values grow by four to five times on HARD: 8 against 2, 15 against 3 and 25
            /// against 5.
            /// </summary>
            public static int COMBO_1
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 8;
                    }

                    return 2;
                }
            }
            public static int COMBO_2
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 15;
                    }

                    return 3;
                }
            }

            public static int COMBO_3
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return 25;
                    }

                    return 5;
                }
            }

            public const int MISS_COMBO_MULTIPLIER = 3;

            /// <summary>
            /// Five rows of five values each, the same size as LEVEL_COUNT by STAGE_COUNT. Unlike
            /// the getters above, nothing here chooses between this table and HARD_BONUSES by
            /// difficulty.
            /// </summary>
            public static int[][] NORMAL_BONUSES =
            {
                new int[]  {250, 400, 350, 400, 450 },
                new int[]  {250, 200, 750, 700, 350 },
                new int[]  {300, 250, 550, 700, 250 },
                new int[]  {1150,1150,550, 1400,2150 },
                new int[]  {300, 350, 600, 400, 450 }
            };


            /// <summary>
            /// Same five-by-five shape as NORMAL_BONUSES.
            /// </summary>
            public static int[][] HARD_BONUSES =
            {
                new int[]  {200, 150, 450, 200, 300 },
                new int[]  {450, 250, 7000, 7500, 1700 },
                new int[]  {400, 4600,8200, 9500, 6550 },
                new int[]  {6500,6700,6850, 11150,15000 },
                new int[] { 1900,1450,3600, 7800, 6500 }
            };
        }

        public class LevelsParameters
        {
            /// <summary>
            /// Two rows, each holding three increasing thresholds.
            /// </summary>
            public static int[][] COMBO_VALUES =
            {
                new int[] {3, 5, 7},
                new int[] {5, 9, 13}
            };

            /// <summary>
            /// Three ascending marker values per level, for the five levels below.
            /// </summary>
            public static float[] LEVEL1_MARKERS = { 41.691f, 84.706f, 127.059f };
            public static float[] LEVEL2_MARKERS = { 41.143f, 137.143f, 192.000f };
            public static float[] LEVEL3_MARKERS = { 92.903f, 170.323f, 232.258f };

            public static float[] LEVEL4_MARKERS = { 28.235f, 84.706f, 155.294f };
            public static float[] LEVEL5_MARKERS = { 91.765f, 190.588f, 289.411f };
        }


        public class GameModel
        {
            public const int LEVEL_COUNT = 5;

            /// <summary>
            /// Returns HARD_MISSES_LIMIT on HARD and NORMAL_MISSES_LIMIT otherwise. Both are 5, so
            /// the result is the same in either case.
            /// </summary>
            public static int GetDiffMisses
            {
                get
                {
                    if (GameController.Instance.LevelDifficulty == GameController.LevelsDifficulty.HARD)
                    {
                        return HARD_MISSES_LIMIT;
                    }

                    return NORMAL_MISSES_LIMIT;
                }
            }


            /// <summary>
            /// One display name per level; the five entries match LEVEL_COUNT.
            /// </summary>
            public static string[] LevelNames = { "Amsterdam", "Barcelona", "Lisbon", "Bangkok", "Los Angeles" };

            public const int STAGE_COUNT = 5;

            public const int NORMAL_MISSES_LIMIT = 5;
            public const int HARD_MISSES_LIMIT = 5;

            public const float HIT_TEXT_POSITION = 1f;

            public const float COMBO_OBJECT_POSITION = 2.5f;
            public const float TARGET_NOTE_DIFFERENCE = 0.5f;

            /// <summary>
            /// Integer miss counts, kept apart from the float timing margins and the double
            /// BOO_SOUND_INTERVAL further down.
            /// </summary>
            public const int SMALL_BONUS_MISSES = 3;
            public const int BIG_BONUS_MISSES = 6;

            public const int TIME_BETWEEN_FULL_ADS = 60;

            public const int MISS_COMBO_FROM_MISSES = 2;

            public const float FALLING_TIME_DOTS = 2f;
            public const float VISUAL_DELAY = 0.1f;

            public const float CANCEL_SOUND_MARGIN = 0.005f;

            public const float MISS_MARGIN = 0.05f;

            public const double BOO_SOUND_INTERVAL = 7f;

            public const string RATE_US_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.realdrumsgame";
            public const string EXTERNAL_AD_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.pianomusicgame";
        }

        public class Achievements
        {
            /// <summary>
            /// Each array lists ascending thresholds. An Achievement built from one gets one
            /// completed flag per entry: five for the first three arrays and three for
            /// FAILED_STAGES and MISS_COMBO.
            /// </summary>
            public static int[] COMPLETE_HOURS = new int[] { 900, 1800, 3600, 7200, 10800 };
            public static int[] POINTS_COLLECTOR = new int[] { 5000, 10000, 25000, 40000, 100000 };
            public static int[] COMPLETE_LVLS = new int[] { 1, 2, 3, 4, 5 };
            public static int[] FAILED_STAGES = new int[] { 10, 30, 50 };
            public static int[] MISS_COMBO = new int[] { 5, 10, 30 };
        }

        public class Purchasing
        {
            /// <summary>
            /// Store-specific ids for the no-ads product. SplashController maps them to NO_ADS_ID,
            /// the id that SettingsPanel buys with.
            /// </summary>
            public const string NO_ADS_GOOLE_PLAY_ID = "pl.torvotor.realdrumsgame.noads";
            public const string NO_ADS_IOS_ID = "pl.torvotor.realdrumsgame.noads";
            public const string NO_ADS_ID = "noads";

        }
    }
 }
