/*
 * Holds conversations keyed by their Name and returns them by name through the indexer; a
 * duplicate name makes the constructor throw.
 */
using System.Collections.Generic;

namespace LevelEngine
{
    public class Script
    {
        Dictionary<string, Conversation> conversations = new Dictionary<string, Conversation>();

        public Script(Conversation[] conversations)
        {
            foreach (Conversation c in conversations)
                this.conversations.Add(c.Name, c);
        }

        public Conversation this[string name]
        {
            get { return conversations[name]; }
        }
    }
}
