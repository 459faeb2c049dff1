using System.Collections.Generic;
using System.IO;
using RMA.Rhino;

namespace Weaverbird.Experience
{
    /// <summary>
    /// What the commands tell the user: each message is one line, written to every console added
    /// (the standard output and the host's command line). The messages that end a command return
    /// the command result that goes with them.
    /// </summary>
    public static class WbPrompt
    {
        private static readonly List<TextWriter> consoles = new List<TextWriter>();

        /// <summary>
        /// A console added twice still gets each line once.
        /// </summary>
        public static void AddConsole(TextWriter console)
        {
            lock (consoles)
            {
                if (!consoles.Contains(console))
                {
                    consoles.Add(console);
                }
            }
        }

        /// <summary>
        /// The parts are joined as they are: "Replaced ", "one mesh" gives "Replaced one mesh".
        /// </summary>
        public static void Comment(params string[] parts)
        {
            Write(string.Concat(parts));
        }

        /// <summary>
        /// "wbLoop cancelled: no mesh selected."
        /// </summary>
        public static IRhinoCommand.result Cancel(string command, params string[] reasons)
        {
            Write(command + " cancelled" + (reasons.Length > 0 ? ": " + string.Concat(reasons) : string.Empty) + ".");
            return IRhinoCommand.result.cancel;
        }

        /// <summary>
        /// One part is the whole message; with more, the first names the command and the rest say
        /// why: "wbEdges failed: no mesh selected".
        /// </summary>
        public static IRhinoCommand.result Failure(params string[] parts)
        {
            Write(parts.Length > 1 ? parts[0] + " failed: " + string.Join(string.Empty, parts, 1, parts.Length - 1) : string.Concat(parts));
            return IRhinoCommand.result.failure;
        }

        /// <summary>
        /// The message, then the parts joined as they are: "wbFaces", "added ", "one mesh." gives
        /// "wbFaces added one mesh.".
        /// </summary>
        public static IRhinoCommand.result GoodResult(string message, params string[] parts)
        {
            Write(parts.Length > 0 ? message.TrimEnd() + " " + string.Concat(parts) : message);
            return IRhinoCommand.result.success;
        }

        public static IRhinoCommand.result Nothing(params string[] parts)
        {
            Write(string.Concat(parts));
            return IRhinoCommand.result.nothing;
        }

        private static void Write(string line)
        {
            lock (consoles)
            {
                foreach (TextWriter console in consoles)
                {
                    console.WriteLine(line);
                }
            }
        }
    }
}
