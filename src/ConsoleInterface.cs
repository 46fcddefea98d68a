/*
 * Command-line entry point that parses options with GetOpt and builds a SmoothCopier from the
 * configuration file named by the first non-option argument. It then overrides the copier's
 * settings from any options given and runs the copy. Version and help requests return before the
 * copier is built, and a missing configuration file prints an error followed by help. Messages
 * from the copier reach the console through the Output relay, which the quiet flag silences. The
 * flag is set before the copier is created, so every message sent through the relay already
 * honours it.
 */
using System;
using System.Reflection;
using Heyes;

namespace SmoothCopy {
	class ConsoleInterface {
		/// <summary>
		/// Read by Output on every message and set at most once, in Main, after parsing.
		/// </summary>
		private static bool myQuiet = false;

		private static void Main(string[] args) {
			GetOpt myGetOptions = new GetOpt(args);
			// Names ending in "=" are the ones later read with GetOptionArg. The rest are only
			// tested with IsDefined.
			string[] definedParams = new string[] {DefinedParameters.sourceRoot + "=", DefinedParameters.sourceRootShort + "=",
					DefinedParameters.destinationRoot + "=", DefinedParameters.destinationRootShort + "=",
					DefinedParameters.inject + "=", DefinedParameters.injectShort + "=",
					DefinedParameters.distribution + "=", DefinedParameters.distributionShort + "=",
					DefinedParameters.omitInject, DefinedParameters.omitInjectShort,
					DefinedParameters.ignoreHidden, DefinedParameters.ignoreHiddenShort,
					DefinedParameters.help, DefinedParameters.helpShort1, DefinedParameters.helpShort2,
					DefinedParameters.version, DefinedParameters.versionShort,
					DefinedParameters.quiet, DefinedParameters.quietShort};
			SmoothCopier smoothCopier;
			try {
				myGetOptions.SetOpts(definedParams);
				myGetOptions.Parse();
				// Checked before the argument count, so asking for the version works without a
				// configuration file.
				if (myGetOptions.IsDefined(DefinedParameters.version) || myGetOptions.IsDefined(DefinedParameters.versionShort)) {
					// Show version and exit with no errors.
					ShowVersion();
					return;
				}
				bool wasConfigOmitted = false;
				// Args holds the non-option arguments, and only the first one is used.
				if (myGetOptions.Args.Count < 1) {
					Console.WriteLine();
					Console.WriteLine("Error: No configuration file specified");
					Console.WriteLine("SmoothCopy requires an XML configuration file in order to copy files");
					Console.WriteLine("Please consult the documentation for further information");
					Console.WriteLine();
					wasConfigOmitted = true;
				}
				// A missing configuration file joins the help path, so Main returns normally after
				// printing help.
				if (myGetOptions.IsDefined(DefinedParameters.help) || myGetOptions.IsDefined(DefinedParameters.helpShort1)
					|| myGetOptions.IsDefined(DefinedParameters.helpShort2) || wasConfigOmitted) {
					// Show help and exit with no errors.
					Explain();
					return;
				}
				if (myGetOptions.IsDefined(DefinedParameters.quiet) || myGetOptions.IsDefined(DefinedParameters.quietShort)) {
					// Quiet the program.
					myQuiet = true;
				}
				try {
					// If construction throws, the message is printed and Main returns before any
					// option is applied.
					smoothCopier = new SmoothCopier(myGetOptions.Args[0].ToString(), new Relay(Output));
				} catch (Exception eBoom) {
					Console.WriteLine("Error reading Grab Pack: " + eBoom.Message);
					return;
				}
				if (myGetOptions.IsDefined(DefinedParameters.sourceRoot) || myGetOptions.IsDefined(DefinedParameters.sourceRootShort)) {
					// When both the long and short forms are given, the long form's value wins.
					smoothCopier.SourceRoot = (myGetOptions.IsDefined(DefinedParameters.sourceRoot)) ? myGetOptions.GetOptionArg(DefinedParameters.sourceRoot) : myGetOptions.GetOptionArg(DefinedParameters.sourceRootShort);
				}
				if (myGetOptions.IsDefined(DefinedParameters.destinationRoot) || myGetOptions.IsDefined(DefinedParameters.destinationRootShort)) {
					smoothCopier.DestinationRoot = (myGetOptions.IsDefined(DefinedParameters.destinationRoot)) ? myGetOptions.GetOptionArg(DefinedParameters.destinationRoot) : myGetOptions.GetOptionArg(DefinedParameters.destinationRootShort);
				}
				if (myGetOptions.IsDefined(DefinedParameters.distribution) || myGetOptions.IsDefined(DefinedParameters.distributionShort)) {
					// The value is split on commas, so "a,b" gives two entries and "a,,b" gives
					// three, one of them empty.
					smoothCopier.DistributionTypes = (myGetOptions.IsDefined(DefinedParameters.distribution)) ? myGetOptions.GetOptionArg(DefinedParameters.distribution).Split(new char[] {','}) : myGetOptions.GetOptionArg(DefinedParameters.distributionShort).Split(new char[] {','});
				}
				if (myGetOptions.IsDefined(DefinedParameters.inject) || myGetOptions.IsDefined(DefinedParameters.injectShort)) {
					smoothCopier.Inject = (myGetOptions.IsDefined(DefinedParameters.inject)) ? myGetOptions.GetOptionArg(DefinedParameters.inject) : myGetOptions.GetOptionArg(DefinedParameters.injectShort);
				}
				// These two flags are assigned on every run and are false when neither form of the
				// option appears.
				smoothCopier.OmitHiddenFolders = myGetOptions.IsDefined(DefinedParameters.ignoreHidden) || myGetOptions.IsDefined(DefinedParameters.ignoreHiddenShort);
				smoothCopier.OmitInjectInDestination = myGetOptions.IsDefined(DefinedParameters.omitInject) || myGetOptions.IsDefined(DefinedParameters.omitInjectShort);
			} catch (Exception eSucks) {
				Console.WriteLine(eSucks.Message);
				Console.WriteLine(eSucks.StackTrace);
				Explain();
				return;
			}
			try {
				// Outside the setup try, so smoothCopier is assigned on every path that reaches
				// here.
				smoothCopier.CopyFiles();
			} catch (Exception eGrr) {
				// The inner exception is printed before the outer message, and it prints as an
				// empty line when there is none.
				Console.WriteLine(eGrr.InnerException);
				Console.WriteLine("Error: " + eGrr.Message + " when trying to copy files");
			}
			// Sent through Output, so "Done" appears even after a copy failure unless quiet was
			// requested.
			Output("Done");
		}

