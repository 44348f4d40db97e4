/*
 * Turns a line-based .script text file into a tree of build-time objects (script, conversations,
 * handlers, actions) and writes that tree into compiled content. The importer tracks the most
 * recently opened conversation and handler, and attaches each keyword line to them. The writers
 * then serialize from the top down. Each nested object goes through WriteObject, which hands it to
 * the writer registered for its type. GetRuntimeReader and GetRuntimeType name the runtime classes
 * by assembly-qualified string, so the readers named there have to read fields in exactly the
 * order they are written here.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace LevelEngine.Pipeline
{
    /// <summary>
    /// Root of the imported tree; conversations stay in the order they appear in the file.
    /// </summary>
    public class ScriptContent
    {
        public List<ConversationContent> Conversations = new List<ConversationContent>();
    }

    public class ConversationContent
    {
        /// <summary>
        /// Name is the rest of the conversation line after the keyword; IniTrigger starts as an
        /// empty string until an iniTrigger line sets it.
        /// </summary>
        public string Name, IniTrigger;
        public List<ConversationHandlerContent> Handlers = new List<ConversationHandlerContent>();
    }

    public class ConversationHandlerContent
    {
        /// <summary>
        /// Text and Trigger start empty when the handler line is read; Cast is the rest of that
        /// handler line.
        /// </summary>
        public string Cast, Text, Trigger;
        public List<ConversationHandlerActionContent> Actions = new List<ConversationHandlerActionContent>();
    }

    public class ConversationHandlerActionContent
    {
        public string Name;
        /// <summary>
        /// The importer fills this only with strings, but it is typed object[] and written whole
        /// through WriteObject.
        /// </summary>
        public object[] Param;
    }

    // One "key value" per line: conversation, iniTrigger, handler (cast), text, trigger, action (name then string params).
    [ContentImporter(".script", DisplayName = "Script Importer", DefaultProcessor = "PassThroughProcessor")]
    public class ScriptImporter : ContentImporter<ScriptContent>
    {
        /// <summary>
        /// Reads the file once, top to bottom, and returns the finished tree; nothing is validated
        /// beyond matching the keywords.
        /// </summary>
        public override ScriptContent Import(string filename, ContentImporterContext context)
        {
            ScriptContent script = new ScriptContent();
            // Both stay null until their keyword appears. An iniTrigger or handler line must
            // follow a conversation line, and text, trigger and action lines must follow a handler
            // line, or the null dereference throws and the import fails.
            ConversationContent convo = null;
            ConversationHandlerContent handler = null;
            foreach (string line in File.ReadAllLines(filename))
            {
                // Splits only at the first space, so the value keeps its inner spaces: "text Hello
                // there" gives key "text" and value "Hello there".
                string[] parts = line.Trim().Split(' ', 2);
                // A keyword with nothing after it gets an empty value rather than failing.
                string value = parts.Length > 1 ? parts[1] : "";
                // Keys are matched case-sensitively; blank lines and unknown keys match no case
                // and are skipped.
                switch (parts[0])
                {
                    case "conversation":
                        convo = new ConversationContent { Name = value, IniTrigger = "" };
                        script.Conversations.Add(convo);
                        break;
                    case "iniTrigger":
                        convo.IniTrigger = value;
                        break;
                    case "handler":
                        handler = new ConversationHandlerContent { Cast = value, Text = "", Trigger = "" };
                        convo.Handlers.Add(handler);
                        break;
                    case "text":
                        handler.Text = value;
                        break;
                    case "trigger":
                        handler.Trigger = value;
                        break;
                    case "action":
                        // The first word is the method name and the rest are string parameters:
                        // "action setFlag door open" gives Name "setFlag" and Param ["door",
                        // "open"]. Doubled spaces produce empty-string parameters.
                        string[] words = value.Split(' ');
                        // Words.Length is at least 1, because Split always returns one element, so
                        // this never goes negative; "action" alone gives Name "" and an empty
                        // Param.
                        object[] param = new object[words.Length - 1];
                        for (int i = 1; i < words.Length; i++)
                            param[i - 1] = words[i];
                        handler.Actions.Add(new ConversationHandlerActionContent { Name = words[0], Param = param });
                        break;
                }
            }
            return script;
        }
    }

    [ContentTypeWriter]
    public class ScriptWriter : ContentTypeWriter<ScriptContent>
    {
        protected override void Write(ContentWriter output, ScriptContent value)
        {
            // The count goes first so the reader knows how many conversation objects follow.
            output.Write(value.Conversations.Count);
            foreach (ConversationContent convo in value.Conversations)
                output.WriteObject(convo);
        }

        /// <summary>
        /// Assembly-qualified names of the runtime reader and type; a rename on the runtime side
        /// must be mirrored here.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform) { return "LevelEngine.ScriptReader, LevelEngine"; }
        public override string GetRuntimeType(TargetPlatform targetPlatform) { return "LevelEngine.Script, LevelEngine"; }
    }

    [ContentTypeWriter]
    public class ConversationWriter : ContentTypeWriter<ConversationContent>
    {
        protected override void Write(ContentWriter output, ConversationContent value)
        {
            // Field order is Name, IniTrigger, handler count, then the handlers.
            output.Write(value.Name);
            output.Write(value.IniTrigger);
            output.Write(value.Handlers.Count);
            foreach (ConversationHandlerContent handler in value.Handlers)
                output.WriteObject(handler);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform) { return "LevelEngine.ConversationReader, LevelEngine"; }
        public override string GetRuntimeType(TargetPlatform targetPlatform) { return "LevelEngine.Conversation, LevelEngine"; }
    }

    [ContentTypeWriter]
    public class ConversationHandlerWriter : ContentTypeWriter<ConversationHandlerContent>
    {
        protected override void Write(ContentWriter output, ConversationHandlerContent value)
        {
            // Field order is Cast, Text, Trigger, action count, then the actions.
            output.Write(value.Cast);
            output.Write(value.Text);
            output.Write(value.Trigger);
            output.Write(value.Actions.Count);
            foreach (ConversationHandlerActionContent action in value.Actions)
                output.WriteObject(action);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform) { return "LevelEngine.ConversationHandlerReader, LevelEngine"; }
        public override string GetRuntimeType(TargetPlatform targetPlatform) { return "LevelEngine.ConversationHandler, LevelEngine"; }
    }

    [ContentTypeWriter]
    public class ConversationHandlerActionWriter : ContentTypeWriter<ConversationHandlerActionContent>
    {
        protected override void Write(ContentWriter output, ConversationHandlerActionContent value)
        {
            output.Write(value.Name);
            // Unlike the lists above, the parameter array is passed whole to WriteObject rather
            // than written as a count plus items.
            output.WriteObject(value.Param);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform) { return "LevelEngine.ConversationHandlerActionReader, LevelEngine"; }
        public override string GetRuntimeType(TargetPlatform targetPlatform) { return "LevelEngine.ConversationHandlerAction, LevelEngine"; }
    }
}
