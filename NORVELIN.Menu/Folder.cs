namespace NORVELIN.Menu
{
    /// <summary>An install folder, holding ROUTES and TRAINS.</summary>
    public class Folder
    {
        public readonly string Path;

        public Folder(string path)
        {
            Path = path;
        }
    }
}
