/*
 * First-in, first-out buffer of script strings. AddEntry appends and returns the same instance so
 * calls can be chained, and Next removes the oldest entry.
 */
using System.Collections.Generic;

namespace Weaverbird.Experience
{
    public sealed class HtmlJavaScript
    {
        private Queue<string> queue;
        public HtmlJavaScript()
        {
            queue = new Queue<string>(9);
        }

        // Methods
        public HtmlJavaScript AddEntry(string script)
        {
            queue.Enqueue(script);
            return this;
        }
        /// <summary>
        /// Queue.Dequeue throws on an empty queue, so check NextExists before calling this.
        /// </summary>
        public string Next()
        {
            return queue.Dequeue();
        }
        public bool NextExists()
        {
            return queue.Count > 0;
        }
    }
}
