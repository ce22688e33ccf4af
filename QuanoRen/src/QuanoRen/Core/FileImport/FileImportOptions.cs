namespace QuanoRen.Core.FileImport
{
    public class FileImportOptions
    {
        public FileType[] FileTypes;
        /// <summary>
        /// All limits default to -1; nothing here checks them.
        /// </summary>
        public int ImageMaxResolution = -1;
        public int ImageMaxSize = -1;
        public int VideoMaxSize = -1;
        public int SoundMaxSize = -1;
        public int ModelMaxSize = -1;
    }
}
