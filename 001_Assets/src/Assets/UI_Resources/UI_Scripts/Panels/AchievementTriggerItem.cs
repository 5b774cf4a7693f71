/*
 * Shows one achievement trigger's text and its progress as "progress / needed", for example "3 /
 * 10", or "Completed" once the trigger is done.
 */
using Starborne.Achievements.Triggers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementTriggerItem : MonoBehaviour
    {
        public TextMeshProUGUI Description;
        public TextMeshProUGUI Progress;

        public void Display(AAchievementTrigger trigger)
        {
            Description.text = trigger.ToString();
            if (trigger.Completed)
            {
                Progress.text = "Completed";
                return;
            }
            Progress.text = string.Format("{0} / {1}", trigger.Progress, trigger.Needed);

        }
    }
}
