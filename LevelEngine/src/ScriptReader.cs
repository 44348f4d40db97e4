/*
 * Reads a script from compiled content as a conversation count followed by that many
 * conversations. Each conversation is read through ReadObject, and the resulting array is wrapped
 * in a Script.
 */
using Microsoft.Xna.Framework.Content;

namespace LevelEngine
{
    public class ScriptReader : ContentTypeReader<Script>
    {
        protected override Script Read(ContentReader input, Script existingInstance)
        {
            int numConvos = input.ReadInt32();
            Conversation[] convoArray = new Conversation[numConvos];
            for (int i = 0; i < numConvos; i++)
            {
                convoArray[i] = input.ReadObject<Conversation>();
            }

            return new Script(convoArray);
        }
    }
}
