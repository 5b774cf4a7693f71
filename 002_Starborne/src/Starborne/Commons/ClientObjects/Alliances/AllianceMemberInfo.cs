using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Managers;
using System;

namespace Starborne.Commons.ClientObjects.Alliances {
    /// <summary>
    /// Used to show alliance roster without false-positive DirtyComponents 
    /// </summary>
    [Serializable]
    public class AllianceMemberInfo: AObject
    {
        /// <summary>
        /// Player ID associated with this member
        /// </summary>
        public short PlayerId { get; set; }

        /// <summary>
        /// Stores last player login
        /// </summary>
        public DateTime LastLogin { get; set; }

        /// <summary>
        /// Stores last player logoff
        /// </summary>
        public DateTime LastLogOff { get; set; }

        /// <summary>
        /// Stores rank in current alliance
        /// </summary>
        public int PlayerRank { get; set; }

        /// <summary>
        /// Stores role id associated with alliance id
        /// </summary>
        public int PlayerRoleId { get; set; }

        /// <summary>
        /// Returns whether or not this person is online based on whether they logged in or logged off last
        /// </summary>
        public bool IsOnline()
        {
            // Equal timestamps, including two unset defaults, count as offline; only a login later
            // than the last logoff counts as online.
            return LastLogin > LastLogOff;
        }
    }
}
