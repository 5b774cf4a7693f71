/*
 * Achievement trigger counting chat messages. Every ChatAction adds progress until Completed,
 * whatever its channel or content, and ToString gives the goal text.
 */
using System;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Counts chat messages sent, on any channel.
    /// </summary>
    public class SendMessage : ASingleTrigger
    {
        public SendMessage()
        {
        }

        public SendMessage(SendMessage other) : base(other)
        {
        }

        public SendMessage(byte id, int needed) : base(id, needed)
        {
        }

        public override AAchievementTrigger GetCopy()
        {
            return new SendMessage(this);
        }

        public override bool Trigger(object context, Players.Profile.PlayerProfile profile)
        {
            if (!Completed)
            {
                var action = context as Actions.ChatAction;

                // The action's message is never examined, so private messages count here as well
                // as channel messages.
                if (action != null && true)
                {
                    AddProgress();
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Needed 1 gives "Send a chat" plus the inflected noun; Needed 50 gives "Send 50 chat"
            // plus it.
            string amount = Needed > 1 ? Needed.ToString() : "a";
            string messageWord = DravaRix.XString.Inflect("message", Needed);

            return String.Format("Send {0} chat {1}.", amount, messageWord);
        }
    }
}
