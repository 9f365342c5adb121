/*
 * Builds numbered recording file names of the form "name seq-try (input) audio quality" under a
 * relative folder. It also picks a sequence number unused on the given drives. CheckForNewFileName
 * scans each drive's folder through GetFilesInPattern and calls IncreaseSequence until no file
 * matches the current number, and CreatePath then formats names with that number.
 * GetAvailableCount counts the distinct sequence numbers already present on one drive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Components.UI.Record.Drives
{
	public class IncrementingFileName
	{
		public IncrementingFileName(string relativePath, string baseFileName, params string[] drives)
		{
			this.DesiredFileName = this.BaseFileName = baseFileName;
			this.Drives = drives;
			this.RelativePath = relativePath;
		}

		public string RelativePath { get; private set; }

		public string BaseFileName { get; private set; }

		public string DesiredFileName { get; set; }

		public string[] Drives { get; set; }

		public int SequenceNumber { get; private set; }


		public string GetFilePath(string inputName, string audioName, string qualityKey, int? sourceIndex) { return GetFilePath(inputName, 0, audioName, qualityKey, sourceIndex); }

		public string GetFilePath(string inputName, int tryCounter, string audioName, string qualityKey, int? sourceIndex)
		{
			return CreatePath(inputName, tryCounter, audioName, qualityKey, sourceIndex);
		}

		public string[] GetFilesInPattern(string path, bool inSeq) => GetFilesInPattern(Directory.GetFiles(path), inSeq);
		public string[] GetFilesInPattern(string[] files, bool inSeq)
		{
			// Matches a path segment that starts with the escaped name and a space, then the
			// current number (empty for 0) or any digits, an optional "-N" try suffix, a space and
			// the rest. Example: name "Rec", sequence 2 matches "\Rec 2-1 (Cam)" but not "\Rec 21
			// (Cam)".
			var name = Regex.Escape(this.DesiredFileName);
			var pattern = string.Format(@"\\{0}{1}(|\-\d+) [^\\]+", 
				string.IsNullOrEmpty(name) ? "" : name + " ",
				inSeq ? (SequenceNumber == 0 ? "" : SequenceNumber.ToString()) : "\\d+");
			
			System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern,
				System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return files.Where(fn => rgx.IsMatch(fn)).ToArray();
		}



		public void CheckForNewFileName()
		{
			if (Drives == null || Drives.Length <= 0)
				return;

			// Listings are read once per path and reused across rounds, so files created during
			// the loop are not seen.
			var dirData = new Dictionary<string, string[]>();

			bool result;
			do
			{
				result = false;
				foreach (var drive in Drives)
				{
					try
					{
						if (!new DriveInfo(drive).IsReady)
							continue;

						var path = System.IO.Path.Combine(drive, RelativePath);
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
							dirData.Add(path, new string[0]);
							continue;
						}

						string[] files = null;
						if (dirData.ContainsKey(path))
							files = dirData[path];
						else
						{
							files = Directory.GetFiles(path);
							dirData.Add(path, files);
						}
						// A match on any ready drive bumps the number and restarts the scan from
						// the first drive.
						if (GetFilesInPattern(files, true).Count() > 0)
						{
							result = true;
							IncreaseSequence();
							break;
						}
					}
					catch { }
				}
			} while (result);
		}

		/// <summary>
		/// Files with no number, sequence 0, do not match \d+ and are not counted. Example: "Rec 1
		/// (A)", "Rec 1-1 (A)" and "Rec 3 (B)" group into 1 and 3, giving 2.
		/// </summary>
		public int GetAvailableCount(string primaryDrive)
		{
			var path = System.IO.Path.Combine(primaryDrive, RelativePath);
			if (!Directory.Exists(path))
				return 0;

			var name = Regex.Escape(this.DesiredFileName);
			var pattern = string.Format(@"\\{0}(?<seq>\d+)(|\-\d+) [^\\]+",
				string.IsNullOrEmpty(name) ? "" : name + " ");

			System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern,
				System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			return GetFilesInPattern(path, false).GroupBy(x =>
			{
				var match = rgx.Match(x);
				if (match == null)
					return -1;

				return int.Parse(match.Groups["seq"].Value);
			}).Count();
		}

		string CreatePath(string inputName, int tryCounter, string audioName, string qualityKey, Nullable<int> sourceIndex)
		{
			if (sourceIndex.HasValue)
			{
				// A hyphen keeps the index apart from a trailing digit: "Cam2" with index 1
				// becomes "Cam2-1", while "Cam" becomes "Cam1".
				inputName = inputName + ((inputName.Length > 0 && Char.IsNumber(inputName[inputName.Length - 1])) ? "-" : "") + sourceIndex.Value;
			}

			// Example: name "Rec", sequence 2, try 1, input "Cam1", audio "Mic", quality "HD"
			// gives "Rec 2-1 (Cam1) Mic HD" under RelativePath.
			var path = Path.Combine(RelativePath, string.Format(
				"{0}{1}{2} ({3}){4}{5}",
				string.IsNullOrEmpty(this.DesiredFileName) ? string.Empty : this.DesiredFileName + " ",
				(SequenceNumber == 0) ? "" : SequenceNumber.ToString("0"),
				(tryCounter > 0 ? "-" + tryCounter : string.Empty),
				inputName,
				string.IsNullOrEmpty(audioName) ? string.Empty : " " + audioName,
				string.IsNullOrEmpty(qualityKey) ? string.Empty : " " + qualityKey
				));

			return path;
		}

		public void IncreaseSequence()
		{
			this.SequenceNumber++;
		}
	}
}
