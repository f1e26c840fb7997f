using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace App.Model
{
    /// <summary>
    /// A parsed JSON value. ObjectNode holds indexed children (a JSON array), ArrayNode named
    /// children (a JSON object), ValueNode a string, number, bool or null. Reading a name an
    /// ArrayNode lacks gives a Core.ChainedWriter, so chains such as node["a"]["b"].GetInt()
    /// read 0 instead of failing.
    /// </summary>
    public class JsonNode
    {
        public JsonNode this[string key]
        {
            get { return GetNamedChild(key); }
            set { SetNamedChild(key, value); }
        }

        /// <summary>
        /// The text of a value; empty for other nodes.
        /// </summary>
        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JsonNode> Children
        {
            get { yield break; }
        }

        public virtual JsonNode GetChild(int index)
        {
            return null;
        }

        public virtual void SetChild(int index, JsonNode value)
        {
        }

        public virtual JsonNode GetNamedChild(string key)
        {
            return null;
        }

        public virtual void SetNamedChild(string key, JsonNode value)
        {
        }

        public virtual void AddChild(JsonNode item)
        {
        }

        public virtual void AddNamedChild(string key, JsonNode item)
        {
        }

        /// <summary>
        /// The node as JSON, each nested line starting with the prefix.
        /// </summary>
        public virtual string FormatNamed(string prefix)
        {
            return prefix + ToString();
        }

        /// <summary>
        /// The child at the index as JSON.
        /// </summary>
        public virtual string DescribeIndex(int index)
        {
            JsonNode child = GetChild(index);
            return child == null ? string.Empty : child.ToString();
        }

        public virtual int GetInt()
        {
            int value;
            int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public virtual void SetInt(int value)
        {
            Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public virtual float GetFloat()
        {
            float value;
            float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public virtual void SetFloat(float value)
        {
            Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public virtual double GetDouble()
        {
            double value;
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public virtual void SetDouble(double value)
        {
            Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public virtual bool GetBool()
        {
            bool value;
            bool.TryParse(Value, out value);
            return value;
        }

        public virtual void SetBool(bool value)
        {
            Value = value ? "true" : "false";
        }

        public virtual ObjectNode GetObjectNode()
        {
            return this as ObjectNode;
        }

        public virtual ArrayNode GetArrayNode()
        {
            return this as ArrayNode;
        }

        public static explicit operator string(JsonNode node)
        {
            return node == null ? null : node.Value;
        }

        internal static string Quote(string text)
        {
            return Newtonsoft.Json.JsonConvert.ToString(text);
        }
    }

    /// <summary>
    /// A JSON array.
    /// </summary>
    public class ObjectNode : JsonNode
    {
        private readonly List<JsonNode> items = new List<JsonNode>();

        public override int Count
        {
            get { return items.Count; }
        }

        public override IEnumerable<JsonNode> Children
        {
            get { return items; }
        }

        /// <summary>
        /// An index past the end gives a placeholder that appends on its first write.
        /// </summary>
        public override JsonNode GetChild(int index)
        {
            if (index < 0 || index >= items.Count)
            {
                return new global::Core.ChainedWriter(this);
            }
            return items[index];
        }

        public override void SetChild(int index, JsonNode value)
        {
            if (index < 0 || index >= items.Count)
            {
                items.Add(value);
            }
            else
            {
                items[index] = value;
            }
        }

        public override JsonNode GetNamedChild(string key)
        {
            return new global::Core.ChainedWriter(this);
        }

        public override void AddChild(JsonNode item)
        {
            items.Add(item);
        }

        public override void AddNamedChild(string key, JsonNode item)
        {
            items.Add(item);
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items.Select(item => item.ToString())) + "]";
        }
    }

    /// <summary>
    /// A JSON object; names keep the order they were added in.
    /// </summary>
    public class ArrayNode : JsonNode
    {
        private readonly List<KeyValuePair<string, JsonNode>> items = new List<KeyValuePair<string, JsonNode>>();

        public override int Count
        {
            get { return items.Count; }
        }

        public override IEnumerable<JsonNode> Children
        {
            get { return items.Select(item => item.Value); }
        }

        public override JsonNode GetChild(int index)
        {
            if (index < 0 || index >= items.Count)
            {
                return null;
            }
            return items[index].Value;
        }

        public override JsonNode GetNamedChild(string key)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                return new global::Core.ChainedWriter(this, key);
            }
            return items[index].Value;
        }

        public override void SetNamedChild(string key, JsonNode value)
        {
            AddNamedChild(key, value);
        }

        public override void AddChild(JsonNode item)
        {
            AddNamedChild(items.Count.ToString(CultureInfo.InvariantCulture), item);
        }

        /// <summary>
        /// A name already present gets the new node in its place.
        /// </summary>
        public override void AddNamedChild(string key, JsonNode item)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                items.Add(new KeyValuePair<string, JsonNode>(key, item));
            }
            else
            {
                items[index] = new KeyValuePair<string, JsonNode>(key, item);
            }
        }

        private int IndexOf(string key)
        {
            return items.FindIndex(item => item.Key == key);
        }

        public override string ToString()
        {
            return "{" + string.Join(",", items.Select(item => Quote(item.Key) + ":" + item.Value.ToString())) + "}";
        }
    }

    /// <summary>
    /// A string, number, bool or null, kept as its text.
    /// </summary>
    public class ValueNode : JsonNode
    {
        private string value;
        private bool quoted;

        public ValueNode(string value)
        {
            this.value = value;
            this.quoted = true;
        }

        public ValueNode(int value)
        {
            SetInt(value);
        }

        public ValueNode(float value)
        {
            SetFloat(value);
        }

        public ValueNode(double value)
        {
            SetDouble(value);
        }

        public ValueNode(bool value)
        {
            SetBool(value);
        }

        /// <summary>
        /// A number, true, false or null as written in the text.
        /// </summary>
        internal static ValueNode Literal(string text)
        {
            ValueNode node = new ValueNode(text);
            node.quoted = false;
            return node;
        }

        public override string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                this.quoted = false;
            }
        }

        public override string ToString()
        {
            return quoted ? Quote(value) : value;
        }
    }
}
