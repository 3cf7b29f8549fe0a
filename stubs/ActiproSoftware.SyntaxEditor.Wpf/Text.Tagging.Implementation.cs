// Stand-in for Actipro SyntaxEditor for WPF, which no package registry here serves: tags on ranges
// of a document, written from StanIDE's own calls.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Implementation;

namespace ActiproSoftware.Text.Tagging.Implementation
{
    /// <summary>
    /// Marks a range of text that the user may not change.
    /// </summary>
    public class ReadOnlyRegionTag
    {
    }

    /// <summary>
    /// A service of a language that makes a tagger for each document given that language.
    /// </summary>
    public interface ICodeDocumentTaggerProvider
    {
        void CreateTagger(CodeDocument document);
    }

    /// <summary>
    /// Makes a tagger of the given type from the document, and keeps it in the document's
    /// properties under that type.
    /// </summary>
    public class CodeDocumentTaggerProvider<T> : ICodeDocumentTaggerProvider
    {
        readonly Type taggerType;

        public CodeDocumentTaggerProvider(Type taggerType)
        {
            this.taggerType = taggerType;
        }

        public void CreateTagger(CodeDocument document)
        {
            document.Properties[taggerType] = Activator.CreateInstance(taggerType, document);
        }
    }

    /// <summary>
    /// Tags added to ranges of one document. The ranges move with the edits made before them, and
    /// a user's edit that touches a range tagged read-only is refused.
    /// </summary>
    public class CollectionTagger<T>
    {
        class TaggedRange
        {
            public int Start;
            public int End;
            public T Tag;
        }

        readonly List<TaggedRange> ranges = new List<TaggedRange>();

        public CollectionTagger(CodeDocument document)
        {
            document.TextChanging += Document_TextChanging;
            document.TextChanged += Document_TextChanged;
        }

        public void Add(TextSnapshotRange range, T tag)
        {
            ranges.Add(new TaggedRange { Start = range.StartOffset, End = range.EndOffset, Tag = tag });
        }

        public void Clear()
        {
            ranges.Clear();
        }

        static bool RemovesTextOf(DocumentChangeEventArgs e, TaggedRange r)
        {
            return e.RemovedLength > 0 && e.Offset < r.End && e.Offset + e.RemovedLength > r.Start;
        }

        void Document_TextChanging(object sender, DocumentChangeEventArgs e)
        {
            foreach (TaggedRange r in ranges)
            {
                // Inserting inside a range or at its end touches it; inserting at its start only
                // moves it.
                bool touches = RemovesTextOf(e, r) || (e.RemovedLength == 0 && e.Offset > r.Start && e.Offset <= r.End);
                if (e.IsUserEdit && touches && r.Tag is ReadOnlyRegionTag)
                {
                    e.Cancel = true;
                }
            }
        }

        void Document_TextChanged(object sender, DocumentChangeEventArgs e)
        {
            int changeEnd = e.Offset + e.RemovedLength;
            int delta = e.InsertedText.Length - e.RemovedLength;

            // A range whose text is removed goes with it.
            ranges.RemoveAll(r => RemovesTextOf(e, r));
            foreach (TaggedRange r in ranges)
            {
                if (r.Start >= changeEnd)
                {
                    r.Start += delta;
                    r.End += delta;
                }
                else if (r.End > e.Offset)
                {
                    // Text inserted inside the range.
                    r.End += delta;
                }
            }
        } // Document_TextChanged()
    }
}
