/*
 * Fills ActiveOutpostPanel from an outpost. It writes the name, a primary-styled block with the
 * level, supplying station and owner, a status line styled negative or positive according to
 * IsOperational, and the upkeep followed by a labor icon.
 */
using Prosper.Localization;
using Starborne.Client.Handlers;
using System.Linq;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ActiveOutpostPanelPresenter : Presenter<ActiveOutpostPanel>
    {
        public void Setup(Prosper.Entities.Outposts.Outpost outpost)
        {
            View.OutpostNameLabel.text = outpost.Name;

            string color = "<style=\"primary\">",
            finishLineColor = "</style>";

            View.OutpostExtraInfoLabel.text = string.Format(color + "Level {0}\nSupplied by {1}\nOwned by {2}" + finishLineColor, outpost.Level, outpost.Station.Name, outpost.Owner.Name);

            string operationalString = !outpost.IsOperational ? string.Concat("<style=\"negative\">", outpost.State, finishLineColor) : string.Concat("<style=\"positive\">", outpost.State, finishLineColor);

            // The format arguments are out of order on purpose: {1} opens the style and {2} closes
            // it, giving <style="primary">Status: </style> followed by the styled state.
            View.OperationalLabel.text = string.Format("{1}Status: {2}{0}", operationalString, color, finishLineColor);

            View.OutpostUpkeepLabel.text = string.Format("{1}Upkeep:{2} {3} {0}", outpost.Upkeep, color, finishLineColor, "<sprite=\"ResIcons\" name=\"Labor\">");
        }
    }
}
