/*
 * Assembles an HTML page in two parts: the body, appended at once by chained calls, and the head,
 * built only in ToString from the title, generator, style sheet and scripts. Each Add method
 * writes its markup straight into the body and returns the writer. AddOpenTag also pushes the tag
 * name on a stack, which CloseLastTag pops. ToString closes any tags still open without popping
 * them, so the writer keeps its state for later calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Weaverbird.Experience
{
    /// <summary>
    /// Builds a small HTML page. Open tags are kept on a stack: CloseLastTag closes the latest one
    /// and ToString closes those still open. Text and attributes are written as given, so callers
    /// may pass markup; ParseTextIntoHtml escapes plain text.
    /// </summary>
    public sealed class HtmlWriter
    {
        private readonly StringBuilder body = new StringBuilder();
        /// <summary>
        /// Holds tags opened but not yet closed, with the latest on top. Enumerating a Stack yields
        /// the last pushed first, so ToString closes them innermost first.
        /// </summary>
        private readonly Stack<string> openTags = new Stack<string>();
        private readonly HtmlJavaScript javaScript;
        private readonly string css;
        private readonly string title;
        private readonly string generator;

        /// <summary>
        /// A null generator names the core and its version.
        /// </summary>
        public HtmlWriter(string title, HtmlJavaScript javaScript, string css, string generator)
        {
            this.title = title;
            this.javaScript = javaScript;
            this.css = css;
            // ToString(3) keeps the major, minor and build numbers of the version.
            this.generator = generator ?? "Weaverbird " + WbSystemProperties.WbVersion.ToString(3);
        }

        public string Title
        {
            get { return title; }
        }

        public string Generator
        {
            get { return generator; }
        }

        public HtmlWriter AddOpenTag(string tag)
        {
            return AddOpenTag(tag, null, null);
        }

        public HtmlWriter AddOpenTag(string tag, string attributes)
        {
            return AddOpenTag(tag, attributes, null);
        }

        public HtmlWriter AddOpenTag(string tag, string attributes, string text)
        {
            WriteStart(tag, attributes);
            // The text sits inside the element unescaped. A null text adds nothing, since
            // appending a null string appends nothing.
            body.Append('>').Append(text);
            openTags.Push(tag);
            return this;
        }

        /// <summary>
        /// An empty element, such as &lt;hr/&gt;.
        /// </summary>
        public HtmlWriter AddClosedTag(string tag)
        {
            WriteStart(tag, null);
            body.Append("/>");
            return this;
        }

        public HtmlWriter AddClosedTag(string tag, string attributes, string text)
        {
            WriteStart(tag, attributes);
            // Start tag, text and end tag are written together, so nothing goes on the stack.
            body.Append('>').Append(text).Append("</").Append(tag).Append('>');
            return this;
        }

        public HtmlWriter AddLine()
        {
            return AddLine(null);
        }

        public HtmlWriter AddLine(string text)
        {
            // A null text gives just a line break.
            body.Append(text).AppendLine();
            return this;
        }

        /// <summary>
        /// Embeds the image as PNG data in the page.
        /// </summary>
        public HtmlWriter AddImageTag(Image image, string alternative, int width, int height)
        {
            // With no image the src stays empty, but the img tag is still written.
            string source = string.Empty;
            if (image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    source = "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
                }
            }
            // Only the alternative text is escaped; the data URI holds only Base64 characters.
            WriteStart("img", string.Format("src=\"{0}\" alt=\"{1}\" width=\"{2}\" height=\"{3}\"", source, ParseTextIntoHtml(alternative), width, height));
            body.Append("/>");
            return this;
        }

        public HtmlWriter CloseLastTag()
        {
            // Pop throws InvalidOperationException when no tag is open.
            body.Append("</").Append(openTags.Pop()).Append('>');
            return this;
        }

        /// <summary>
        /// The whole page; the writer stays open for more content.
        /// </summary>
        public override string ToString()
        {
            StringBuilder page = new StringBuilder();
            page.AppendLine("<html>").AppendLine("<head>");
            page.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>");
            // Generator and title are escaped here, unlike body content.
            page.Append("<meta name=\"generator\" content=\"").Append(ParseTextIntoHtml(generator)).AppendLine("\"/>");
            page.Append("<title>").Append(ParseTextIntoHtml(title)).AppendLine("</title>");
            // A null or empty css gives no style element.
            if (!string.IsNullOrEmpty(css))
            {
                page.AppendLine("<style type=\"text/css\">").Append(css).AppendLine("</style>");
            }
            if (javaScript != null)
            {
                while (javaScript.NextExists())
                {
                    page.AppendLine("<script type=\"text/javascript\">").AppendLine(javaScript.Next()).AppendLine("</script>");
                }
            }
            page.AppendLine("</head>");
            page.Append(body.ToString());
            // Closing tags are added to this copy only; the stack itself is untouched.
            foreach (string tag in openTags)
            {
                page.Append("</").Append(tag).Append('>');
            }
            return page.AppendLine().Append("</html>").ToString();
        }

        /// <summary>
        /// Escapes the markup characters of plain text and turns its line breaks into &lt;br/&gt;.
        /// </summary>
        public static string ParseTextIntoHtml(string text)
        {
            // Null or empty input gives an empty string, so callers may pass null.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder html = new StringBuilder(text.Length);
            // Windows line ends are folded to \n first so each becomes one <br/>; for example
            // "a\r\nb" gives a<br/>b. A lone \r is kept as it is.
            foreach (char c in text.Replace("\r\n", "\n"))
            {
                switch (c)
                {
                    case '&': html.Append("&amp;"); break;
                    case '<': html.Append("&lt;"); break;
                    case '>': html.Append("&gt;"); break;
                    case '"': html.Append("&quot;"); break;
                    case '\n': html.Append("<br/>"); break;
                    default: html.Append(c); break;
                }
            }
            return html.ToString();
        }

        private void WriteStart(string tag, string attributes)
        {
            // The attributes follow a space only when non-empty. Callers finish the start tag with
            // > or />.
            body.Append('<').Append(tag);
            if (!string.IsNullOrEmpty(attributes))
            {
                body.Append(' ').Append(attributes);
            }
        }
    }
}
