using System.Threading.Tasks;
using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    public sealed class Player
    {
        public Player(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }

        /// <summary>
        /// Loads the model, sets it on the player and releases it. False where the model never loads.
        /// </summary>
        public Task<bool> ChangeModel(PedHash hash)
        {
            var model = new Model(hash);
            var loaded = model.Load();
            if (loaded)
                Function.Call(Hash.SET_PLAYER_MODEL, Handle, model.Hash, false);
            model.MarkAsNoLongerNeeded();
            return Task.FromResult(loaded);
        }
    }
}
