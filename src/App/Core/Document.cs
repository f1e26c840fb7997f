using System.Collections.Generic;
using System.Runtime.InteropServices;
using App.Extensions;
using HtmlAgilityPack;

namespace App.Core
{
    /// <summary>
    /// An HTML document: yyx parses markup (through HtmlAgilityPack) into a tree of Container2
    /// nodes under the root that yyo returns.
    /// </summary>
    [ComVisible(true)]
    public class Document
    {
        private Container2 root;

        private readonly Dictionary<Container2, HtmlNode> sources = new Dictionary<Container2, HtmlNode>();

        private readonly Dictionary<HtmlNode, Container2> nodes = new Dictionary<HtmlNode, Container2>();

        public Document()
        {
            root = CreateNode(NodeKind.Document, 0);
        }

        public void yyx(string html)
        {
            sources.Clear();
            nodes.Clear();
            root = Parse(html);
        }

        public Container2 yyo()
        {
            return root;
        }

        /// <summary>
        /// The first element whose id attribute equals the given id, or null.
        /// </summary>
        public Container2 yyw(string id)
        {
            foreach (Container2 node in root.zcg())
            {
                if (node.zbv() == NodeKind.Element && node.zbf()["id"]?.zmm() == id)
                {
                    return node;
                }
            }
            return null;
        }

        public Element yyr(string name)
        {
            return new Element(name, null);
        }

        public Element yyl(string name, string value)
        {
            return new Element(name, value);
        }

        /// <summary>
        /// A document node, owned by this document, holding the nodes parsed from the markup.
        /// </summary>
        internal Container2 Parse(string html)
        {
            HtmlDocument parsed = new HtmlDocument();
            parsed.LoadHtml(html);
            return Import(parsed.DocumentNode);
        }

        internal Container2 CreateNode(NodeKind kind, int position)
        {
            switch (kind)
            {
                case NodeKind.Text:
                    return new TextNode(this, position);
                case NodeKind.Named:
                    return new NamedElement(this, position);
                default:
                    return new Container2(kind, this, position);
            }
        }

        /// <summary>
        /// The parsed nodes under the given node that the XPath expression selects, or null when it
        /// selects none; only nodes this document parsed can be searched.
        /// </summary>
        internal NodeCollection Select(Container2 from, string xpath)
        {
            if (!sources.TryGetValue(from, out HtmlNode source))
            {
                return null;
            }
            HtmlNodeCollection found = source.SelectNodes(xpath);
            if (found == null)
            {
                return null;
            }
            NodeCollection result = new NodeCollection(null);
            foreach (HtmlNode node in found)
            {
                if (nodes.TryGetValue(node, out Container2 match))
                {
                    result.Add(match);
                }
            }
            return result;
        }

        private Container2 Import(HtmlNode source)
        {
            NodeKind kind;
            switch (source.NodeType)
            {
                case HtmlNodeType.Document:
                    kind = NodeKind.Document;
                    break;
                case HtmlNodeType.Comment:
                    kind = NodeKind.Named;
                    break;
                case HtmlNodeType.Text:
                    kind = NodeKind.Text;
                    break;
                default:
                    kind = NodeKind.Element;
                    break;
            }
            Container2 node = CreateNode(kind, source.StreamPosition);
            node.name = source.Name;
            if (kind == NodeKind.Text || kind == NodeKind.Named)
            {
                node.text = source.OuterHtml;
            }
            foreach (HtmlAttribute attribute in source.Attributes)
            {
                node.zbf().AddByNameAndValue(attribute.Name, attribute.Value);
            }
            foreach (HtmlNode child in source.ChildNodes)
            {
                node.zbh().Append(Import(child));
            }
            node.outerHtml = source.OuterHtml;
            sources[node] = source;
            nodes[source] = node;
            return node;
        }
    }
}
