using System.IO;

namespace com.ibm.team.filesystem.client
{
    public static class PathUtil
    {
        /// <returns>the '/' separated path of the daemon ("/src/main.c") as a relative path of this system ("src\main.c")</returns>
        public static string GetResourcePath(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : path.Trim('/').Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
