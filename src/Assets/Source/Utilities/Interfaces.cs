namespace Assets.Source.Utilities
{
    /// <summary>
    /// A manager that keeps one instance.
    /// </summary>
    public interface ISingleton
    {
        void singleton();
    }

    /// <summary>
    /// A listener that joins and leaves an event.
    /// </summary>
    public interface IMessaging
    {
        void subscribe();
        void unsubscribe();
    }

    /// <summary>
    /// GameMaster's state event; the payload is the boxed GameState.
    /// </summary>
    public delegate void onGameMaster(object val);
}
