using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace HTMLConverter
{
    /// <summary>
    /// Turns the HTML of the release notes into XAML for a FlowDocument: paragraphs, line breaks,
    /// bold, italics, lists and links; the text of other tags is kept, the tags are dropped.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex Tokens = new Regex(
            @"(?<comment><!--.*?-->)|<(?<close>/)?(?<name>[A-Za-z][A-Za-z0-9]*)(?<attrs>[^>]*?)(?<empty>/)?>|(?<text>[^<]+|<)",
            RegexOptions.Singleline);

        private static readonly Regex Attributes = new Regex(@"(?<name>[A-Za-z-]+)\s*(?<eq>=)\s*(?:""(?<atom>[^""]*)""|'(?<atom>[^']*)'|(?<atom>[^\s>]+))");

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringBuilder();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                var builder = new Builder(writer);
                builder.Open(asFlowDocument ? "FlowDocument" : "Section");
                foreach (var token in Tokenize(htmlString ?? string.Empty))
                {
                    builder.Add(token);
                }
                builder.CloseAll();
            }
            return output.ToString();
        }

        private class Token
        {
            public HtmlTokenType Type;
            public string Value;
            public Dictionary<string, string> Attributes;
        }

        private static IEnumerable<Token> Tokenize(string html)
        {
            foreach (Match m in Tokens.Matches(html))
            {
                if (m.Groups["comment"].Success)
                {
                    yield return new Token { Type = HtmlTokenType.Comment, Value = m.Value };
                }
                else if (m.Groups["text"].Success)
                {
                    yield return new Token { Type = HtmlTokenType.Text, Value = WebUtility.HtmlDecode(m.Value) };
                }
                else
                {
                    var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Match a in Attributes.Matches(m.Groups["attrs"].Value))
                    {
                        attributes[a.Groups["name"].Value] = WebUtility.HtmlDecode(a.Groups["atom"].Value);
                    }
                    yield return new Token
                    {
                        Type = m.Groups["close"].Success ? HtmlTokenType.ClosingTagStart : HtmlTokenType.OpeningTagStart,
                        Value = m.Groups["name"].Value.ToLowerInvariant(),
                        Attributes = attributes
                    };
                    if (m.Groups["empty"].Success)
                    {
                        yield return new Token { Type = HtmlTokenType.EmptyTagEnd };
                    }
                }
            }
            yield return new Token { Type = HtmlTokenType.EOF };
        }

        /// <summary>
        /// Writes the XAML elements, keeping blocks (Paragraph, List) in block containers and text in paragraphs.
        /// </summary>
        private class Builder
        {
            private static readonly HashSet<string> Containers = new HashSet<string> { "FlowDocument", "Section", "ListItem" };
            private readonly XmlWriter writer;
            private readonly Stack<string> open = new Stack<string>();

            public Builder(XmlWriter writer)
            {
                this.writer = writer;
            }

            public void Open(string element, string attribute = null, string value = null)
            {
                writer.WriteStartElement(element, XamlNamespace);
                if (attribute != null)
                {
                    writer.WriteAttributeString(attribute, value);
                }
                open.Push(element);
            }

            private void Close()
            {
                writer.WriteEndElement();
                open.Pop();
            }

            public void CloseAll()
            {
                while (open.Count > 0)
                {
                    Close();
                }
            }

            /// <summary>Closes the elements above the nearest one of these names; false when none is open.</summary>
            private bool CloseTo(params string[] elements)
            {
                if (!open.Any(e => Array.IndexOf(elements, e) >= 0))
                {
                    return false;
                }
                while (Array.IndexOf(elements, open.Peek()) < 0)
                {
                    Close();
                }
                return true;
            }

            private void CloseToBlockContainer()
            {
                while (!Containers.Contains(open.Peek()) && open.Peek() != "List")
                {
                    Close();
                }
            }

            private void EnsureParagraph()
            {
                if (open.Peek() == "List")
                {
                    Open("ListItem");
                }
                if (Containers.Contains(open.Peek()))
                {
                    Open("Paragraph");
                }
            }

            public void Add(Token token)
            {
                switch (token.Type)
                {
                    case HtmlTokenType.Text:
                        string text = Regex.Replace(token.Value, @"\s+", " ");
                        if (text.Trim().Length == 0 && (Containers.Contains(open.Peek()) || open.Peek() == "List"))
                        {
                            return;
                        }
                        EnsureParagraph();
                        writer.WriteString(text);
                        return;

                    case HtmlTokenType.OpeningTagStart:
                        OpenTag(token);
                        return;

                    case HtmlTokenType.ClosingTagStart:
                        CloseTag(token.Value);
                        return;
                }
            }

            private void OpenTag(Token token)
            {
                switch (token.Value)
                {
                    case "p":
                    case "div":
                        CloseToBlockContainer();
                        if (open.Peek() == "List")
                        {
                            Open("ListItem");
                        }
                        Open("Paragraph");
                        break;
                    case "br":
                        EnsureParagraph();
                        writer.WriteStartElement("LineBreak", XamlNamespace);
                        writer.WriteEndElement();
                        break;
                    case "b":
                    case "strong":
                        EnsureParagraph();
                        Open("Bold");
                        break;
                    case "i":
                    case "em":
                        EnsureParagraph();
                        Open("Italic");
                        break;
                    case "a":
                        EnsureParagraph();
                        token.Attributes.TryGetValue("href", out string href);
                        Open("Hyperlink", "NavigateUri", href ?? string.Empty);
                        break;
                    case "ul":
                    case "ol":
                        CloseToBlockContainer();
                        if (open.Peek() == "List")
                        {
                            Open("ListItem");
                        }
                        Open("List", "MarkerStyle", token.Value == "ol" ? "Decimal" : "Disc");
                        break;
                    case "li":
                        if (!CloseTo("List"))
                        {
                            CloseToBlockContainer();
                            Open("List", "MarkerStyle", "Disc");
                        }
                        Open("ListItem");
                        break;
                }
            }

            private void CloseTag(string name)
            {
                string element;
                switch (name)
                {
                    case "p":
                    case "div": element = "Paragraph"; break;
                    case "b":
                    case "strong": element = "Bold"; break;
                    case "i":
                    case "em": element = "Italic"; break;
                    case "a": element = "Hyperlink"; break;
                    case "li": element = "ListItem"; break;
                    case "ul":
                    case "ol": element = "List"; break;
                    default: return;
                }
                if (CloseTo(element))
                {
                    Close();
                }
            }
        }
    }
}
