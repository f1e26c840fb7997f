using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Core
{
    /// <summary>
    /// A node of the HTML tree a Document builds: the document itself, an element, a comment
    /// (App.Extensions.NamedElement) or a text node (App.Extensions.TextNode). Siblings and the
    /// parent are linked by NodeCollection; an element's attributes are in zbf().
    /// </summary>
    [ComVisible(true)]
    public class Container2
    {
        /// <summary>The next sibling.</summary>
        internal Container2 zan;

        /// <summary>The previous sibling.</summary>
        internal Container2 zav;

        /// <summary>The parent.</summary>
        internal Container2 zau;

        internal Document zat;

        internal string name;

        /// <summary>The raw markup of a text or comment node.</summary>
        internal string text;

        /// <summary>The markup the node was parsed from, until zcn marks it changed.</summary>
        internal string outerHtml;

        private readonly NodeKind kind;

        private readonly int position;

        private NodeCollection childNodes;

        private ElementCollection attributes;

        internal Container2(NodeKind kind, Document document, int position)
        {
            this.kind = kind;
            zat = document;
            this.position = position;
            switch (kind)
            {
                case NodeKind.Document:
                    name = "#document";
                    break;
                case NodeKind.Named:
                    name = "#comment";
                    break;
                case NodeKind.Text:
                    name = "#text";
                    break;
            }
        }

        public NodeKind zbv()
        {
            return kind;
        }

        public string zbt()
        {
            return name;
        }

        public ElementCollection zbf()
        {
            return attributes ?? (attributes = new ElementCollection(this));
        }

        public NodeCollection zbh()
        {
            return childNodes ?? (childNodes = new NodeCollection(this));
        }

        public bool zbn()
        {
            return childNodes != null && childNodes.Count > 0;
        }

        public Container2 zby()
        {
            return zau;
        }

        public Container2 zbu()
        {
            return zan;
        }

        public Container2 zbq()
        {
            return zbn() ? childNodes[childNodes.Count - 1] : null;
        }

        public void zbe(Container2 parent)
        {
            zau = parent;
        }

        public void zbg(Container2 next)
        {
            zan = next;
        }

        public void zbd(Container2 previous)
        {
            zav = previous;
        }

        /// <summary>
        /// Marks this node and its ancestors changed, so their markup is written anew.
        /// </summary>
        public void zcn()
        {
            outerHtml = null;
            zau?.zcn();
        }

        /// <summary>
        /// The node's own markup.
        /// </summary>
        public string zbe()
        {
            if (kind == NodeKind.Text || kind == NodeKind.Named)
            {
                return text;
            }
            if (outerHtml != null)
            {
                return outerHtml;
            }
            if (kind == NodeKind.Document)
            {
                return zcm();
            }
            StringBuilder markup = new StringBuilder();
            markup.Append('<').Append(name);
            if (attributes != null)
            {
                foreach (Element attribute in (IEnumerable<Element>)attributes)
                {
                    markup.Append(' ').Append(attribute.zmg());
                    if (attribute.zmm() != null)
                    {
                        char quote = attribute.zmm().IndexOf('"') >= 0 ? '\'' : '"';
                        markup.Append('=').Append(quote).Append(attribute.zmm()).Append(quote);
                    }
                }
            }
            if (!zbn() && HtmlAgilityPack.HtmlNode.IsEmptyElement(name))
            {
                return markup.Append(" />").ToString();
            }
            markup.Append('>').Append(zcm());
            return markup.Append("</").Append(name).Append('>').ToString();
        }

        /// <summary>
        /// The markup of the node's children.
        /// </summary>
        public string zbg()
        {
            if (kind == NodeKind.Text || kind == NodeKind.Named)
            {
                return text;
            }
            return zcm();
        }

        public string zcm()
        {
            StringBuilder markup = new StringBuilder();
            if (childNodes != null)
            {
                foreach (Container2 child in (IEnumerable<Container2>)childNodes)
                {
                    markup.Append(child.Value());
                }
            }
            return markup.ToString();
        }

        /// <summary>
        /// The node's text: a text node's own, an element's from its text descendants, in order.
        /// </summary>
        public string InnerText()
        {
            if (kind == NodeKind.Text)
            {
                return Value();
            }
            StringBuilder content = new StringBuilder();
            if (kind != NodeKind.Named && childNodes != null)
            {
                foreach (Container2 child in (IEnumerable<Container2>)childNodes)
                {
                    content.Append(child.InnerText());
                }
            }
            return content.ToString();
        }

        public virtual string Text()
        {
            return GetName();
        }

        public virtual void Text(string text)
        {
            SetName(text);
        }

        public virtual string Value()
        {
            return GetDecoratedName();
        }

        public virtual string GetName()
        {
            return zbg();
        }

        /// <summary>
        /// Replaces the node's children with those parsed from the given markup.
        /// </summary>
        public virtual void SetName(string value)
        {
            Container2 parsed = zat.Parse(value);
            zbh().Clear();
            foreach (Container2 child in new List<Container2>(parsed.zbh()))
            {
                childNodes.Append(child);
            }
            zcn();
        }

        public virtual string GetDecoratedName()
        {
            return zbe();
        }

        /// <summary>
        /// Sets an attribute's value, adding the attribute when the node has none of that name.
        /// </summary>
        public Element zbe(string name, string value)
        {
            Element attribute = zbf()[name];
            if (attribute == null)
            {
                return zbf().AddByNameAndValue(name, value);
            }
            attribute.value = value;
            zcn();
            return attribute;
        }

        /// <summary>
        /// The nodes the XPath expression selects from this node, or null when there are none.
        /// </summary>
        public NodeCollection zbe(string xpath)
        {
            return zat.Select(this, xpath);
        }

        /// <summary>
        /// A copy of this node and its attributes, with copies of its descendants when deep.
        /// </summary>
        public Container2 zbg(bool deep)
        {
            Container2 copy = zat.CreateNode(kind, position);
            copy.name = name;
            copy.text = text;
            if (attributes != null)
            {
                foreach (Element attribute in (IEnumerable<Element>)attributes)
                {
                    copy.zbf().AddByNameAndValue(attribute.zmg(), attribute.zmm());
                }
            }
            if (deep && childNodes != null)
            {
                foreach (Container2 child in (IEnumerable<Container2>)childNodes)
                {
                    copy.zbh().Append(child.zbg(true));
                }
            }
            return copy;
        }

        /// <summary>
        /// All descendants, depth first, each before its children.
        /// </summary>
        public IEnumerable<Container2> zcg()
        {
            if (childNodes == null)
            {
                yield break;
            }
            foreach (Container2 child in (IEnumerable<Container2>)childNodes)
            {
                yield return child;
                foreach (Container2 descendant in child.zcg())
                {
                    yield return descendant;
                }
            }
        }

        public IEnumerable<Container2> zbr(string name)
        {
            foreach (Container2 node in zcg())
            {
                if (string.Equals(node.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// The child elements of the given name.
        /// </summary>
        public IEnumerable<Container2> zbu(string name)
        {
            if (childNodes == null)
            {
                yield break;
            }
            foreach (Container2 child in (IEnumerable<Container2>)childNodes)
            {
                if (string.Equals(child.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    yield return child;
                }
            }
        }
    }
}
