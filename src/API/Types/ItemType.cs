/*
 * Names item kinds as const strings, which unlike readonly fields can be used as switch case
 * labels.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CYVANO.API.Types
{
    public sealed class ItemType
    {
        /// <summary>
        /// This list is public, static and mutable, so an edit by any caller changes the order that
        /// every other caller sees.
        /// </summary>
        public static List<string> priority = new List<string> { ENERGY, LURE };

        public const string ENERGY = "energy";
        public const string LURE = "lure";

        public const string REACTIVE = "reactive";
        public const string TRANSITION = "transition";
        public const string PRECIOUS = "precious";
        public const string EXCLUSIVE = "exclusive";
    }
}
