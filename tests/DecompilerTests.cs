using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Xunit;

namespace Sample
{
	/// <summary>
	/// Its metadata name is Box`1, so the test checks that the arity suffix is dropped in Box.cs,
	/// that Inner stays inside it and that the anonymous type from Anonymous gets no file.
	/// </summary>
	public class Box<T>
	{
		public class Inner
		{
		}

		public object Anonymous()
		{
			return new { Value = 1 };
		}
	}
}

public class DecompilerTests
{
	[Fact]
	public void WritesOneFilePerTopLevelType()
	{
		string output = Directory.CreateTempSubdirectory().FullName;
		Decompiler.Main(new[] { typeof(DecompilerTests).Assembly.Location, output });
		Assert.Contains("public class Inner", File.ReadAllText(Path.Combine(output, "Sample", "Box.cs")));
		Assert.False(File.Exists(Path.Combine(output, "Sample", "Inner.cs")));
		Assert.True(File.Exists(Path.Combine(output, "DecompilerTests.cs")));
		Assert.DoesNotContain(Directory.GetFiles(output, "*", SearchOption.AllDirectories), f => f.Contains("AnonymousType"));
	}

	[Fact]
	public void FailuresPrintToStandardErrorAndExitWithOne()
	{
		Assert.Contains("Decompiler <Library> <Output>", Run());
		Assert.Contains("missing.dll", Run(Path.Combine(AppContext.BaseDirectory, "missing.dll"), "output"));
	}

	private static string Run(params string[] arguments)
	{
		// Runs the built program through dotnet so that its exit code and standard error can be
		// read.
		var process = Process.Start(new ProcessStartInfo("dotnet", arguments.Prepend(typeof(Decompiler).Assembly.Location)) { RedirectStandardError = true });
		string error = process.StandardError.ReadToEnd();
		process.WaitForExit();
		Assert.Equal(1, process.ExitCode);
		return error;
	}
}
