/*
 * Loads outpost recipes from a JSON text asset in Resources into Recipe arrays keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Prosper.Attributes.Materials
{
    public class RecipeLoader
    {
        private string _path;

        public RecipeLoader(string path)
        {
            _path = path;
        }

        public Dictionary<string, Recipe[]> LoadFromFile()
        {
            TextAsset textAsset = Resources.Load("Json/OutpostRecipes") as TextAsset;

            // If the asset can't be loaded as a TextAsset, textAsset is null and reading text
            // throws.
            return JsonConvert.DeserializeObject<Dictionary<string, Recipe[]>>(textAsset.text);
        }
    }
}
