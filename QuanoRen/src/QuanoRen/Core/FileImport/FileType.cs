/*
 * Four file kinds with default values 0 to 3 in declared order.
 */
namespace QuanoRen.Core.FileImport
{
    public enum FileType
    {
        Image,
        Video,
        Sound,
        Model
    }
}
