/*
 * Reads one conversation handler action from compiled content. The content holds a name string
 * first, then an object array of parameters, and both are passed to the constructor.
 */
using Microsoft.Xna.Framework.Content;

namespace LevelEngine
{
    public class ConversationHandlerActionReader : ContentTypeReader<ConversationHandlerAction>
    {
        protected override ConversationHandlerAction Read(ContentReader input, ConversationHandlerAction existingInstance)
        {
            string name = input.ReadString();
            object[] param = input.ReadObject<object[]>();
            return new ConversationHandlerAction(name, param);
        }
    }
}
