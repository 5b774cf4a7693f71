/*
 * Describes one user for listings. It holds the identity, confirmation state, roles, pack count,
 * accepted EULA, inventory and lockout end. Each property carries a System.ComponentModel
 * DisplayName, which supplies a human-readable label wherever those attributes are read, such as
 * generated table headers.
 */
namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;
   using System.Collections.Generic;
   using System.ComponentModel;

   #endregion

   /// <summary>
   /// This response model is used to return information about users searched.
   /// </summary>
   public class UserResponseModel
   {
      #region Public Properties

      [DisplayName("Identification number")]
      public Guid Id { get; set; }

      [DisplayName("Name")]
      public String Name { get; set; }

      [DisplayName("Email")]
      public String Email { get; set; }

      [DisplayName("Email confirmed")]
      public Boolean IsConfirmed { get; set; }

      [DisplayName("Roles")]
      public ICollection<RoleType> Roles { get; set; }

      [DisplayName("Packs owned")]
      public Int32 PackAmount { get; set; }

      /// <summary>
      /// Nullable, so a user record can carry no accepted EULA id.
      /// </summary>
      [DisplayName("EULA accepted")]
      public Int32? AcceptedEulaId { get; set; }

      /// <summary>
      /// Keyed by a string id with an integer value per entry.
      /// </summary>
      [DisplayName("Inventory")]
      public IDictionary<String, Int32> InventoryById { get; set; }

      /// <summary>
      /// Nullable; it holds a value only when a lockout end time is recorded.
      /// </summary>
      [DisplayName("Locked out")]
      public DateTime? TimeLockoutEnds { get; set; }

      #endregion
   }
}
