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
        ServerIsFull
    }
 }
