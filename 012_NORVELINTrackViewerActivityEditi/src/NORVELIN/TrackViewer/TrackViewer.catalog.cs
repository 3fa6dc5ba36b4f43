using GNU.Gettext;

namespace NORVELIN.TrackViewer
{
    // Only the catalog of the track viewer's class, so the consist editor compiles before the
    // track viewer's start does; that class brings its own and replaces this file.
    public partial class TrackViewer
    {
        public static GettextResourceManager catalog = new GettextResourceManager("Contrib");
    }
}
