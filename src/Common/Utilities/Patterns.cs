using System.Text.RegularExpressions;

namespace CYVANO.Common.Utilities
{
    /// <summary>
    /// Shared regular expressions: form fields and the news ref.
    /// </summary>
    public static class Patterns
    {
        public static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        public static readonly Regex nicknamePattern = new Regex(@"^[A-Za-z0-9_]{3,16}$");

        /// <summary>
        /// The current ref in the news service's answer to /api/v2; group 1 is the ref.
        /// </summary>
        public static readonly Regex refPattern = new Regex(@"""ref""\s*:\s*""([^""]+)""");
    }
}
