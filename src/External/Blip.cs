/*
 * Wraps a game map blip handle so its sprite, scale, label and flashing can be set through native
 * calls, and so it can be queried, checked for existence and removed. Equality and hashing use the
 * handle alone, so two wrappers around the same handle compare equal.
 */
using System;
using RDR2;
using RDR2.Native;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    public sealed class Blip : PoolObject, IEquatable<Blip>
    {
        public Blip(int handle) : base(handle){}

        /// <summary>
        /// The appearance properties are write-only. Each assignment goes straight to the game, and
        /// nothing is kept on this object.
        /// </summary>
        public BlipSprite Sprite {
            set => Function.Call(Hash.SET_BLIP_SPRITE, Handle, (uint)value);
        }

        public Vector2 Scale {
            set => Function.Call(Hash.SET_BLIP_SCALE, Handle, value.X, value.Y);
        }

        public string Label {
            // The name is passed as a game-created literal string, read back whole as UiHelper.DrawText does.
            set => Function.Call(Hash._SET_BLIP_NAME_FROM_PLAYER_STRING, Handle, Function
                .Call<string>(Hash._CREATE_VAR_STRING, 10, "LITERAL_STRING", value));
        }

        public bool IsFlashing {
            set => Function.Call(Hash.SET_BLIP_FLASHES, Handle, value, 2);
        }

        public bool IsOnMinimap => Function.Call<bool>(Hash.IS_BLIP_ON_MINIMAP, Handle);

        public override bool Exists() => Function.Call<bool>(Hash.DOES_BLIP_EXIST, Handle);

        public override void Delete() => Function.Call(Hash.REMOVE_BLIP, Handle);
		
		/// <summary>
		/// A null argument is never equal.
		/// </summary>
		public bool Equals(Blip other) => other != null && other.Handle == Handle;

        public override bool Equals(object obj) =>
            this == obj || obj is Blip blip && Equals(blip);

        public override int GetHashCode() => Handle.GetHashCode();
    }
}
