/*
 * Byte-backed scale of how recently activity was seen, its values rising by twenty per step.
 */
namespace Prosper
{
   #region Using Directives

   #endregion // Using Directives

   public enum ActivityStatusType : byte
   {
      None = 0,
      Online = 20,
      Today = 40,
      Yesterday = 60,
      ThreeDaysAgo = 80,
      FourOrMoreDaysAgo = 100
   }
}
