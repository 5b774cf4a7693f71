/*
 * Base view for queue rows: a heading text and a progress bar.
 */
using Assets.Code.Components.Interface;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class QueueItem : ViewElement
    {
        public TextMeshProUGUI TopSectionText;

        public ProgressBar ProgressBar;
    }
}
