namespace Prosper {
    /// <summary>
    ///   The block list of SignupValidator: common passwords in lower case, most common first, so
    ///   the index of a match gives how weak the password is.
    /// </summary>
    public static class CommonPasswords {
        public static readonly string[] MOST_COMMON = {
            "123456", "password", "12345678", "qwerty", "123456789", "111111",
            "1234567", "sunshine", "qwerty123", "iloveyou", "princess", "password1",
            "123123", "football", "1234567890", "abc123",
            "monkey", "letmein", "dragon", "baseball", "welcome", "shadow",
            "master", "superman", "trustno1", "passw0rd", "starwars", "whatever",
            "qazwsx", "michael", "jennifer", "freedom", "charlie", "batman",
            "666666", "654321", "121212", "000000", "zaq12wsx", "asdfgh",
            "loveme", "access", "mustang", "flower", "hello123", "computer"
        };
    }
}
