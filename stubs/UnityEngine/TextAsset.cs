// Stand-in for UnityEngine.TextAsset: an asset holding a text file's contents.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset(string text) => _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);

		public string text => Encoding.UTF8.GetString(_bytes);
		public byte[] bytes => (byte[])_bytes.Clone();

		public override string ToString() => text;
	}
}
