/*
 * Button that, when clicked, loads the save from the directory its model points to.
 */
using UITools;
using Tools;

namespace SaveSystem.Views
{
	public class LoadSaveFromDirectoryButton : BasicButton
	{
		protected override void ClickAction()
		{
		    string directory = this.GetModel<ISaveDirectoryPath>().SaveDirectoryPath;
			Singleton<SaveManager>.Instance.LoadFromFullDirectory(directory);
		}
	}
}
