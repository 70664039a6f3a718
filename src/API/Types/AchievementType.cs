/*
 * Holds the string keys that name achievement types, grouped by dotted prefix: badges, beacon,
 * item, iap and auth. Every key is a static readonly field, so its value is set when the type
 * initializes and cannot serve as a switch case label or attribute argument the way a const string
 * can.
 */
using UnityEngine;

namespace CYVANO.API.Types
{
    public sealed class AchievementType
    {
        public static readonly string BADGES_COLLECT            = "badges.collect";

        public static readonly string BADGES_UNIQUE_COLLECT     = "badges.unique.collect";

        /// <summary>
        /// The nine tier keys differ only in the digit after "tier", running from 1 to 9; there is
        /// no tier 0 or tier 10 key.
        /// </summary>
        public static readonly string BADGES_TIER_1_COLLECT     = "badges.tier.1.collect";
        public static readonly string BADGES_TIER_2_COLLECT     = "badges.tier.2.collect";
        public static readonly string BADGES_TIER_3_COLLECT     = "badges.tier.3.collect";
        public static readonly string BADGES_TIER_4_COLLECT     = "badges.tier.4.collect";
        public static readonly string BADGES_TIER_5_COLLECT     = "badges.tier.5.collect";
        public static readonly string BADGES_TIER_6_COLLECT     = "badges.tier.6.collect";
        public static readonly string BADGES_TIER_7_COLLECT     = "badges.tier.7.collect";
        public static readonly string BADGES_TIER_8_COLLECT     = "badges.tier.8.collect";
        public static readonly string BADGES_TIER_9_COLLECT     = "badges.tier.9.collect";

        public static readonly string BADGES_CATEGORIES_COLLECT = "badges.categories.collect";

        /// <summary>
        /// These four keys share their middle word with the REACTIVE, TRANSITION, PRECIOUS and
        /// EXCLUSIVE item kinds declared in ItemType.
        /// </summary>
        public static readonly string BADGES_REACTIVE_COLLECT   = "badges.reactive.collect";
        public static readonly string BADGES_TRANSITION_COLLECT = "badges.transition.collect";
        public static readonly string BADGES_PRECIOUS_COLLECT   = "badges.precious.collect";
        public static readonly string BADGES_EXCLUSIVE_COLLECT  = "badges.exclusive.collect";

        public static readonly string BEACON_USE                = "beacon.use";

        public static readonly string ITEM_ENERGY_COLLECT       = "item.energy.collect";
        public static readonly string ITEM_ENERGY_USE           = "item.energy.use";

        public static readonly string IAP_BUCKS                 = "iap.bucks";
        public static readonly string IAP_PREMIUM               = "iap.premium";
        public static readonly string IAP_CONTRACT              = "iap.contract";

        public static readonly string AUTH_REGISTERED_EARLY     = "auth.registered.early";

        /// <summary>
        /// This is the only key that ends in a number rather than an action word.
        /// </summary>
        public static readonly string BADGES_EXCLUSIVE_001      = "badges.exclusive.001";
    }
}
