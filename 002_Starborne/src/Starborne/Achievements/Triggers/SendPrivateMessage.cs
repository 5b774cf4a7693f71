/*
 * Achievement trigger counting private chat messages. A ChatAction adds progress only when it
 * carries a message whose Type is PlayerMessageType.Private, and only until the trigger is
 * Completed.
 */
using System;
using Prosper.Messages;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts private chat messages sent to another player.
    /// </summary>
    public class SendPrivateMessage : ASingleTrigger
    {
        public SendPrivateMessage()
        {
        }

        public SendPrivateMessage(SendPrivateMessage other) : base(other)
        {
        }

        public SendPrivateMessage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new SendPrivateMessage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ChatAction;

                // Message is checked for null before its Type is read, so a ChatAction without a
                // message returns false instead of throwing.
                if (action != null && action.Message != null && action.Message.Type == PlayerMessageType.Private)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives "Send a private" with the inflected noun; Needed 10 gives "Send 10
            // private" with it.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string messageWord = DravaRix.XString.Inflect("message", Needed);

            return String.Format("Send {0} private {1}.", amount, messageWord);
        }
    }
}
