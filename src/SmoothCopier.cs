using System;
using System.IO;
using System.Xml;

namespace SmoothCopy {
	/// <summary>
	/// Copies the files a Grab Pack lists, an XML file whose root element gives the default
	/// roots, inject folder and distribution types, and whose Grab elements name what to copy.
	/// </summary>
	public class SmoothCopier {
		/// <summary>
		/// The program's version, taken from the assembly.
		/// </summary>
		public static readonly string Version = typeof(SmoothCopier).Assembly.GetName().Version.ToString(3);

		public string SourceRoot;
		public string DestinationRoot;
		public string Inject;
		public string[] DistributionTypes;
		public bool OmitHiddenFolders;
		public bool OmitInjectInDestination;

		private XmlNodeList myGrabs;
		private Relay myOutput;

		/// <summary>
		/// Loads the Grab Pack; throws when it is missing or unreadable.
		/// </summary>
		public SmoothCopier(string grabPackPath, Relay output) {
			XmlDocument grabPack = new XmlDocument();
			grabPack.Load(grabPackPath);
			XmlElement root = grabPack.DocumentElement;
			SourceRoot = root.GetAttribute("sourceRoot");
			DestinationRoot = root.GetAttribute("destinationRoot");
			Inject = root.GetAttribute("inject");
			DistributionTypes = SplitTypes(root.GetAttribute("distribution"));
			myGrabs = root.SelectNodes("Grab");
			myOutput = output;
		}

		/// <summary>
		/// Copies each grab of the pack that belongs to the distribution types.
		/// </summary>
		public void CopyFiles() {
			foreach (XmlElement grab in myGrabs) {
				if (!IsDistributed(SplitTypes(grab.GetAttribute("distribution"))))
					continue;
				string path = grab.GetAttribute("path");
				string source = Path.Combine(SourceRoot, Inject, path);
				string destination = OmitInjectInDestination ? Path.Combine(DestinationRoot, path) : Path.Combine(DestinationRoot, Inject, path);
				if (Directory.Exists(source)) {
					CopyFolder(source, destination);
				} else {
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
					CopyFile(source, destination);
				}
			}
		}

		private static string[] SplitTypes(string types) {
			return types.Length == 0 ? new string[0] : types.Split(new char[] {','});
		}

		/// <summary>
		/// A grab is copied when it names no type, when no types are chosen, or when one of
		/// its types is chosen.
		/// </summary>
		private bool IsDistributed(string[] grabTypes) {
			if (grabTypes.Length == 0 || DistributionTypes.Length == 0)
				return true;
			foreach (string type in grabTypes) {
				if (Array.IndexOf(DistributionTypes, type) >= 0)
					return true;
			}
			return false;
		}

		private void CopyFolder(string source, string destination) {
			if (OmitHiddenFolders && (File.GetAttributes(source) & FileAttributes.Hidden) != 0)
				return;
			Directory.CreateDirectory(destination);
			foreach (string file in Directory.GetFiles(source))
				CopyFile(file, Path.Combine(destination, Path.GetFileName(file)));
			foreach (string folder in Directory.GetDirectories(source))
				CopyFolder(folder, Path.Combine(destination, Path.GetFileName(folder)));
		}

		private void CopyFile(string source, string destination) {
			File.Copy(source, destination, true);
			myOutput(source + " -> " + destination);
		}
	}
}
