/*
 * Fills three labels with the reward's minimum metal, gas and crystal amounts, each followed by
 * "or more"; the labels must be assigned before Setup runs.
 */
using UnityEngine;
using Prosper.GameEvents;
using TMPro;
namespace Assets.Code.Components.UI.GameEvent_Window
{
    public class ResourceRangeRewardItem : MonoBehaviour
    {
        public TextMeshProUGUI MetalValue;
        public TextMeshProUGUI GasValue;
        public TextMeshProUGUI CrystalValue;

        public void Setup(ResourceRangeReward reward)
        {
            MetalValue.text = reward.MinMetals + " or more";
            GasValue.text = reward.MinGases + " or more";
            CrystalValue.text = reward.MinCrystals + " or more";
        }
    }
}
