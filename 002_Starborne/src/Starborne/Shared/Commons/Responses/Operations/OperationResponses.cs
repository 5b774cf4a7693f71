/*
 * Operation replies. AOperationResponse reports its Code from the OperationCodeAttribute found on
 * the class and carries a ResponseCode and an optional debug message. The two concrete responses
 * each carry an asset-to-group avatar map and can invert it into groups of asset ids.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Commons;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Shared.Commons.Responses.Operations
{
    [OperationCode(OperationCode.RequestCurrentTime)]
    public abstract class AOperationResponse : AResponse<OperationCode, OperationCodeAttribute>
    {
        public ResponseCode ResponseCode { get; set; }
        public string DebugMessage { get; set; }

        public override OperationCode Code
        {
            // The attribute stores a byte, so casting back restores the OperationCode only for
            // values that fit in one byte.
            get { return (OperationCode) CodeAttribute.Code; }
        }

        protected AOperationResponse ()
        {
        }

        protected AOperationResponse ( ResponseCode responseCode )
        {
            ResponseCode = responseCode;
        }
    }

    [OperationCode(OperationCode.EnterGame)]
    public class EnterGameResponse : AOperationResponse
    {
        /// <summary>
        /// Marked optional, so the sector info may be left out of the serialized response.
        /// </summary>
        [DataMember( Code = 0, IsOptional = true )]
        public SectorInfo SectorInfo { get; set; }

        /// <summary>
        /// Helper property that maps Asset Ids (key) to Group Ids (value).
        /// </summary>
        [DataMember( Code = 21, IsOptional = true )]
        public Dictionary<string, string> AvatarGroupIdByAssetId { get; set; }

        public EnterGameResponse ()
        {
        }

        public EnterGameResponse ( ResponseCode responseCode ) : base( responseCode )
        {
        }

        /// <summary>
        /// Inverts the map. For example, {a1: g1, a2: g1, a3: g2} gives {g1: [a1, a2], g2: [a3]}. A
        /// null map makes the LINQ call throw.
        /// </summary>
        public Dictionary<string, string[]> GetAssetIdsByGroupId ()
        {
            return AvatarGroupIdByAssetId
                .Select( x => new { GroupId = x.Value, AssetId = x.Key } )
                .GroupBy( x => x.GroupId )
                .ToDictionary( x => x.Key, x => x.Select( y => y.AssetId ).ToArray() );
        }
    }

    [OperationCode(OperationCode.GetAvatarImagesPermitted)]
    public class GetAvatarImagesPermittedResponse : AOperationResponse
    {
        /// <summary>
        /// Helper property that maps Asset Ids (key) to Group Ids (value).
        /// </summary>
        [DataMember( Code = 21 )]
        public Dictionary<string, string> AvatarGroupIdByAssetId { get; set; }

        public GetAvatarImagesPermittedResponse ()
        {
        }

        public GetAvatarImagesPermittedResponse ( ResponseCode responseCode ) : base( responseCode )
        {
        }

        /// <summary>
        /// Same inversion as EnterGameResponse.GetAssetIdsByGroupId. A null map throws here as
        /// well.
        /// </summary>
        public Dictionary<string, string[]> GetAssetIdsByGroupId ()
        {
            return AvatarGroupIdByAssetId
                .Select( x => new { GroupId = x.Value, AssetId = x.Key } )
                .GroupBy( x => x.GroupId )
                .ToDictionary( x => x.Key, x => x.Select( y => y.AssetId ).ToArray() );
        }
    }
}
