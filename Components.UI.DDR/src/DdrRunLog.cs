/*
 * Appends text lines to a daily log file under a year and month folder. When the session raises
 * SaveForExit, it packs that month folder's .log files into a monthly zip and deletes them. The
 * folder and file name are fixed from the start-up time in the constructor, so a process running
 * past midnight keeps writing to the start day's file. Writes are serialized by a lock, and both
 * writing and archiving swallow any exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Components.UI.Config;
using Ionic.Zip;

namespace Components.UI.DDR
{
    public class DdrRunLog
    {
        //Locations
        string currentLogFilePath;
        string currentDirectory;
        string topDirectory;

        //Locks
        object currentLogLock = new object();

        //Start-up time
        private DateTime now = DateTime.Now;

        private string startYear; //since used in two different places within ctor
        private string startMonth;
        private string startDay;
        private string monthLabel;

        public DdrRunLog(string LogDirectory)
        {
            // Archiving happens only through this subscription to the session's exit event.
            SessionHandler.GetSessionHandler().SaveForExit += OnSaveForExit;

            topDirectory = LogDirectory;

            startYear = now.ToString("yyyy");
            startMonth = now.ToString("MM");
            startDay = now.ToString("dd");
            // The label is the two-digit month followed by the full month name in parentheses; the
            // closing parenthesis is a literal in the format string.
            monthLabel = startMonth + " (" + now.ToString("MMMM)");

            // Logs go under the given directory, in a year folder and then the month-label folder.
            currentDirectory = Path.Combine(LogDirectory, startYear + "\\" + monthLabel + "\\");

            if (!Directory.Exists(currentDirectory))
                Directory.CreateDirectory(currentDirectory);

            // One file per day, named year-month-day with a .log extension.
            currentLogFilePath = currentDirectory + string.Format("{0}-{1}-{2}.log", startYear, startMonth, startDay);
        }

        void OnSaveForExit(object sender, EventArgs e)
        {
            string zippedFile = currentDirectory + monthLabel + ".zip";

            ZipFile zip = null;

            //Zip up any un-zipped log files of the month
            try
            {
                if (File.Exists(zippedFile))
                {
                    zip = ZipFile.Read(zippedFile);
                }
                else
                {
                    zip = new ZipFile(zippedFile);
                }

                foreach (string path in Directory.EnumerateFiles(currentDirectory, "*.log"))
                {
                    string zippedFilePath = path;

                    uint index = 0;
                    // A log whose name already exists in the zip gets a two-digit suffix starting
                    // at (02) and is bumped until unique; for example, if name.log is taken, it
                    // becomes name (02).log, then name (03).log.
                    while (zip.Any(entry => string.Equals(entry.FileName, Path.GetFileName(zippedFilePath), StringComparison.OrdinalIgnoreCase)))
                    {
                        zippedFilePath = string.Format("{0} ({1:00}).log", currentDirectory + Path.GetFileNameWithoutExtension(path), ++index + 1);
                    }
                    if (index > 0)
                    {
                        // The file on disk is renamed so the zip entry takes the new name.
                        File.Move(path, zippedFilePath);
                    }
                    // The empty path puts the entry at the zip's root.
                    zip.AddFile(zippedFilePath, "");
                }
                zip.Save();

                // Logs are deleted only after Save succeeds, because any earlier exception jumps
                // straight to the empty catch.
                foreach (string path in Directory.EnumerateFiles(currentDirectory, "*.log"))
                {
                    File.Delete(path);
                }
            }
            catch
            {
            }
        }

        public void WriteLineToLog(string LogString)
        {
            // Thread safety
            lock (currentLogLock)
            {
                try
                {
                    // File.AppendText creates the file if it is missing; an I/O failure drops the
                    // line without notice.
                    using (StreamWriter sw = File.AppendText(currentLogFilePath))
                    {
                        sw.WriteLine(LogString); 
                    }
                }
                catch
                {
                    return;
                }
            }
        }
    }
}
