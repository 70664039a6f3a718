/*
 * Defines a fixed ladder of fifty ranks, each pairing a display name with a sprite name, and
 * exposes them both as numbered static fields and, in ladder order, through ALL. Callers can pick
 * a rank by field or by index into ALL. Index i holds the rank numbered i + 1, so ALL[0] is
 * Recruit and ALL[49] is the last rank.
 */
namespace CYVANO.API.Types
{
    public class RankType
    {
        public string name;
        /// <summary>
        /// Each sprite name starts with the three-digit rank number, but its class suffix does not
        /// follow the display name's class number. For example, rank 17 is shown as Lieutenant
        /// Class 2 but uses the "C-1" sprite, so one name can never be built from the other.
        /// </summary>
        public string spriteName;

        /// <summary>
        /// Stores both strings as given, with no check that they are non-null or that the sprite
        /// exists.
        /// </summary>
        public RankType(string name, string spriteName)
        {
            this.name = name;
            this.spriteName = spriteName;
        }

        /// <summary>
        /// These fields are static but not readonly. Reassigning one later changes what readers of
        /// that field see, while ALL keeps the object it captured at initialization.
        /// </summary>
        public static RankType RANK_001 = new RankType("Recruit", "001-Recruit");
        public static RankType RANK_002 = new RankType("Apprentice", "002-Apprentice-C-1");
        public static RankType RANK_003 = new RankType("Apprentice Class 2", "003-Apprentice-C-2");
        public static RankType RANK_004 = new RankType("Private", "004-Private-C-1");
        public static RankType RANK_005 = new RankType("Private Class 2", "005-Private-C-2");
        public static RankType RANK_006 = new RankType("Corporal", "006-Corporal-C-1");
        public static RankType RANK_007 = new RankType("Corporal Class 2", "007-Corporal-C-2");
        public static RankType RANK_008 = new RankType("Sergeant", "008-Sergeant-C-1");
        public static RankType RANK_009 = new RankType("Sergeant Class 2", "009-Sergeant-C-2");
        public static RankType RANK_010 = new RankType("Sergeant Class 3", "010-Sergeant-C-3");
        public static RankType RANK_011 = new RankType("Staff Sergeant", "011-Staff-Sergeant-C-1");
        public static RankType RANK_012 = new RankType("Staff Sergeant Class 2", "012-Staff-Sergeant-C-2");
        public static RankType RANK_013 = new RankType("Staff Sergeant Class 3", "013-Staff-Sergeant-C-3");
        public static RankType RANK_014 = new RankType("Staff Sergeant Class 4", "014-Staff-Sergeant-C-4");
        public static RankType RANK_015 = new RankType("Master Sergeant", "015-Master-Sergeant");
        /// <summary>
        /// From here on, the first rank of each family (Lieutenant, Captain, Major, Colonel and
        /// Brigadier) uses a sprite with no "C-n" suffix, and the numbered suffixes begin at C-1
        /// for Class 2.
        /// </summary>
        public static RankType RANK_016 = new RankType("Lieutenant", "016-Lieutenant");
        public static RankType RANK_017 = new RankType("Lieutenant Class 2", "017-Lieutenant-C-1");
        public static RankType RANK_018 = new RankType("Lieutenant Class 3", "018-Lieutenant-C-2");
        public static RankType RANK_019 = new RankType("Lieutenant Class 4", "019-Lieutenant-C-3");
        public static RankType RANK_020 = new RankType("Master Lieutenant", "020-Lieutenant-C-4");
        public static RankType RANK_021 = new RankType("Captain", "021-Captain");
        public static RankType RANK_022 = new RankType("Captain Class 2", "022-Captain-C-1");
        public static RankType RANK_023 = new RankType("Captain Class 3", "023-Captain-C-2");
        public static RankType RANK_024 = new RankType("Captain Class 4", "024-Captain-C-3");
        public static RankType RANK_025 = new RankType("Master Captain", "025-Captain-C-4");
        public static RankType RANK_026 = new RankType("Major", "026-Major");
        public static RankType RANK_027 = new RankType("Major Class 2", "027-Major-C-1");
        public static RankType RANK_028 = new RankType("Major Class 3", "028-Major-C-2");
        public static RankType RANK_029 = new RankType("Major Class 4", "029-Major-C-3");
        public static RankType RANK_030 = new RankType("Captain Major", "030-Captain-Major");
        public static RankType RANK_031 = new RankType("Colonel", "031-Colonel");
        public static RankType RANK_032 = new RankType("Colonel Class 2", "032-Colonel-C-1");
        public static RankType RANK_033 = new RankType("Colonel Class 3", "033-Colonel-C-2");
        public static RankType RANK_034 = new RankType("Colonel Class 4", "034-Colonel-C-3");
        public static RankType RANK_035 = new RankType("Colonel Major", "035-Colonel-Major");
        public static RankType RANK_036 = new RankType("Brigadier", "036-Brigadier");
        public static RankType RANK_037 = new RankType("Brigadier Class 2", "037-Brigadier-C-1");
        public static RankType RANK_038 = new RankType("Brigadier Class 3", "038-Brigadier-C-2");
        public static RankType RANK_039 = new RankType("Brigadier Class 4", "039-Brigadier-C-3");
        public static RankType RANK_040 = new RankType("Brigadier Major", "040-Brigadier-Major");
        public static RankType RANK_041 = new RankType("Brigadier General", "041-Brigadier-General");
        public static RankType RANK_042 = new RankType("Brigadier General Class 2", "042-Brigadier-General-C-1");
        public static RankType RANK_043 = new RankType("Brigadier General Class 3", "043-Brigadier-General-C-2");
        public static RankType RANK_044 = new RankType("Brigadier General Class 4", "044-Brigadier-General-C-3");
        public static RankType RANK_045 = new RankType("Brigadier General Major", "045-Brigadier-General-Major");
        public static RankType RANK_046 = new RankType("General", "046-General");
        public static RankType RANK_047 = new RankType("Major General", "047-Major-General");
        public static RankType RANK_048 = new RankType("Lieutenant General", "048-Lieutenant-General");
        public static RankType RANK_049 = new RankType("Major Lieutenant General", "049-Major-Lieutenant-General");
        /// <summary>
        /// This is the top rank. Code that advances a rank index must stop at ALL.Length - 1, which
        /// is 49.
        /// </summary>
        public static RankType RANK_050 = new RankType("General of the One Man Army", "050-General-of-the-one-man-army");

        /// <summary>
        /// This array must stay below every RANK_ field. Static field initializers run in textual
        /// order, so moving it above them would fill it with null entries. Entries are in ladder
        /// order, not sorted by name.
        /// </summary>
        public static readonly RankType[] ALL = new RankType[]
        {
            RANK_001, RANK_002, RANK_003, RANK_004, RANK_005, RANK_006, RANK_007, RANK_008, RANK_009, RANK_010,
            RANK_011, RANK_012, RANK_013, RANK_014, RANK_015, RANK_016, RANK_017, RANK_018, RANK_019, RANK_020,
            RANK_021, RANK_022, RANK_023, RANK_024, RANK_025, RANK_026, RANK_027, RANK_028, RANK_029, RANK_030,
            RANK_031, RANK_032, RANK_033, RANK_034, RANK_035, RANK_036, RANK_037, RANK_038, RANK_039, RANK_040,
            RANK_041, RANK_042, RANK_043, RANK_044, RANK_045, RANK_046, RANK_047, RANK_048, RANK_049, RANK_050
        };
    }
}
