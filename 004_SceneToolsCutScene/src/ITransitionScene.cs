namespace SceneTools
{
    /// <summary>
    /// A scene shown on the way to another one (a cut scene), which the loader may pass over.
    /// </summary>
    public interface ITransitionScene
    {
        bool SkipAndGoDirectlyToNextScene { get; }
        IScene NextScene { get; }
        int SpawnPointValue { get; }
    }
}
