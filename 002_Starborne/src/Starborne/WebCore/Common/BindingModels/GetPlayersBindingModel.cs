/*
 * Paging, sorting and search request for a player list. A fresh instance asks for the first page
 * of 200 players, sorted ascending by email address.
 */
namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   public class GetPlayersBindingModel
   {
      #region Public Constructors

      public GetPlayersBindingModel()
      {
         // Pages are numbered from 1, not 0.
         Page = 1; // First page is default.
         ItemsPerPage = 200;
         SortedBy = PlayerProperty.EmailAddress;
         IsSortedAscending = true;
      }

      #endregion Public Constructors

      #region Public Properties

      public Int32 Page { get; set; }
      public Int32 ItemsPerPage { get; set; }
      public PlayerProperty SortedBy { get; set; }
      public Boolean IsSortedAscending { get; set; }
      /// <summary>
      /// SearchString gets no default and stays null unless the caller sets it.
      /// </summary>
      public String SearchString { get; set; }

      #endregion Public Properties
   }
}
