/*
 * Builds the local path for a downloaded icon: a "workitems" folder under ".jazz" in the temp
 * directory, joined with a file name taken from the icon URL. Either folder is created first if it
 * is missing. The file itself is not created here.
 */
using System;
using System.IO;

using com.ibm.team.foundation.core.io;

namespace com.ibm.team.workitem.client.util
{
    public class WorkItemPathUtility
    {
        public static String GetFilePathFromIconURL(String iconURL)
        {

            const String workItemFolder = "workitems";
            String fileName = ResilientPath.GetFileName(iconURL);
            String tempPath = ResilientPath.Combine(Path.GetTempPath(), ".jazz");
            bool exists = Directory.Exists(tempPath);

            if (!exists)
            {
                Directory.CreateDirectory(tempPath);
            }

            String workItemTempStorageFolder = ResilientPath.Combine(tempPath, workItemFolder);
            exists = Directory.Exists(workItemTempStorageFolder);

            if (!exists)
            {
                Directory.CreateDirectory(workItemTempStorageFolder);
            }
            String path = ResilientPath.Combine(workItemTempStorageFolder, fileName);

            return path;
        }
    }
}
