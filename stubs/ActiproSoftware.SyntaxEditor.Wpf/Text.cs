// Stand-in for Actipro SyntaxEditor for WPF, which no package registry here serves: the text
// model that StanIDE's editors use, written from StanIDE's own calls.
using System.Collections.Generic;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// What made a change of text.
    /// </summary>
    public enum TextChangeTypes
    {
        Custom
    }

    /// <summary>
    /// A language that documents are edited in, with the services registered on it.
    /// </summary>
    public interface ISyntaxLanguage
    {
        void RegisterService<T>(T service);
        IEnumerable<T> GetServices<T>();
    }

    /// <summary>
    /// The text of a document as it stood when the snapshot was taken.
    /// </summary>
    public class TextSnapshot
    {
        public TextSnapshot(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public TextSnapshotRange SnapshotRange => new TextSnapshotRange(this, 0, Text.Length);
    }

    /// <summary>
    /// A range of offsets in a snapshot, from StartOffset up to but not including EndOffset.
    /// </summary>
    public struct TextSnapshotRange
    {
        public TextSnapshotRange(TextSnapshot snapshot, int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; }
        public int EndOffset { get; }
        public int Length => EndOffset - StartOffset;
    }
}
