/*
 * Tracks one conversion's source and internal paths, result images and completion.
 */
namespace VeldeRen
{
    public class ConversionItem
    {
        public string SourcePath, InternalPath;
        public string[] ResultImages;
        public bool Completed = false;
    }
}
