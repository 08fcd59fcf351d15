/*
 * Runs the db_maintenance entry point in-process from a prepared working directory, then checks
 * its captured console text and exit code. Run sets process-wide state (console writer, current
 * directory, exit code) before each invocation, so every test sees only its own run.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace db_maintenance
{
	public class ProgramTests
	{
		static string Run(string directory)
		{
			var output = new StringWriter();
			Console.SetOut(output);
			Environment.CurrentDirectory = directory;
			// ExitCode persists across runs in one process; resetting it keeps an earlier failing
			// run's 1 from satisfying a later assertion.
			Environment.ExitCode = 0;
			Assembly.Load("db_maintenance").EntryPoint.Invoke(null, new object[] { new string[0] });
			return output.ToString();
		}

		[Fact]
		public void UpgradesThenChecksAndOptimizesAllTables()
		{
			var output = Run(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
			var optimizing = output.IndexOf("Überprüfen und Optimieren");
			// The backreference \1 requires the phase number to equal the total, such as 3/3, so
			// the last phase is reached before optimizing starts.
			Assert.Matches(@"(?s)Phase (\d+)/\1:.*Upgrade durchgeführt", output.Substring(0, optimizing));
			Assert.Matches(@"mysql\.db +OK", output.Substring(optimizing));
			Assert.Contains("Abgeschlossen", output);
		}

		[Theory]
		[InlineData("missing", "mysql_upgrade.exe", "durchgeführt")]
		[InlineData("ls", "--help", "durchgeführt")]
		[InlineData("true", "--help", "Abgeschlossen")]
		public void FailingToolEndsRunWithItsErrorsAndExitCode(string upgrade, string error, string success)
		{
			// ls rejects the tools' options on stderr and exits with 2.
			var tools = Directory.CreateTempSubdirectory().CreateSubdirectory("mysql").FullName;
			// With "missing", the link target does not exist, so the upgrade tool cannot start.
			File.CreateSymbolicLink(tools + "/mysql_upgrade.exe", "/bin/" + upgrade);
			File.CreateSymbolicLink(tools + "/mysqlcheck.exe", "/bin/ls");
			var output = Run(tools + "/..");
			Assert.Contains(error, output);
			Assert.DoesNotContain(success, output);
			Assert.Equal(1, Environment.ExitCode);
		}
	}
}
