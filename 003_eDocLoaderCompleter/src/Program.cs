/*
 * Gives the package whose Get-AppxPackage output names microsoft.microsoftedge a loopback
 * exemption, then starts eDocLoader.exe. Main runs the exemption step first and ignores any
 * exception from it, so the launch still happens. NormalizeEdgeSettings reads the package family
 * name from the PowerShell listing and passes it to CheckNetIsolation. RunPowerShell is the shared
 * helper: it appends each output line to the caller's list and turns errors into an "ERROR: "
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace eDocLoaderCompleter
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Please, wait. This window will be closed automatically");

            try
            {
                // User can be landing in these scripts from the Web, independently of a previous install,
                // so, we have to take care of this app Edge configuration regardless of the install

                NormalizeEdgeSettings(); // Edge settings for local app
            }
            catch
            {
            }

            try
            {
                // Normal flow to run eDoc

                string completePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                completePath = new Uri(completePath).LocalPath;
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(completePath), "eDocLoader.exe");
                // The loader sits in the same folder as this executable, and this process does not
                // wait for it.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = false });
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                // Keeps the console open so the error can be read before the window closes.
                Console.ReadKey();
            }
        }


        private static void RunPowerShell(string scriptText, List<string> lstResult)
        {
            try
            {
                // Both are released also when opening or invoking throws.
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                using (PowerShell pipeline = PowerShell.Create())
                {
                    runspace.Open();
                    pipeline.Runspace = runspace;
                    pipeline.AddScript(scriptText);
                    // Out-String formats objects as text, producing the "Name : value" lines, with
                    // blank lines between records, that NormalizeEdgeSettings parses.
                    pipeline.AddCommand("Out-String");

                    var results = pipeline.Invoke();
                    runspace.Close();

                    foreach (PSObject obj in results)
                    {
                        // Blank lines are kept because they mark where one package record ends.
                        System.IO.StringReader reader = new System.IO.StringReader(obj.ToString());
                        string line;
                        while ((line = reader.ReadLine()) != null)
                            lstResult.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures become output rather than exceptions, so a caller's parsing simply
                // finds no match and returns.
                lstResult.Add("ERROR: " + ex.Message);
            }
        }
        static void NormalizeEdgeSettings()
        {
            List<string> lstResult = new List<string>();

            try
            {
                // Let's see if edge is installed, independently of being under appx settings or not for eDoc.
                RunPowerShell("Get-AppxPackage", lstResult);

                if (lstResult.Count == 0)
                {
                    return;
                }

                bool blnEdge = false;
                int i = 0;
                foreach (string strX in lstResult)
                {
                    string lowerCase = strX.ToLower();
                    // Matches a line such as "Name : Microsoft.MicrosoftEdge"; i keeps that line's
                    // index so the next scan starts inside the same record.
                    if (lowerCase.Contains("name") && lowerCase.Contains("microsoft.microsoftedge"))
                    {
                        blnEdge = true;
                        break;
                    }
                    i++;
                }

                if (!blnEdge) return;

                string family = "";
                for (int j = i; j < lstResult.Count; j++)
                {
                    string strX = lstResult[j];

                    // A blank line ends the record, so a family name from another package is never
                    // taken.
                    if (String.IsNullOrEmpty(strX))
                    {
                        break;
                    }

                    strX = strX.ToLower();
                    // The package family name is taken from the PowerShell output.
                    if (strX.Contains("packagefamilyname"))
                    {
                        int indexColon = strX.IndexOf(":");
                        if (indexColon < 0)
                        {
                            return;
                        }
                        // The value is lowercased, and everything after the first colon is kept:
                        // "packagefamilyname : abc_xyz" gives "abc_xyz".
                        family = strX.Substring(indexColon + 1).Trim();
                        break;
                    }
                }

                if (family == "")
                {
                    return;
                }

                lstResult.Clear();

                // The backtick is escaped first so the backticks added for $ and the quote are not
                // doubled; the name then stays literal inside the double-quoted argument.
                string safeFamily = family.Replace("`", "``").Replace("$", "`$").Replace("\"", "`\"");
                string cmd = "CheckNetIsolation LoopbackExempt -a -n=\"" + safeFamily + "\"";
                RunPowerShell(cmd, lstResult);
                i = 0;
                // Skips leading blank lines so the first real line of the tool's reply is checked.
                while (i < lstResult.Count && string.IsNullOrEmpty(lstResult[i]))
                {
                    i++;
                }
                if (i == lstResult.Count)
                {
                    Console.WriteLine("No response from loopback");
                    Console.ReadKey();
                    return;
                }
                // Any reply without "ok", including an "ERROR: " line from RunPowerShell, is shown
                // and waits for a key.
                if (!lstResult[i].ToLower().Trim().Contains("ok"))
                {
                    Console.WriteLine("Loopback definition cannot be completed: " + lstResult[i]);
                    Console.ReadKey();
                }
            }
            catch (Exception)
            {
                //Do nothing          
                return;
            }
        }
    }
}
