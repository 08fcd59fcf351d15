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
			Assembly.Load("db_maintenance").EntryPoint.Invoke(null, new object[] { new string[0] });
			return output.ToString();
		}

		[Fact]
		public void UpgradesThenChecksAndOptimizesAllTables()
		{
			var output = Run(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
			var optimizing = output.IndexOf("Überprüfen und Optimieren");
			Assert.Matches(@"(?s)Phase (\d+)/\1:.*Upgrade durchgeführt", output.Substring(0, optimizing));
			Assert.Matches(@"mysql\.db +OK", output.Substring(optimizing));
			Assert.Contains("Abgeschlossen. Bitte mysql-Server neu starten! By By.", output);
		}

		[Fact]
		public void ToolThatCannotStartEndsRunWithMessage()
		{
			var output = Run(AppContext.BaseDirectory);
			Assert.Contains("mysql_upgrade.exe", output);
			Assert.DoesNotContain("Upgrade durchgeführt", output);
		}
	}
}
