/*
 * Shows one achievement category entry: a name label, a "completed/total" progress label and a
 * toggle. Every Setup overload clears the progress text and only SetProgress fills it, so the
 * three-argument Setup must call the one-argument form before SetProgress, or the progress would
 * be wiped.
 */
using Assets.Code.Components.Interface;
using Starborne.Achievements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AchievementCategoryItem : ViewElement
    {
        public TextMeshProUGUI CategoryName;
        public TextMeshProUGUI CategoryProgressNumber;
        public ToggleCustom Toggle;

        public AchievementCategory Category;
        /// <summary>
        /// Set only by the string overload, which leaves Category unchanged.
        /// </summary>
        public bool IsFakeItem { get; private set; }

        public void Setup(string categoryName, bool isFakeItem)
        {
            CategoryName.text = categoryName;
            IsFakeItem = isFakeItem;
            CategoryProgressNumber.text = string.Empty;
        }

        public void Setup(AchievementCategory category)
        {
            Category = category;
            CategoryName.text = category.ToString();
            CategoryProgressNumber.text = string.Empty;
        }

        public void Setup(AchievementCategory category, int totalCompleted, int totalInCategory)
        {
            Setup(category);
            SetProgress(totalCompleted, totalInCategory);
        }

        public void SetProgress(int totalCompleted, int totalInCategory)
        {
            // Example: 3 of 10 completed shows "3/10".
            CategoryProgressNumber.text = string.Format("{0}/{1}", totalCompleted, totalInCategory);
        }
    }
}
