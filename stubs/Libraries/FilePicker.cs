// Stand-in for the Plugin.FilePicker library (the system file chooser): there is no chooser here. PickFile
// returns the file the device was told to pick (its `pick <path>` command sets CrossFilePicker.NextPick),
// once; with none set the user has cancelled and it returns null.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
	public class FileData
	{
		public string FileName { get; set; }
		public string FilePath { get; set; }
		public byte[] DataArray { get; set; }
	}

	public interface IFilePicker
	{
		Task<FileData> PickFile();
	}
}

namespace Plugin.FilePicker
{
	public static class CrossFilePicker
	{
		/// <summary>The path the user picks next (set by the device); null means the user cancels.</summary>
		public static string NextPick { get; set; }

		public static IFilePicker Current { get; } = new FilePickerImplementation();

		class FilePickerImplementation : IFilePicker
		{
			public Task<FileData> PickFile()
			{
				string path = NextPick;
				NextPick = null;
				if (path == null || !File.Exists(path))
					return Task.FromResult<FileData>(null);
				return Task.FromResult(new FileData { FileName = Path.GetFileName(path), FilePath = path, DataArray = File.ReadAllBytes(path) });
			}
		}
	}
}
