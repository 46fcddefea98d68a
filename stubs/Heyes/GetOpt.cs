// Stand-in for the Heyes GetOpt library, an outside option parser that no registry serves. It holds
// only what SmoothCopy calls and hands the parsing on to the Mono.Options package.
using System.Collections.Generic;
using Mono.Options;

namespace Heyes {
	/// <summary>
	/// Parses the command line against the options given to SetOpts; the rest are kept in Args.
	/// </summary>
	public class GetOpt {
		private string[] myCommandLine;
		private OptionSet myOptions = new OptionSet();
		private Dictionary<string, string> myValues = new Dictionary<string, string>();
		private List<string> myArgs = new List<string>();

		public GetOpt(string[] args) {
			myCommandLine = args;
		}

		/// <summary>
		/// The non-option arguments, in the order given.
		/// </summary>
		public List<string> Args {
			get { return myArgs; }
		}

		/// <summary>
		/// Defines the options: a trailing "=" marks one that takes a value, the rest are flags.
		/// </summary>
		public void SetOpts(string[] options) {
			foreach (string option in options) {
				string name = option.TrimEnd('=');
				myOptions.Add(option, delegate(string value) { myValues[name] = value; });
			}
		}

		/// <summary>
		/// Parses the command line; throws when an option that takes a value is given none.
		/// </summary>
		public void Parse() {
			myArgs = myOptions.Parse(myCommandLine);
		}

		public bool IsDefined(string option) {
			return myValues.ContainsKey(option);
		}

		public string GetOptionArg(string option) {
			return myValues[option];
		}
	}
}
