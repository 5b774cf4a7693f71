namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;
   using System.Collections.Generic;
   using Starborne.WebCore.Common.BindingModels;

   #endregion

   /// <summary>
   /// This treeview-model describes players navigating through the webportal
   /// </summary>
   public class PlayersResponseModel
   {
      #region Public Properties

      /// <summary>
      /// The list of players on the current page.
      /// </summary>
      public ICollection<UserResponseModel> Users { get; set; }

      /// <summary>
      /// Which page are we on?
      /// </summary>
      public Int32 Page { get; set; }

      /// <summary>
      /// What is the total amount of pages
      /// </summary>
      public Int32 PagesTotal { get; set; }

      /// <summary>
      /// What property are we currently sorting by.
      /// </summary>
      public PlayerProperty SortedBy { get; set; }

      /// <summary>
      /// Are we currently sorting the data ascending.
      /// </summary>
      public Boolean IsSortedAscending { get; set; }

      /// <summary>
      /// Are the players being filtered on a search term.
      /// </summary>
      public String SearchString { get; set; }

      #endregion
   }
}
