// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): the document, range and
// bookmark interfaces behind an Outlook inspector's editor, with only the members the add-in
// calls and its `ref object` parameters. Plain interfaces (no COM); an in-memory Outlook
// implements them.
namespace Microsoft.Office.Interop.Word
{
    public enum WdUnits
    {
        wdWord = 2
    }

    public interface Document
    {
        Bookmarks Bookmarks { get; }

        Words Words { get; }

        Range Range(ref object Start, ref object End);
    }

    public interface Range
    {
        int Start { get; }

        int End { get; }

        Bookmarks Bookmarks { get; }

        Words Words { get; }

        Paragraphs Paragraphs { get; }

        Range Previous(ref object Unit, ref object Count);

        Range Next(ref object Unit, ref object Count);

        int Delete(ref object Unit, ref object Count);

        void InsertAfter(string Text);

        void InsertParagraph();

        void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment);

        void Copy();

        void Paste();
    }

    public interface Bookmarks
    {
        // Exists and Item (by name or 1-based position) are what the project's Bookmarks.Get
        // extension looks a bookmark up with.
        Bookmark Item(ref object Index);

        bool Exists(string Name);

        Bookmark Add(string Name, ref object Range);
    }

    public interface Bookmark
    {
        int Start { get; }

        int End { get; set; }

        Range Range { get; }
    }

    public interface Words
    {
        Range Last { get; }
    }

    public interface Paragraphs
    {
        Paragraph Last { get; }
    }

    public interface Paragraph
    {
        Range Range { get; }
    }
}
