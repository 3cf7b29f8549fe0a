// Stand-in for Actipro SyntaxEditor for WPF, which no package registry here serves: the document
// and the languages, written from StanIDE's own calls. There is no colouring.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActiproSoftware.Text.Tagging.Implementation;

namespace ActiproSoftware.Text.Implementation
{
    public class SyntaxLanguage : ISyntaxLanguage
    {
        readonly List<object> services = new List<object>();

        public static ISyntaxLanguage PlainText { get; } = new SyntaxLanguage("PlainText");

        public SyntaxLanguage(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public void RegisterService<T>(T service)
        {
            services.Add(service);
        }

        public IEnumerable<T> GetServices<T>()
        {
            return services.OfType<T>();
        }
    }

    /// <summary>
    /// Values kept with a document, such as its taggers under their types.
    /// </summary>
    public class PropertyDictionary : Dictionary<object, object>
    {
        public bool TryGetValue<T>(object key, out T value)
        {
            bool found = base.TryGetValue(key, out object stored) && stored is T;
            value = found ? (T)stored : default(T);
            return found;
        }
    }

    /// <summary>
    /// One change of a document's text: RemovedLength characters at Offset give way to
    /// InsertedText. A handler of TextChanging may cancel a change.
    /// </summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, int removedLength, string insertedText, bool isUserEdit)
        {
            Offset = offset;
            RemovedLength = removedLength;
            InsertedText = insertedText;
            IsUserEdit = isUserEdit;
        }

        public int Offset { get; }
        public int RemovedLength { get; }
        public string InsertedText { get; }
        public bool IsUserEdit { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// The text of an editor, with its file name, whether it has changed since it was loaded or
    /// saved, its language and its properties.
    /// </summary>
    public class CodeDocument
    {
        string text = "";
        bool isModified;
        ISyntaxLanguage language;

        public event EventHandler<DocumentChangeEventArgs> TextChanging;
        public event EventHandler<DocumentChangeEventArgs> TextChanged;
        public event EventHandler IsModifiedChanged;

        public string FileName { get; set; } = "";

        public PropertyDictionary Properties { get; } = new PropertyDictionary();

        public TextSnapshot CurrentSnapshot => new TextSnapshot(text);

        public bool IsModified
        {
            get => isModified;
            set
            {
                if (isModified != value)
                {
                    isModified = value;
                    IsModifiedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ISyntaxLanguage Language
        {
            get => language;
            set
            {
                language = value;
                // Each tagger provider registered on the language makes its tagger for this
                // document.
                foreach (ICodeDocumentTaggerProvider provider in language.GetServices<ICodeDocumentTaggerProvider>())
                {
                    provider.CreateTagger(this);
                }
            }
        }

        public void SetText(string newText)
        {
            Replace(0, text.Length, newText, false);
        }

        public void AppendText(TextChangeTypes changeType, string s)
        {
            Replace(text.Length, 0, s, false);
        }

        public void LoadFile(string path)
        {
            SetText(File.ReadAllText(path));
            FileName = path;
            IsModified = false;
        }

        public void SaveFile(string path)
        {
            File.WriteAllText(path, text);
            IsModified = false;
        }

        /// <summary>
        /// Makes one change, unless a TextChanging handler cancels it; returns whether it was made.
        /// Replacing text by the same text is no change.
        /// </summary>
        public bool Replace(int offset, int removedLength, string insertedText, bool isUserEdit)
        {
            if (text.Substring(offset, removedLength) == insertedText) return true;

            DocumentChangeEventArgs change = new DocumentChangeEventArgs(offset, removedLength, insertedText, isUserEdit);
            TextChanging?.Invoke(this, change);
            if (change.Cancel) return false;

            text = text.Remove(offset, removedLength).Insert(offset, insertedText);
            IsModified = true;
            TextChanged?.Invoke(this, change);
            return true;
        } // Replace()
    }
}
