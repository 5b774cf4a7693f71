using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Combined trigger that counts one step when any one child is completed within an action.
    /// </summary>
    public class OneOfMany : ACombinedTrigger
    {
        public OneOfMany() { }

        public OneOfMany(byte id, int needed) : base(id, needed) { }

        public OneOfMany(byte id, int needed, List<AAchievementTrigger> triggers) : base(id, needed, triggers) { }

        public OneOfMany(OneOfMany other) : base(other) { }

        public override AAchievementTrigger GetCopy()
        {
            return new OneOfMany(this);
        }

        protected override bool CheckIfTriggered()
        {
            if (!Completed)
            {
                // With no children Any returns false, so an empty list never counts.
                return Triggers.Any(t => t.Completed);
            }

            return false;
        }

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();

            output.Append("Achieve ONE of the following");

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
