namespace Core {
    //
    // Core.ChainedWriter: where the placeholder puts the node that replaces it.
    //
    using App.Model;

    internal partial class ChainedWriter {
        private JsonNode parent;
        private string name;
    }
}
