using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging.Implementation;

namespace StanIDE
{
    /// <summary>
    /// The read-only regions of one document. The tagger provider that the MainWindow constructor
    /// registers builds it from the document, which keeps it in its properties for MakeReadOnly.
    /// </summary>
    public class CustomReadOnlyRegionTagger : CollectionTagger<ReadOnlyRegionTag>
    {
        public CustomReadOnlyRegionTagger(CodeDocument document) : base(document)
        {
        }
    }
}
