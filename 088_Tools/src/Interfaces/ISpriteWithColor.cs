namespace Tools.Interfaces
{
	/// <summary>
	/// A sprite drawn tinted by a color, e.g. a layer merged by SpriteUtils.MergeSprites.
	/// </summary>
	public interface ISpriteWithColor : ISprite, IColor
	{
	}
}
