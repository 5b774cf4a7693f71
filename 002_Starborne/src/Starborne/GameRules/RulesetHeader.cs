using System;
using System.Collections.Generic;

using Starborne.Commons.Entities;
using Starborne.Commons.Managers;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.GameRules {
  /// <summary>
  ///   Contains all headers for named .json files of a single <see cref="_Branding_"/>.
  /// </summary>
  public class RulesetHeader : AEntity<int> {
    /// <summary>
    ///   Unique identifier of the <see cref="_Branding_"/> for whom the <see cref="Files"/> are specified.
    /// </summary>
    [BsonElement("_sId")]
    public Guid ServerId { get; private set; }

    /// <summary>
    ///   Collection of <see cref="JsonFileInfo"/> such that <see cref="JsonFileInfo.Type"/> is used as index.
    /// </summary>
    [BsonElement("_f"), BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfDocuments)]
    public Dictionary<JsonFileType, JsonFileInfo> Files { get; private set; }

    /// <summary>
    ///   Initializes a new instance of a RulesetHeader entity coordinating a <see cref="_Branding_"/> defined by the <paramref name="serverId"/>.
    /// </summary>
    /// <param name="serverId">Server-wide unique <see cref="Guid"/> identifying the <see cref="_Branding_"/>.</param>
    public RulesetHeader(Guid serverId) {
      // Files starts empty; entries are keyed by file type, so adding a second file of the same
      // type replaces nothing and throws with Add.
      ServerId = serverId;
      // Stored as an array of key/value documents in BSON, so the enum key need not be a string
      // field name.
      Files = new Dictionary<JsonFileType, JsonFileInfo>();
    }
  }
}
