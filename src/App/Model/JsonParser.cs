using System;
using System.Globalization;
using System.Text;

namespace App.Model
{
    /// <summary>
    /// Reads JSON text into JsonNode trees.
    /// </summary>
    public static class JsonParser
    {
        /// <summary>
        /// Reads the first JSON value of the text; what follows it is ignored. Text that holds no
        /// value throws FormatException.
        /// </summary>
        public static JsonNode Parse(string text)
        {
            if (text == null)
            {
                throw new FormatException("No JSON text.");
            }
            int position = 0;
            return ReadValue(text, ref position);
        }

        private static JsonNode ReadValue(string text, ref int position)
        {
            SkipSpace(text, ref position);
            if (position >= text.Length)
            {
                throw new FormatException("JSON text ends early.");
            }
            char c = text[position];
            if (c == '{')
            {
                ArrayNode node = new ArrayNode();
                position++;
                SkipSpace(text, ref position);
                if (Peek(text, position) == '}')
                {
                    position++;
                    return node;
                }
                while (true)
                {
                    SkipSpace(text, ref position);
                    if (Peek(text, position) != '"')
                    {
                        throw new FormatException("JSON name expected at " + position);
                    }
                    string key = ReadString(text, ref position);
                    SkipSpace(text, ref position);
                    Expect(text, ref position, ':');
                    node.AddNamedChild(key, ReadValue(text, ref position));
                    SkipSpace(text, ref position);
                    if (Peek(text, position) == ',')
                    {
                        position++;
                        continue;
                    }
                    Expect(text, ref position, '}');
                    return node;
                }
            }
            if (c == '[')
            {
                ObjectNode node = new ObjectNode();
                position++;
                SkipSpace(text, ref position);
                if (Peek(text, position) == ']')
                {
                    position++;
                    return node;
                }
                while (true)
                {
                    node.AddChild(ReadValue(text, ref position));
                    SkipSpace(text, ref position);
                    if (Peek(text, position) == ',')
                    {
                        position++;
                        continue;
                    }
                    Expect(text, ref position, ']');
                    return node;
                }
            }
            if (c == '"')
            {
                return new ValueNode(ReadString(text, ref position));
            }
            int start = position;
            while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '-' || text[position] == '+' || text[position] == '.'))
            {
                position++;
            }
            if (position == start)
            {
                throw new FormatException("JSON value expected at " + position);
            }
            return ValueNode.Literal(text.Substring(start, position - start));
        }

        private static string ReadString(string text, ref int position)
        {
            StringBuilder sb = new StringBuilder();
            position++;
            while (position < text.Length)
            {
                char c = text[position++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (position >= text.Length)
                {
                    break;
                }
                char escaped = text[position++];
                switch (escaped)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (position + 4 > text.Length)
                        {
                            throw new FormatException("Bad JSON escape at " + position);
                        }
                        sb.Append((char)int.Parse(text.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        position += 4;
                        break;
                    default: sb.Append(escaped); break;
                }
            }
            throw new FormatException("JSON string not closed.");
        }

        private static void SkipSpace(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
        }

        private static char Peek(string text, int position)
        {
            return position < text.Length ? text[position] : '\0';
        }

        private static void Expect(string text, ref int position, char expected)
        {
            if (Peek(text, position) != expected)
            {
                throw new FormatException("'" + expected + "' expected in JSON at " + position);
            }
            position++;
        }
    }
}
