/*
 * Process lookup and termination by name, the location of the assembly holding this class, console
 * and text-file helpers. Every member is static and keeps no state. Process names are compared
 * after ToLower, or matched by GetProcessesByName. The two file helpers let exceptions from
 * opening, reading or writing reach the caller after catching them.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections;


namespace _veltavo.org.util
{
    public class Helper
    {

        public static bool DoesProcessExists(string name)
        {
            Process[] procs = Process.GetProcesses();
            bool bReturn = false;
            // Scans every running process and stops at the first name match. The result is false
            // when nothing matches.
            foreach (Process p in procs)
		    {
                // Both sides are lowercased, so "Notepad" matches "notepad". ProcessName carries
                // no ".exe" extension.
                if (p.ProcessName.ToLower().Equals(name.ToLower()))
                {
                    bReturn = true;
                    break;
                }
            }
            return bReturn;  
         }

        public static bool KillDuplicateProcesses(string name)
        {
            Process[] procs = Process.GetProcesses();
            bool bReturn = false;
            Process ownProc = Process.GetCurrentProcess();

            foreach (Process p in procs)
            {
                // Comparing Ids skips the calling process, so it outlives its own duplicates while
                // every other process with the same name is killed.
                if (p.Id != ownProc.Id)
                    if (p.ProcessName.ToLower().Equals(name.ToLower()))
                    {
                        p.Kill();
                        bReturn = true;
                    }
            }
            return bReturn;  
        }

        public static void KillProcess(string name)
        {
            Process[] procs = Process.GetProcessesByName(name);
            foreach (Process p in procs)
            {
                p.Kill();
            }
        }

        /// <summary>
        /// Assembly.Location is the file that holds this library's code, which is not necessarily
        /// the program's entry executable.
        /// </summary>
        public static string GetExecutingAssemblyLocation
        {
            get
            {
                Assembly exeAss = Assembly.GetExecutingAssembly();
                return exeAss.Location;
            }
        }

        public static void collectionToConsole(ICollection col)
        {
            foreach (object o in col)
            {
                // Each element goes on its own line. A blank line follows the whole collection.
                Console.WriteLine(o.ToString());
            }
            Console.WriteLine("");
        }

        public static int countReturns(string x)
        {
            int nReturns = 0;
            // Only '\n' is counted, so "a\r\nb" gives 1, and a text with no trailing newline
            // counts one less than its line count.
            foreach (char c1 in x)
            {
                if (c1.Equals('\n'))
                    nReturns++; 
            }
            return nReturns;        
        }

        /// <summary>
        /// Creates a Textfile from the given string. 
        /// </summary>
        /// <param name="text">Text to be written</param>
        /// <param name="fileName">Filename includes path</param>
        public static void StringToFile(string text, string fileName)
        {
            try
            {
                // FileMode.Create makes a new file or truncates an existing one to zero length
                // before writing.
                using (System.IO.FileStream f = new System.IO.FileStream(fileName,System.IO.FileMode.Create))
                using (System.IO.StreamWriter w = new System.IO.StreamWriter(f))
                {
                    w.Write(text);
                    w.Flush();
                    w.Close();
                    f.Close();
                }
            }
            catch(Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns the Text of a Textfile
        /// </summary>
        /// <param name="fileName">Includes Path</param>
        /// <returns>Text of File</returns>
        public static string TextFileToString(string fileName)
        {
            System.Text.StringBuilder mySB = new System.Text.StringBuilder();

            try
            {
                
                // FileShare.Read lets other readers open the file at the same time but refuses
                // writers while it is open.
                using (System.IO.FileStream f = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ))
                using (System.IO.StreamReader r = new System.IO.StreamReader(f))
                {
                    string s = null;
                    while ((s = r.ReadLine()) != null)
                    {
                        mySB.Append(s);
                        // ReadLine strips each line ending, and every line, the last included, is then
                        // followed by "\r\n". Two lines "a" and "b" give "a\r\nb\r\n".
                        mySB.Append("\r\n");
                    }
                    r.Close();
                    f.Close();
                }
            }
            catch(Exception ex)
            {
                throw;
            }
            return mySB.ToString();
        }
    }
}
