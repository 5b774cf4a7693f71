/*
 * Shows a sector's summary in a text panel and binds an input field to its name. Display stores
 * the sector and fills both widgets; the end-edit listener added in Awake writes the typed name
 * back to that stored sector, so Display must run before the first edit.
 */
using System;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class SectorViewer : MonoBehaviour
    {
        private StartingSector _sector;

        [UsedImplicitly, SerializeField]
        private TextMeshProUGUI _details;

        [UsedImplicitly, SerializeField]
        private InputField _name;

        [UsedImplicitly]
        private void Awake()
        {
            _name.onEndEdit.AddListener(OnNameEdited);
        }

        public void Display(StartingSector sector)
        {
            _sector = sector;
            var builder = new StringBuilder();
            builder.AppendLine(UI_Resources.UI_Scripts.UI_Manager.Primary("Sector"));
            builder.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Id")}: {sector.ID}");
            builder.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Systems")}: {sector.GetSystems().Count()}");
            // Counts spawn locations across the sector's starting systems only; for example,
            // starting systems with 3 and 4 locations show 7.
            builder.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Spawn locations")}: {sector.GetStartingSystems().Sum(s => s.GetStartingLocations().Count())}");
            _details.text = builder.ToString();
            
            // A null name is replaced on the sector itself, so the model and the field hold the
            // same value.
            if(sector.Name == null)
                sector.Name = string.Empty;

            _name.text = sector.Name;
        }

        private void OnNameEdited(string name)
        {
            _sector.Name = name;
            // Zones are refreshed only for a sector that has a zone, meaning a ZoneId of 0 or
            // more.
            if(_sector.ZoneId > -1)
                SectorEditor.Instance.RefreshZones();
        }

    }
}
