/*
 * Stands in for a JSON child that does not exist yet. It remembers its parent and an optional key,
 * and the first write or typed read creates a concrete node and attaches it to that parent. The
 * node is attached with AddChild, or with AddNamedChild when a key was given. Indexing or keying a
 * placeholder returns another placeholder whose parent is the first, so a chain materializes from
 * the innermost step outward. Each level adds the node built below it to its own parent.
 */
namespace Core {
    //
    // Core.ChainedWriter
    //
    using App2;
    using App.Model;
    
    internal partial class ChainedWriter : JsonNode {
        public ChainedWriter(JsonNode parent) {
            this.parent = parent;
            this.name = null;
        }
        
        public ChainedWriter(JsonNode parent, string name) {
            this.parent = parent;
            this.name = name;
        }
        
        /// <summary>
        /// The parent is cleared after the node is attached. This detaches the placeholder, so it
        /// hands over a single node.
        /// </summary>
        private void ReplaceWith(JsonNode node) {
            if (this.name == null) {
                this.parent.AddChild(node);
            } else {
                this.parent.AddNamedChild(this.name, node);
            }
            this.parent = null;
        }
        
        /// <summary>
        /// The index is not used, and the new placeholder's parent is this one. Example: for
        /// p.GetChild(0).SetInt(5), the inner placeholder wraps 5 in a ValueNode and calls AddChild
        /// on p. p then wraps that in an ObjectNode and adds it to its own parent.
        /// </summary>
        public override JsonNode GetChild(int index) {
            return new ChainedWriter(this);
        }
        
        /// <summary>
        /// The index is ignored. The value is appended to a fresh ObjectNode, which replaces this
        /// placeholder in the parent.
        /// </summary>
        public override void SetChild(int index, JsonNode value) {
            var node = new ObjectNode();
            node.AddChild(value);
            this.ReplaceWith(node);
        }
        
        public override JsonNode GetNamedChild(string key) {
            return new ChainedWriter(this, key);
        }
        
        public override void SetNamedChild(string key, JsonNode value) {
            var node = new ArrayNode();
            node.AddNamedChild(key, value);
            this.ReplaceWith(node);
        }
        
        public override void AddChild(JsonNode item) {
            var node = new ObjectNode();
            node.AddChild(item);
            this.ReplaceWith(node);
        }
        
        public override void AddNamedChild(string key, JsonNode item) {
            var node = new ArrayNode();
            node.AddNamedChild(key, item);
            this.ReplaceWith(node);
        }
        
        /// <summary>
        /// Any placeholder compares equal to null, so a child that has not been written yet looks
        /// missing to a null test. Non-null operands compare by reference.
        /// </summary>
        public static bool operator ==(ChainedWriter writer, object other) {
            if (other == null) {
                return true;
            }
            return (object)writer == other;
        }
        
        public static bool operator !=(ChainedWriter writer, object other) {
            return !(writer == other);
        }
        
        public override bool Equals(object other) {
            if (other == null) {
                return true;
            }
            return this == other;
        }
        
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        
        public override string ToString() {
            return ResourceStrings.LazyNodeText();
        }
        
        public override string FormatNamed(string prefix) {
            return ResourceStrings.LazyNodeText();
        }
        
        public override string DescribeIndex(int index) {
            return ResourceStrings.LazyNodeText();
        }
        
        /// <summary>
        /// Reading a placeholder has a side effect: it stores a default value node (here 0) in the
        /// parent and returns that default. GetFloat, GetDouble and GetBool follow the same
        /// pattern.
        /// </summary>
        public override int GetInt() {
            var node = new ValueNode(0);
            this.ReplaceWith(node);
            return 0;
        }
        
        public override void SetInt(int value) {
            var node = new ValueNode(value);
            this.ReplaceWith(node);
        }
        
        public override float GetFloat() {
            var node = new ValueNode(0f);
            this.ReplaceWith(node);
            return 0;
        }
        
        public override void SetFloat(float value) {
            var node = new ValueNode(value);
            this.ReplaceWith(node);
        }
        
        public override double GetDouble() {
            var node = new ValueNode(0d);
            this.ReplaceWith(node);
            return 0;
        }
        
        public override void SetDouble(double value) {
            var node = new ValueNode(value);
            this.ReplaceWith(node);
        }
        
        public override bool GetBool() {
            var node = new ValueNode(false);
            this.ReplaceWith(node);
            return false;
        }
        
        public override void SetBool(bool value) {
            var node = new ValueNode(value);
            this.ReplaceWith(node);
        }
        
        /// <summary>
        /// Returns the node that was just attached, so callers can fill it in place.
        /// </summary>
        public override ObjectNode GetObjectNode() {
            var node = new ObjectNode();
            this.ReplaceWith(node);
            return node;
        }
        
        public override ArrayNode GetArrayNode() {
            var node = new ArrayNode();
            this.ReplaceWith(node);
            return node;
        }
    }
}
