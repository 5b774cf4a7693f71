using Prosper.Attributes.Effects.Context;

namespace Prosper.Attributes.RestrictionsConditions {
    /// <summary>
    /// A condition on a level: Type says how a level is compared with Level. Subclasses find the
    /// level in the context and pass it to IsLevelValid.
    /// </summary>
    public abstract class ALevelCondition : ICondition {
        public ConditionType Type { get; set; }
        public int Level { get; set; }

        public abstract bool IsValid(IContext context);

        /// <summary>
        /// Example: with Type GreaterOrEqual and Level 3, levels 3 and up pass.
        /// </summary>
        protected bool IsLevelValid(int level) {
            switch (Type) {
                case ConditionType.Equal:
                    return level == Level;
                case ConditionType.GreaterOrEqual:
                    return level >= Level;
                case ConditionType.LessOrEqual:
                    return level <= Level;
                case ConditionType.NotEqual:
                    return level != Level;
            }
            return false;
        }
    }
}
