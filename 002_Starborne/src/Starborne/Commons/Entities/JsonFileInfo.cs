/*
 * Records a JSON file's type, remote URL and hash under short element names. All three are set
 * once by the constructor and have private setters.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Managers;

namespace Starborne.Commons.Entities
{
    public class JsonFileInfo
    {
        [BsonElement("_t")]
        public JsonFileType FileType { get; private set; }
        
        [BsonElement("_url")]
        public string RemoteUrl { get; private set; }
        
        [BsonElement("_h")]
        public string Hash { get; private set; }

        public JsonFileInfo(JsonFileType fileType, string remoteUrl, string hash)
        {
            FileType = fileType;
            RemoteUrl = remoteUrl;
            Hash = hash;
        }
    }
}
