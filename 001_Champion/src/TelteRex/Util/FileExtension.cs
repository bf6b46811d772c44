using System.IO;

namespace TelteRex.Util
{
	/// <summary>File helpers on a path string.</summary>
	public static class FileExtension
	{
		/// <summary>Moves the file at this path to destPath, replacing a file already there.</summary>
		public static void Move(this string sourcePath, string destPath)
		{
			File.Move(sourcePath, destPath, true);
		}
	}
}
