// Stand-in for Actipro SyntaxEditor for WPF, which no package registry here serves: a plain-text
// editor, written from StanIDE's own calls. It has no colouring, and its margins draw nothing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using ActiproSoftware.Text.Implementation;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// A multi-line editor of its Document. The text box shows the document's text; a user's edit
    /// goes to the document, and one that the document refuses is taken back.
    /// </summary>
    public class SyntaxEditor : TextBox
    {
        bool isShowingDocumentChange;

        public SyntaxEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new FontFamily("Consolas");
            ActiveView = new EditorView(this);
            Document.TextChanged += Document_TextChanged;
            Document.IsModifiedChanged += (sender, e) => DocumentIsModifiedChanged?.Invoke(this, new RoutedEventArgs());
        }

        public event RoutedEventHandler DocumentIsModifiedChanged;

        public CodeDocument Document { get; } = new CodeDocument();

        public EditorView ActiveView { get; }

        public PrintSettings PrintSettings { get; } = new PrintSettings();

        public bool IsLineNumberMarginVisible { get; set; }
        public Brush LineNumberMarginBackground { get; set; }
        public bool IsOutliningMarginVisible { get; set; }
        public bool IsSelectionMarginVisible { get; set; }

        void Document_TextChanged(object sender, DocumentChangeEventArgs e)
        {
            // A user's edit is already shown. The program's changes are made in the text box in
            // place, so that appending a line does not copy the whole text.
            if (e.IsUserEdit) return;
            isShowingDocumentChange = true;
            Select(e.Offset, e.RemovedLength);
            SelectedText = e.InsertedText;
            Select(e.Offset + e.InsertedText.Length, 0);
            isShowingDocumentChange = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (isShowingDocumentChange) return;
            foreach (TextChange change in e.Changes)
            {
                if (!Document.Replace(change.Offset, change.RemovedLength, Text.Substring(change.Offset, change.AddedLength), true))
                {
                    isShowingDocumentChange = true;
                    Text = Document.CurrentSnapshot.Text;
                    CaretIndex = change.Offset;
                    isShowingDocumentChange = false;
                    return;
                }
            }
        } // OnTextChanged()

        /// <summary>
        /// Prints the text through WPF's print dialog, under PrintSettings.DocumentTitle.
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                FlowDocument pages = new FlowDocument(new Paragraph(new Run(Text)))
                {
                    FontFamily = FontFamily,
                    FontSize = FontSize,
                    PageWidth = printDialog.PrintableAreaWidth,
                    PageHeight = printDialog.PrintableAreaHeight,
                    ColumnWidth = printDialog.PrintableAreaWidth,
                    PagePadding = new Thickness(48)
                };
                printDialog.PrintDocument(((IDocumentPaginatorSource)pages).DocumentPaginator, PrintSettings.DocumentTitle);
            }
        } // ShowPrintPreviewDialog()
    }

    public class PrintSettings
    {
        public string DocumentTitle { get; set; } = "";
    }

    public class EditorView
    {
        public EditorView(TextBox textBox)
        {
            Selection = new EditorSelection(textBox);
        }

        public EditorSelection Selection { get; }
    }

    public class EditorSelection
    {
        readonly TextBox textBox;

        public EditorSelection(TextBox textBox)
        {
            this.textBox = textBox;
        }

        /// <summary>
        /// Setting it moves the caret there.
        /// </summary>
        public int StartOffset
        {
            get => textBox.SelectionStart;
            set => textBox.Select(value, 0);
        }
    }
}
