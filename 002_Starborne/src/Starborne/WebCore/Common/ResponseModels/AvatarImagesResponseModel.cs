/*
 * An array wrapper for avatar images, plus the item type holding an id, an asset id, a special
 * flag and an image URL.
 */
namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

    #endregion

    public class AvatarImagesResponseModel
    {
        public AvatarImageResponseModel[] AvatarImages { get; set; }
    }

    public class AvatarImageResponseModel
    {
        public Int32 Id { get; set; }
        public String AssetId { get; set; }
        public Boolean IsSpecial { get; set; }
        public String ImageUrl { get; set; }
    }
}
