/*
 * Carries a player id as a string, not as a Guid as in the other binding models, together with a
 * name.
 */
namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   public class PlayerCompletionBindingModel
   {
      #region Public Properties

      public String PlayerId { get; set; }
      public String Name { get; set; }

      #endregion // Public Properties
   }
}
