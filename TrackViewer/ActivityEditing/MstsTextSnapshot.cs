/*
 * Immutable pair of a text and its character encoding, both set only through the constructor.
 */
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class MstsTextSnapshot
    {
        public MstsTextSnapshot(string text, Encoding encoding)
        {
            Text = text;
            Encoding = encoding;
        }
        public string Text { get; private set; }
        public Encoding Encoding { get; private set; }
    }
}
