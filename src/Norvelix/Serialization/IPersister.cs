namespace Norvelix.Serialization
{
    /// <summary>
    /// Keeps one kind of game data, T. T is covariant, so GamePersisters finds every persister as
    /// an IPersister&lt;object&gt;.
    /// </summary>
    public interface IPersister<out T> where T : class
    {
        void Init(IDataSerializer serializer);

        void Reset(IDataSerializer serializer);

        void Save(IDataSerializer serializer);

        void StartPersister(GamePersisters persisters);
    }
}
