/*
 * One speaker's turn in a conversation; Invoke runs its actions in list order against the given
 * DialogScene.
 */
using System.Collections.Generic;

namespace LevelEngine
{
    public class ConversationHandler
    {
        public string CharacterName;
        public string SpritePosition;
        public List<ConversationHandlerAction> Actions = new List<ConversationHandlerAction>();

        public ConversationHandler(string characterName, string text, string spritePosition, ConversationHandlerAction[] actions)
        {
            CharacterName = characterName;
            SpritePosition = spritePosition;
            Actions.AddRange(actions);
        }

        public void Invoke(DialogScene scene)
        {
            // Actions run one after another, and an exception from one stops the rest.
            foreach (ConversationHandlerAction action in Actions)
                action.Invoke(scene);
        }
    }
}
