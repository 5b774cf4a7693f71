/*
 * Alliance role persisted with short BSON element names, holding a permission map keyed by
 * AllianceMemberPermission. The constructor starts with empty strings and an empty map, so the
 * permission methods work on a new role without null checks. A permission absent from the map
 * counts as denied, the same as one stored as false.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Alliances;

namespace Starborne.Shared.Commons.Entities.Alliances
{
    public class AllianceRole : AObject
    {
        [BsonElement("id")]
        public int Id { get; set; }

        [BsonElement("n")]
        public string Name { get; set; }

        [BsonElement("d")]
        public string Description { get; set; }

        [BsonElement("perms")]
        public Dictionary<AllianceMemberPermission, bool> Permissions { get; set; }

        [BsonElement("rdOnly")]
        public bool ReadOnly { get; set; }

        public AllianceRole()
        {
            Name = string.Empty;
            Description = string.Empty;
            Permissions = new Dictionary<AllianceMemberPermission, bool>();
        }

        public bool HasPermission(AllianceMemberPermission permission)
        {
            // Checking ContainsKey first avoids the KeyNotFoundException that the indexer throws
            // for an absent permission.
            return Permissions.ContainsKey(permission) && Permissions[permission];
        }

        public void SetPermission(AllianceMemberPermission permission, bool value)
        {
            Permissions[permission] = value;
        }

        public IEnumerable<AllianceMemberPermission> GetPermissions()
        {
            // Only entries set to true are returned. For example, {A: true, B: false} yields [A],
            // and GetPermissionCount gives 1.
            return Permissions.Where(p => p.Value).Select(p => p.Key);
        }

        public int GetPermissionCount()
        {
            return Permissions.Values.Count(p => p);
        }
    }
}
