/*
 * Exercises the console program end to end: each test instance writes four source files and a Grab
 * Pack into a fresh temporary folder, runs the built assembly through dotnet with that folder as
 * its working directory, then checks both its standard output and the files it created. Copied
 * ignores the build tree and the pack, so only what the program wrote is compared. Dispose removes
 * the folder after each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SmoothCopy.Tests {
	/// <summary>
	/// Runs the built program as its users do, in a new folder holding the README's Grab Pack.
	/// </summary>
	public class ConsoleInterfaceTests : IDisposable {
		/// <summary>
		/// Expected result of the unchanged pack: bin is copied because its full,lite types include
		/// the pack's full, and readme names no type. Inject stays in the destination path and the
		/// hidden folder is kept.
		/// </summary>
		private const string All = "dist/release/bin/.hidden/h dist/release/bin/a.dll dist/release/bin/sub/s dist/release/docs/readme.txt";
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own random folder.
		/// </summary>
		private string myFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public ConsoleInterfaceTests() {
			Write("build/release/bin/a.dll", "build/release/bin/.hidden/h", "build/release/bin/sub/s", "build/release/docs/readme.txt");
			File.WriteAllText(Path.Combine(myFolder, "pack.xml"), @"<GrabPack sourceRoot=""build"" destinationRoot=""dist"" inject=""release"" distribution=""full"">
  <Grab path=""bin"" distribution=""full,lite""/>
  <Grab path=""docs/readme.txt""/>
</GrabPack>");
		}

		public void Dispose() {
			Directory.Delete(myFolder, true);
		}

		private void Write(params string[] files) {
			foreach (string file in files) {
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(myFolder, file)));
				File.WriteAllText(Path.Combine(myFolder, file), file);
			}
		}

		private string Run(string commandLine) {
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(SmoothCopier).Assembly.Location + "\" " + commandLine);
			start.WorkingDirectory = myFolder;
			start.RedirectStandardOutput = true;
			using (Process process = Process.Start(start)) {
				// Reading stdout to the end before waiting keeps a full pipe from stalling the
				// child; stderr is not captured.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// The files copied, relative to the folder, sorted and joined by spaces.
		/// </summary>
		private string Copied() {
			// Ordinal order puts .hidden/h before a.dll because '.' sorts before 'a'.
			return string.Join(" ", Directory.GetFiles(myFolder, "*", SearchOption.AllDirectories)
				.Select(file => Path.GetRelativePath(myFolder, file))
				.Where(file => !file.StartsWith("build/") && file != "pack.xml").OrderBy(file => file, StringComparer.Ordinal));
		}

		[Fact]
		public void CopiesEveryGrabAndReportsEachFile() {
			string output = Run("pack.xml");
			Assert.Equal(All, Copied());
			string[] lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
			// Four copy reports, one per file, plus the closing Done line.
			Assert.Equal(5, lines.Length);
			Assert.Contains("build/release/bin/.hidden/h -> dist/release/bin/.hidden/h", lines);
			Assert.Contains("build/release/docs/readme.txt -> dist/release/docs/readme.txt", lines);
			Assert.Equal("Done", lines[4]);
		}

		/// <summary>
		/// With lite,x everything is still copied, since bin lists lite and readme names no type.
		/// With x alone, bin matches nothing, so only readme remains. The last row moves the source
		/// root onto build/release, passes an empty value to -n, writes to out and drops .hidden/h.
		/// </summary>
		[Theory]
		[InlineData("-i pack.xml", "dist/release/bin/a.dll dist/release/bin/sub/s dist/release/docs/readme.txt")]
		[InlineData("--omit-inject-at-destination pack.xml", "dist/bin/.hidden/h dist/bin/a.dll dist/bin/sub/s dist/docs/readme.txt")]
		[InlineData("-d lite,x pack.xml", All)]
		[InlineData("--distribution=x pack.xml", "dist/release/docs/readme.txt")]
		[InlineData("--source-root=build/release -n \"\" -r out --ignore-hidden pack.xml", "out/bin/a.dll out/bin/sub/s out/docs/readme.txt")]
		public void OverridesChangeWhatIsCopied(string commandLine, string expected) {
			Run(commandLine);
			Assert.Equal(expected, Copied());
		}

		[Fact]
		public void QuietPrintsNothing() {
			Assert.Equal("", Run("-q pack.xml"));
			Assert.Equal(All, Copied());
		}

		[Fact]
		public void VersionShowsVersionAndCopyright() {
			Assert.Equal("SmoothCopy v1.0.0\nCopyright (c) 2026 the SmoothCopy developers\n", Run("-v pack.xml"));
			Assert.Equal("", Copied());
		}

		[Theory]
		[InlineData("-h pack.xml")]
		[InlineData("-? pack.xml")]
		[InlineData("--help pack.xml")]
		[InlineData("")]
		public void HelpShowsEveryOptionAndCopiesNothing(string commandLine) {
			string output = Run(commandLine);
			Assert.Contains("--omit-inject-at-destination, -o", output);
			Assert.Equal(commandLine == "", output.Contains("Error: No configuration file specified"));
			Assert.Equal("", Copied());
		}

		[Fact]
		public void ErrorsAreReported() {
			Assert.StartsWith("Error reading Grab Pack: Could not find file", Run("missing.xml"));
			// A missing source folder is reported, yet the run still prints Done.
			Assert.EndsWith("/nowhere/release/bin'. when trying to copy files\nDone\n", Run("-s nowhere pack.xml"));
			string output = Run("pack.xml --inject");
			Assert.StartsWith("Missing required value for option '--inject'.", output);
			Assert.Contains("Usage: SmoothCopy", output);
			Assert.Equal("", Copied());
		}
	}
}
