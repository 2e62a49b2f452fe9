// Stand-in for Unity.SharpZipLib.Zip (Unity's copy of SharpZipLib): thin classes that hand on to the
// real SharpZipLib package (ICSharpCode.SharpZipLib.Zip).
using System;
using System.IO;

namespace Unity.SharpZipLib.Zip
{
	/// <summary>
	/// Only Name, IsDirectory and DateTime are exposed, read from the wrapped entry; the real
	/// ZipEntry also has members such as Size and IsFile, and a public constructor taking a name.
	/// </summary>
	public class ZipEntry
	{
		private readonly ICSharpCode.SharpZipLib.Zip.ZipEntry _entry;

		internal ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry entry) => _entry = entry;

		public string Name => _entry.Name;
		public bool IsDirectory => _entry.IsDirectory;
		public DateTime DateTime => _entry.DateTime;
	}

	public class ZipInputStream : Stream
	{
		private readonly ICSharpCode.SharpZipLib.Zip.ZipInputStream _stream;

		public ZipInputStream(Stream baseInputStream) => _stream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(baseInputStream);

		public bool IsStreamOwner
		{
			get => _stream.IsStreamOwner;
			set => _stream.IsStreamOwner = value;
		}

		public ZipEntry GetNextEntry()
		{
			var entry = _stream.GetNextEntry();
			return entry == null ? null : new ZipEntry(entry);
		}

		public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);

		public override bool CanRead => _stream.CanRead;
		public override bool CanSeek => false;
		public override bool CanWrite => false;
		public override long Length => _stream.Length;

		public override long Position
		{
			get => _stream.Position;
			set => throw new NotSupportedException();
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
		public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_stream.Dispose();
			base.Dispose(disposing);
		}
	}
}
