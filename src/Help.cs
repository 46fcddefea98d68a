/*
 * Keeps the command-line help as a single verbatim string constant, so the text can be printed
 * exactly as written.
 */
namespace SmoothCopy {
	/// <summary>
	/// The help screen: the usage line and every option in its long and short forms.
	/// </summary>
	class Help {
		/// <summary>
		/// The literal opens with a line break, so the usage line starts on a fresh line. The
		/// columns are lined up with literal spaces, so any edit must keep that padding by hand.
		/// </summary>
		public const string Explain = @"
Usage: SmoothCopy [options] GrabPack.xml

Copies the files listed in the Grab Pack. Options override the Grab Pack's settings:
  --source-root=PATH, -s PATH       folder the grabs are copied from
  --destination-root=PATH, -r PATH  folder the grabs are copied to
  --inject=NAME, -n NAME            folder put between the root and each grab's path
  --distribution=A,B, -d A,B        copy only grabs of these distribution types
  --omit-inject-at-destination, -o  leave the inject folder out at the destination
  --ignore-hidden, -i               skip hidden folders and all they hold
  --quiet, -q                       print nothing while copying
  --version, -v                     show the version and copyright
  --help, -h, -?                    show this screen";
	}
}
