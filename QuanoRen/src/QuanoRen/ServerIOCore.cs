/*
 * Holds the server domain as a mutable static; WebUrls builds dashboard addresses from it on each
 * read.
 */
namespace QuanoRen
{
    public static class ServerIOCore
    {
        public static string Domain = "vendor.example";
    }
}
