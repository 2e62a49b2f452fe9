// Stand-in for UnityEngine.TextEditor and GUIUtility.systemCopyBuffer: the clipboard is a string held
// in memory.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public class TextEditor
	{
		private int _selectStart;
		private int _selectEnd;

		public string text { get; set; } = string.Empty;
		public string SelectedText => text.Substring(_selectStart, _selectEnd - _selectStart);

		public void SelectAll()
		{
			_selectStart = 0;
			_selectEnd = text.Length;
		}

		public void Copy()
		{
			if (_selectEnd > _selectStart)
				GUIUtility.systemCopyBuffer = SelectedText;
		}
	}
}
