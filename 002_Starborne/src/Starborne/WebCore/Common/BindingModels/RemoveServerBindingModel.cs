namespace Starborne.WebCore.Common.BindingModels
{
    #region Using Directives

    using System;
    using System.ComponentModel.DataAnnotations;

    #endregion

    /// <summary>
    /// Used to remove a server from the master server server-list.
    /// </summary>
    public class RemoveServerBindingModel
    {
        #region Public Properties

        /// <summary>
        /// The unique identifier for the server assigned to it each time it registers (launchers)
        /// </summary>
        [Required]
        public Guid ServerId { get; set; }

        #endregion
    }
}
