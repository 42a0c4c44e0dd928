namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A game object known by the handle the game gave it.
    /// </summary>
    public abstract class PoolObject : IDeletable
    {
        protected PoolObject(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }

        public abstract bool Exists();

        public abstract void Delete();
    }
}
