/*
 * Reads a conversation handler from compiled content. The content holds three strings (cast, text,
 * trigger), then an action count, then that many actions. Each action is read with ReadObject,
 * which hands it to the type reader registered for ConversationHandlerAction.
 */
using Microsoft.Xna.Framework.Content;

namespace LevelEngine
{
    public class ConversationHandlerReader : ContentTypeReader<ConversationHandler>
    {
        protected override ConversationHandler Read(ContentReader input, ConversationHandler existingInstance)
        {
            string cast = input.ReadString();
            string text = input.ReadString();
            string trigger = input.ReadString();
            // The stream must hold exactly this many action objects next. A count of zero gives an
            // empty array.
            int numActions = input.ReadInt32();
            ConversationHandlerAction[] actionArray = new ConversationHandlerAction[numActions];
            for (int i = 0; i < numActions; i++)
            {
                actionArray[i] = input.ReadObject<ConversationHandlerAction>();
            }

            return new ConversationHandler(cast, text, trigger, actionArray);
        }
    }
}
