namespace Prosper {
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    using DravaRix;

    /// <summary>
    ///   Performs checks to see if the passed in username and passwords are valid
    /// </summary>
    public static class SignupValidator {
        #region Static Fields

        /// <summary>
        /// Accepts a local part that starts and ends with a letter or digit, one or more domain
        /// labels each ending in a dot, and a final alphabetic label of 2 to 9 letters.
        /// </summary>
        private static readonly Regex _CHECK_EMAIL = new Regex(@"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$");

        #endregion

        #region Methods

        /// <summary>
        ///   Checks a specified email.
        /// </summary>
        /// <param name="email">
        ///   The email.
        /// </param>
        /// <returns>
        /// An error message if an invalid email address format
        /// </returns>
        public static string CheckEmail(string email) {
            bool isValid = _CHECK_EMAIL.IsMatch(email);

            // Null means the address passed; any non-null string is the error to show.
            return isValid ? null : "Email malformed";
        }

        /// <summary>
        ///   Checks a password given a username
        /// </summary>
        /// <param name="password">
        ///   The password.
        /// </param>
        /// <param name="username">
        ///   The username.
        /// </param>
        /// <param name="type">
        ///   Type of error message
        /// </param>
        /// <returns>
        ///   Error string, if any; otherwise, null will be returned.
        /// </returns>
        public static string CheckPassword(string password, string username, out ValidatorMessageType type) {
            type = ValidatorMessageType.NoInputSpecified;
            // Lowercased first so the username, word and common-list checks below are all
            // case-insensitive.
            password = password.ToLower();

            int length = password.Length;

            // Empty input returns an empty string, not null, with type NoInputSpecified so callers
            // can tell "nothing typed" from "valid".
            if(length == 0) {
                return "";
            }

            type = ValidatorMessageType.Invalid;

            if(length < 6) {
                return "Password must be at least 6 character long";
            }

            // Skipped for an empty username, since every string contains the empty string.
            if(username.Length > 0 && password.Contains(username.ToLower())) {
                return password == username.ToLower() ? "Username cannot be used as password" : "Username cannot be used in password";
            }

            if (password.Contains("prosper")) {
                return "Password cannot contain the word 'prosper'";
            }

            if (password.Contains("solid") && password.Contains("cloud")) {
                return "Password cannot contain our company name";
            }

            // A password found in the common list gets a message scaled by its position: indexes
            // 0-5 and 6-15 are rejected, anything later is only a warning.
            int index = XArray.IndexOf(CommonPasswords.MOST_COMMON, password);

            // Passwords not in the list fall through to the sequence check, which sets type to
            // Valid when it finds nothing.
            if(index < 0) {
                return CheckSequence(password, out type);
            }

            if(index <= 5) {
                return "Password strength: none";
            }

            if(index <= 15) {
                return "Password strength: too low";
            }

            // The sequence check runs before the warning tiers so a listed sequence such as
            // "123456" stays Invalid instead of being downgraded to a warning.
            string check = CheckSequence(password, out type);
            if (check != null)
                return check;

            // From here on the password is accepted but flagged; e.g. index 50 warns "alarmingly
            // low", index 500 "severely low", index 2000 "low".
            type = ValidatorMessageType.Warning;

            if (index <= 100) {
                return "Password strength: alarmlingly low";
            }

            if(index <= 1000) {
                return "Password strength: severly low";
            }

            return "Password strength: low";
        }

        /// <summary>
        ///   Checks for sequences of numbers or letters like 123 or abc
        /// </summary>
        /// <param name="password">
        ///   The password.
        /// </param>
        /// <param name="type">
        ///   Type of validation failure
        /// </param>
        /// <returns>
        ///   Error string, if any; otherwise, null will be returned.
        /// </returns>
        private static string CheckSequence(string password, out ValidatorMessageType type) {
            type = ValidatorMessageType.Valid;
            // Relies on length of at least 2; CheckPassword only calls this after the 6-character
            // minimum.
            int length = password.Length - 1;
            // The step between the first two characters sets the pattern; a step of -1, 0 or 1
            // covers "cba", "aaaaaa" and "abc".
            int delta = password[1] - password[0];
            if (delta < -1 || delta > 1) {
                return null;
            }
            for (int i = 1; i < length; i++) {
                // Every later pair must repeat the same step; one break means no sequence, so the
                // password is valid.
                if (password[i + 1] - password[i] != delta) {
                    return null;
                }
            }
            type = ValidatorMessageType.Invalid;
            return "Password strength: too low";
        }

        #endregion
    }
}
