using System.Collections.Generic;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Filters {

    
    
    /// <summary>
    /// Generic abstract class which implements functionality of filtering IEnumerables.
    /// </summary>
	public abstract class AStringFilter <T> {
		
		/// <summary>
		/// Returns the items that match filterString.
		/// </summary>
		public abstract IEnumerable<T> FilterByString (IEnumerable<T> items, string filterString);

        
        
	}
}
