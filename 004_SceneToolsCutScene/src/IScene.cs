namespace SceneTools
{
    /// <summary>
    /// A scene the loader can go to, named by its scene path.
    /// </summary>
    public interface IScene
    {
        string ScenePath { get; }
    }
}
