/*
 * Counts down by frame time, and when the countdown reaches zero it removes every probe in
 * ProbeHandler that is no longer active, then restarts the countdown.
 */
using System.Linq;
using Prosper.ClientModel;
using Starborne.Commons.Entities.Detection;
using UnityEngine;

namespace Assets.Code.ClientModel
{
    public class ProbeDurationHandler : MonoBehaviour
    {
        /// <summary>
        /// Time.deltaTime is in seconds, so the interval is in seconds too: a sweep about every 5
        /// seconds.
        /// </summary>
        public float Interval = 5.0f;

        private float _countdown;

        void Start()
        {
            _countdown = this.Interval;
        }

        void Update()
        {
            if (this._countdown <= 0)
            {
                var expired = ProbeHandler.Instance.GetAll().Where(p => !p.IsActive()).ToArray();
                if (expired.Any())
                {
                    ProbeHandler.Instance.RemoveProbes(expired);
                }
                // The countdown restarts at the full interval and the sweep frame doesn't
                // subtract, so with Interval 5 a sweep comes about every 5 seconds plus one frame.
                this._countdown = this.Interval;
            }
            else
            {
                this._countdown -= Time.deltaTime;
            }
        }
    }
}
