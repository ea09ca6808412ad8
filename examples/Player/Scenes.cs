namespace Player
{
    /// <summary>
    /// The scenes and prefabs of the game, in Unity's build order; each part registers its own.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            RegisterMenus();
            RegisterLevels();
            RegisterOthers();
        }

        static partial void RegisterMenus();

        static partial void RegisterLevels();

        static partial void RegisterOthers();
    }
}
