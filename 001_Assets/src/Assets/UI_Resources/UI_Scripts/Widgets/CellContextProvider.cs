/*
 * Groups serializable UnityEvents that each carry the target Cell for one cell drop-down action.
 */
using System;
using Prosper.Board;
using UnityEngine.Events;

namespace Assets.UI_Resources.UI_Scripts.Widgets {
    public class CellContextProvider {
        /// <summary>
        /// A concrete subclass lets Unity serialize the Cell-typed event in the inspector.
        /// </summary>
        [Serializable]
        public class CellDropDownEvent : UnityEvent<Cell> {

        }

        public CellDropDownEvent OnDeploy;
        public CellDropDownEvent OnAttack;
        public CellDropDownEvent OnRaid;
        public CellDropDownEvent OnCopyLink;
        public CellDropDownEvent OnOwnerProfile;
        public CellDropDownEvent OnViewEvent;
        public CellDropDownEvent OnCreateNPC;
        public CellDropDownEvent OnChangeToNPC;
        public CellDropDownEvent OnRemoveNPC;
        public CellDropDownEvent OnMessagePlayer;
    }
}
