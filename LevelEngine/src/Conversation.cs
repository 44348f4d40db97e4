/*
 * Runtime conversation holding a name, text and an ordered handler list copied from the given
 * array.
 */
using System.Collections.Generic;

namespace LevelEngine
{
    public class Conversation
    {
        public string Name;
        public string Text;
        public List<ConversationHandler> Handlers = new List<ConversationHandler>();

        public Conversation(string name, string text, ConversationHandler[] handlers)
        {
            Name = name;
            Text = text;
            // A null array makes AddRange throw ArgumentNullException.
            Handlers.AddRange(handlers);
        }
    }
}
