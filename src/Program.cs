/*
 * Runs mysql_upgrade and then mysqlcheck with optimization over all databases, both from a mysql
 * folder under the working directory, echoing their output and error lines to the console. A
 * nonzero exit code from either tool ends the run, so the check only starts after the upgrade
 * succeeds.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace db_maintenance
{
	class Program
	{
		static void Main(string[] args)
		{
			try
			{
				Console.WriteLine("Upgrading Database...\n");
				// The path is resolved against the current working directory, not the program's
				// folder.
				var upgrader = new Process
				{
					StartInfo = new ProcessStartInfo
					{
						FileName = Path.Combine(Environment.CurrentDirectory, "mysql/mysql_upgrade.exe"),
						Arguments = "--port=1302 --user=db_user --password=<password> --force",
						UseShellExecute = false,
						RedirectStandardOutput = true,
						RedirectStandardError = true
					}
				};
				upgrader.Start();
				// Attaching handlers after Start is fine because no events fire before
				// BeginOutputReadLine; the final event carries null Data, printing a blank line.
				upgrader.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
				{
					Console.WriteLine(e.Data);
				});
				upgrader.ErrorDataReceived += new DataReceivedEventHandler((sender, e) =>
				{
					Console.WriteLine(e.Data);
				});
				upgrader.BeginOutputReadLine();
				upgrader.BeginErrorReadLine();
				// The parameterless wait also lets redirected output drain before ExitCode is
				// read.
				upgrader.WaitForExit();
				if (upgrader.ExitCode != 0)
					throw new Exception("mysql_upgrade.exe: Exit-Code " + upgrader.ExitCode);
				Console.WriteLine("Upgrade durchgeführt.\n");

				Console.WriteLine("Überprüfen und Optimieren... \n");
				var optimizer = new Process
				{
					StartInfo = new ProcessStartInfo
					{
						FileName = Path.Combine(Environment.CurrentDirectory, "mysql/mysqlcheck.exe"),
						Arguments = "--port=1302 --user=db_user --password=<password> --all_databases -o",
						UseShellExecute = false,
						RedirectStandardOutput = true,
						RedirectStandardError = true
					}
				};

				optimizer.Start();
				optimizer.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
				{
					Console.WriteLine(e.Data);
				});
				
				optimizer.ErrorDataReceived += new DataReceivedEventHandler((sender, e) =>
				{
					Console.WriteLine(e.Data);
				});
				optimizer.BeginOutputReadLine();
				optimizer.BeginErrorReadLine();
				optimizer.WaitForExit();
				if (optimizer.ExitCode != 0)
					throw new Exception("mysqlcheck.exe: Exit-Code " + optimizer.ExitCode);
				Console.WriteLine("Abgeschlossen. Bitte mysql-Server neu starten! By By.\n");
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
				// Main returns void, so this is how callers see failure.
				Environment.ExitCode = 1;
			}
		}
	}
}
