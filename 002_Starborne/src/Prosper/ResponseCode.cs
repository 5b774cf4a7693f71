namespace Prosper {
    /// <summary>
    /// Sent as a short. OK is 0, and every other value means the request was not fulfilled as
    /// asked.
    /// </summary>
    public enum ResponseCode : short {
        OK = 0,
        Failure = 1,
        PlayerHasNotJoined = 2,
        Display_name_is_taken = 3,
        Display_name_invalid_length = 4,
        Display_picture_invalid = 5,
        TempUnavailable=6,
        PlayerHasNotChosenStartingLocation =7,
        /// <summary>
        /// Implicit values continue from 7: NotProcessed is 8, ClientIsOutOfDate 9 and ServerIsFull
        /// 10.
        /// </summary>
        NotProcessed,
        ClientIsOutOfDate,
        ServerIsFull,

        /// <summary>
        /// Codes the client handles that had no value yet: every station of the account is gone,
        /// and an operation refused for now (joining or leaving alliances is disabled).
        /// </summary>
        AccountNeedsReset,
        OperationDenied,

        /// <summary>
        /// The client's other names for the codes above.
        /// </summary>
        Ok = OK,
        Success = OK,
        Outdated = ClientIsOutOfDate,
        OlderVersion = ClientIsOutOfDate,
        CreatePlayer = PlayerHasNotChosenStartingLocation,
        PlayerNameTaken = Display_name_is_taken,
        HOLD = OperationDenied
    }
 }
