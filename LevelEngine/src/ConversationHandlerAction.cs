/*
 * Looks up a public DialogScene method by name once, at construction, and calls it on a given
 * scene with the stored arguments each time Invoke runs.
 */
using System.Reflection;

namespace LevelEngine
{
    public class ConversationHandlerAction
    {
        MethodInfo method;
        object[] parameters;

        public ConversationHandlerAction(string methodName, object[] parameters)
        {
            // GetMethod(string) finds only public methods and returns null when there is no match,
            // which makes Invoke throw; overloaded names throw AmbiguousMatchException.
            method = typeof(DialogScene).GetMethod(methodName);
            this.parameters = parameters;
        }

        public void Invoke(DialogScene scene)
        {
            // The stored arguments must match the method's parameter count and types, or
            // reflection throws.
            method.Invoke(scene, parameters);
        }
    }
}
