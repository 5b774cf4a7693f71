/*
 * Checks names and texts against length limits, with extra character rules for display and station
 * names; each method returns false at the first rule that fails. Lengths count UTF-16 code units
 * via string.Length, and a null argument throws NullReferenceException rather than returning
 * false.
 */
using System.Text.RegularExpressions;

namespace Prosper {
    public class StringValidationRules {

        public const int MIN_DISPLAY_NAME_LENGTH = 3;
        public const int MAX_DISPLAY_NAME_LENGTH = 32;

        public const int MIN_FLEET_NAME_LENGTH = 3;
        public const int MAX_FLEET_NAME_LENGTH = 32;

        public const int MIN_STATION_NAME_LENGTH = 3;
        public const int MAX_STATION_NAME_LENGTH = 24;

        public const int MIN_ALLIANCE_NAME = 3;
        public const int MAX_ALLIANCE_NAME = 24;

        public const int MIN_ALLIANCE_DESCRIPTION = 0;
        public const int MAX_ALLIANCE_DESCRIPTION = 512;

        public const int MIN_ALLIANCE_MOTD = 0;
        public const int MAX_ALLIANCE_MOTD = 512;

        public const int MIN_ALLIANCE_ROLE_NAME = 1;
        public const int MAX_ALLIANCE_ROLE_NAME = 24;

        public static bool DisplayNameIsValid(string displayName) {

            if (displayName.Length < MIN_DISPLAY_NAME_LENGTH || displayName.Length > MAX_DISPLAY_NAME_LENGTH)
                return false;

            // \s already matches spaces, tabs and newlines, so any whitespace character at all
            // rejects the name.
            if (Regex.IsMatch(displayName, @"(\s|\t|\n)+", RegexOptions.Multiline))
                return false;

            // Lowercases first, so names such as AdminX or ADMIN123 are rejected; ToLower uses the
            // current culture.
            if (displayName.ToLower().StartsWith("admin"))
                return false;

            return true;
        }

        public static bool FleetNameIsValid(string fleetName) {

            if (fleetName.Length < MIN_FLEET_NAME_LENGTH || fleetName.Length > MAX_FLEET_NAME_LENGTH)
                return false;

            return true;
        }

        public static bool StationNameIsValid(string stationName) {

            if (stationName.Length < MIN_STATION_NAME_LENGTH || stationName.Length > MAX_STATION_NAME_LENGTH)
                return false;

            // Only the space character is checked at the ends; a leading tab is caught by the
            // pattern below instead.
            if (stationName.StartsWith(" ") || stationName.EndsWith(" "))
                return false;

            // Allows single inner spaces but rejects two whitespace characters in a row, a tab or
            // a newline, so Alpha Base passes and Alpha  Base fails.
            if (Regex.IsMatch(stationName, @"(\s\s|\t|\n)+", RegexOptions.Multiline))
                return false;

            return true;
        }

        public static bool AllianceNameIsValid(string allianceName) {

            if (allianceName.Length < MIN_ALLIANCE_NAME || allianceName.Length > MAX_ALLIANCE_NAME)
                return false;

            return true;
        }

        public static bool AllianceDescriptionIsvalid(string allianceDescription) {

            // The minimum is 0, so only the 512 limit can reject a description, and an empty one
            // passes.
            if (allianceDescription.Length < MIN_ALLIANCE_DESCRIPTION || allianceDescription.Length > MAX_ALLIANCE_DESCRIPTION)
                return false;

            return true;
        }

        public static bool AllianceMotdIsvalid(string allianceMotd) {

            if (allianceMotd.Length < MIN_ALLIANCE_MOTD || allianceMotd.Length > MAX_ALLIANCE_MOTD)
                return false;

            return true;
        }

        public static bool AllianceRoleNameLengthIsValid(string roleName) {

            if (roleName.Length < MIN_ALLIANCE_ROLE_NAME || roleName.Length > MAX_ALLIANCE_ROLE_NAME)
                return false;

            return true;
        }
    }
}