		/// <summary>
		/// Pairs each long option name with its short form. Both spellings are registered in Main,
		/// and either one triggers the option.
		/// </summary>
		private class DefinedParameters {
			public const string sourceRoot = "source-root";
			public const string sourceRootShort = "s";
			public const string destinationRoot = "destination-root";
			public const string destinationRootShort = "r";
			public const string inject = "inject";
			public const string injectShort = "n";
			public const string distribution = "distribution";
			public const string distributionShort = "d";
			public const string quiet = "quiet";
			public const string quietShort = "q";
			public const string omitInject = "omit-inject-at-destination";
			public const string omitInjectShort = "o";
			public const string ignoreHidden = "ignore-hidden";
			public const string ignoreHiddenShort = "i";
			public const string help = "help";
			public const string helpShort1 = "h";
			public const string helpShort2 = "?";
			public const string version = "version";
			public const string versionShort = "v";
		}

		private static void Output(string message) {
			if (!myQuiet)
				Console.WriteLine(message);
		}
		private static void Explain() {
			ShowVersion();
			Console.WriteLine(Help.Explain);
			Console.WriteLine();
		}

		private static void ShowVersion() {
			Console.WriteLine("SmoothCopy v" + SmoothCopier.Version);
			object[] copyrightAttributes = typeof(SmoothCopier).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
			AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)copyrightAttributes[0];
			Console.WriteLine(copyright.Copyright);
		}
	}
}
