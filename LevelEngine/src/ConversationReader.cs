/*
 * Reads a conversation from compiled content. The content holds its name, its initial trigger
 * string, then a handler count followed by that many handlers. Each handler is read with
 * ReadObject through the handler type reader.
 */
using Microsoft.Xna.Framework.Content;

namespace LevelEngine
{
    public class ConversationReader : ContentTypeReader<Conversation>
    {
        protected override Conversation Read(ContentReader input, Conversation existingInstance)
        {
            string name = input.ReadString();
            string iniTrigger = input.ReadString();

            int numHandlers = input.ReadInt32();
            ConversationHandler[] handlerArray = new ConversationHandler[numHandlers];
            for (int i = 0; i < numHandlers; i++)
            {
                handlerArray[i] = input.ReadObject<ConversationHandler>();
            }

            return new Conversation(name, iniTrigger, handlerArray);
        }
    }
}
