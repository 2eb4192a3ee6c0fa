using System.Text.RegularExpressions;

namespace GalraRo.Core.Validators
{
    public static class EmailValidator
    {
        private static readonly Regex _formato = new Regex(@"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for a well-formed address (name@domain.tld, no spaces or separators).
        /// </summary>
        public static bool Validate(string email) => !string.IsNullOrWhiteSpace(email) && _formato.IsMatch(email.Trim());
    }
}
