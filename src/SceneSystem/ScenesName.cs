namespace SceneSystem
{
    /// <summary>
    /// Scene names as registered in the build; ToString gives the name to load.
    /// </summary>
    public enum ScenesName
    {
        AppPreLoading,
        Game,
        Loading
    }
}
