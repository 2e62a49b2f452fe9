namespace SceneTools
{
    /// <summary>
    /// A component that sends the player to the scene it was set up with, such as the
    /// <see cref="SceneTeleporter"/>.
    /// </summary>
    public interface ISceneLoader
    {
        void LoadScene();
    }
}
