/*
 * Combined trigger whose inner condition is met when every child trigger is complete. Counting,
 * completion and child resets come from ACombinedTrigger.Trigger, which resets the children after
 * any call that leaves this trigger incomplete. As a result, all children have to complete during
 * the same Trigger call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Starborne.Achievements.Triggers
{
    public class AllOrNothing : ACombinedTrigger
    {
        public AllOrNothing() { }

        public AllOrNothing(byte id, int needed) : base(id, needed) { }

        public AllOrNothing(byte id, int needed, List<AAchievementTrigger> triggers) : base(id, needed, triggers) { }

        public AllOrNothing(AllOrNothing other) : base(other) { }

        public override AAchievementTrigger GetCopy()
        {
            return new AllOrNothing(this);
        }

        protected override bool CheckIfTriggered()
        {
            if (!Completed)
            {
                // All returns true for an empty list, so with no children every call counts toward
                // Needed.
                return Triggers.All(t => t.Completed);
            }

            return false;
        }

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();

            output.Append("Achieve ALL of the following");

            // Needed 3 gives "Achieve ALL of the following 3 times:", and each child's ToString
            // then follows on its own line.
            if (Needed > 1)
            {
                output.Append(" ").Append(Needed).Append(" times:");
            }
            else
            {
                output.Append(":");
            }

            foreach (AAchievementTrigger trigger in Triggers)
            {
                output.AppendLine();
                output.Append(trigger);
            }

            return output.ToString();
        }
    }
}
