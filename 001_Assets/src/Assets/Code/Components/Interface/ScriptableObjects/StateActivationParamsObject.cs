/*
 * Asset holding a default state and per-layer mode lists. StateActivation reads it in place of its
 * own inspector lists when its override toggle is on and this asset is assigned.
 */
using System.Collections.Generic;
using DravaRix;
using Assets.Code.Components.Interface;
using UnityEngine;

namespace Assets.Code.Components.Interface.ScriptableObjects
{
    [CreateAssetMenu(fileName = "StateActivationParams", menuName = "StateActivationParams", order = 0)]
    public class StateActivationParamsObject : ScriptableObject
    {
        public bool DefaultState;

        [Space(10)]
        [Separator("States")]
        public List<DiplayStateActivationConfig> StatesConfig = new List<DiplayStateActivationConfig>();
    }
}
