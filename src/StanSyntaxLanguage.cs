using ActiproSoftware.Text.Implementation;

namespace StanIDE
{
    /// <summary>
    /// The language of the program editor, keyed "Stan".
    /// </summary>
    public class StanSyntaxLanguage : SyntaxLanguage
    {
        public StanSyntaxLanguage() : base("Stan")
        {
        }
    }
}
