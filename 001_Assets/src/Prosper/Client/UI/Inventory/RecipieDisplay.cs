/*
 * Fills a recipe panel with metal, gas and crystal amounts and a commodities list, showing each
 * resource row only when the recipe needs that resource. One overload prints bare amounts; the
 * other prints what a pool holds against what is needed, with the held amount in red when it is
 * short. Both overloads fill the commodities row through ParseMaterials, which reads owned counts
 * from the current player's inventory.
 */
using System.Text;
using UnityEngine;
using Prosper;
using Prosper.Localization;
using Prosper.Inventory;
using TMPro;
using Prosper.Attributes.Materials;
using DravaRix.UnityExtensions;

namespace Prosper.Client.UI.Inventory
{
    public class RecipieDisplay : MonoBehaviour
    {
        public GameObject MetalRoot;
        public TextMeshProUGUI MetalLabel;
        public GameObject GasRoot;
        public TextMeshProUGUI GasLabel;
        public GameObject CrystalRoot;
        public TextMeshProUGUI CrystalLabel;
        public GameObject CommoditiesRoot;
        public TextMeshProUGUI CommoditiesLabel;
		
        /// <summary>
        /// Parses the recipie and displays its contents.
        /// </summary>
        public void DisplayRecipe(Recipe r)
        {
            // hadRes records whether any resource row is shown; with an empty materials list it
            // decides whether the commodities row prints "None" or is hidden.
            bool hadRes = false;
            if(r.metals > 0)
            {
                MetalRoot.SetActive(true);
                hadRes = true;
                MetalLabel.text = r.metals.ToString();
            }
            else
                MetalRoot.SetActive(false);

            if (r.gas > 0)
            {
                GasRoot.SetActive(true);
                hadRes = true;
                GasLabel.text = r.gas.ToString();
            }
            else
                GasRoot.SetActive(false);

            if (r.crystals > 0)
            {
                CrystalRoot.SetActive(true);
                hadRes = true;
                CrystalLabel.text = r.crystals.ToString();
            }
            else
                CrystalRoot.SetActive(false);

            // Materials take the commodities row first; "None" appears only when the recipe needs
            // neither materials nor resources.
            if (r.materials.Count > 0)
            {
                CommoditiesRoot.SetActive(true);
                CommoditiesLabel.text = ParseMaterials(r);
            }
            else if(!hadRes)
            {
                CommoditiesRoot.SetActive(true);
                CommoditiesLabel.text = "None";
            }
            else
            {
                CommoditiesRoot.SetActive(false);

            }
        }

		/// <summary>
		/// Parses the recipie and displays its contents.
		/// </summary>
		public void DisplayRecipe(Recipe r, DynamicResource pool)
		{

            // Pool amounts are truncated to int for display, but the comparison uses the value
            // before truncation: a pool of 12.9 metals against a need of 20 shows "12 / 20" with
            // the 12 in red.
            bool hadRes = false;
			if (r.metals > 0)
			{
				hadRes = true;
				MetalRoot.SetActive(true);
                StringBuilder sb = new StringBuilder();
                if(pool.Metals < r.metals)
                {
                    sb.AppendWithColor(Color.red, ((int)pool.Metals).ToString());
                }
                else
                {
                    sb.Append(((int)pool.Metals).ToString());
                }
                sb.Append(" / ").Append(r.metals);
				MetalLabel.text = sb.ToString();
			}
			else
				MetalRoot.SetActive(false);

			if (r.gas > 0)
			{
				hadRes = true;
				GasRoot.SetActive(true);
				StringBuilder sb = new StringBuilder();
                if (pool.Gases < r.gas)
				{
                    sb.AppendWithColor(Color.red, ((int)pool.Gases).ToString());
				}
				else
				{
                    sb.Append(((int)pool.Gases).ToString());
				}
				sb.Append(" / ").Append(r.gas);
				GasLabel.text = sb.ToString();
			}
			else
				GasRoot.SetActive(false);

			if (r.crystals > 0)
			{
				hadRes = true;
				CrystalRoot.SetActive(true);
				StringBuilder sb = new StringBuilder();
                if (pool.Crystals < r.crystals)
				{
                    sb.AppendWithColor(Color.red, ((int)pool.Crystals).ToString());
				}
				else
				{
                    sb.Append(((int)pool.Crystals).ToString());
				}
				sb.Append(" / ").Append(r.crystals);
				CrystalLabel.text = sb.ToString();
			}
			else
				CrystalRoot.SetActive(false);

			if (r.materials.Count > 0)
			{
				CommoditiesRoot.SetActive(true);
				CommoditiesLabel.text = ParseMaterials(r);
			}
			else if (!hadRes)
			{
				CommoditiesRoot.SetActive(true);
				CommoditiesLabel.text = "None";
			}
			else
			{
				CommoditiesRoot.SetActive(false);

			}
		}

		/// <summary>
		/// Writes one line per material: the owned count from the inventory, a slash, the required
		/// amount, a tab, and the localized card name with a trailing period. The count is red when
		/// fewer are owned than required, and lines are separated by newlines, with none after the
		/// last.
		/// </summary>
		private string ParseMaterials(Recipe r)
        {
            CardInventory inventory = Player.Me.Inventory;
            var dict = r.GetDictionary();
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach(Prosper.Attributes.Materials.Material m in r.materials)
            {
                if (first)
                    first = false;
                else
                    sb.AppendLine();

                int resource = inventory.GetCardCount(m.id);
                if (resource < m.amount)
                {
                    sb.AppendWithColor(Color.red, resource.ToString());
                }
                else
                {
                    sb.Append(resource.ToString());
                }
                sb.Append("/").Append(m.amount.ToString()).Append(string.Format("\t{0}.", Localize.Card(m.Card).Name));
            }

            return sb.ToString();
        }
    }
}
