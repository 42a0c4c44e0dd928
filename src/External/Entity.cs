using RDR2.Native;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    public class Entity : PoolObject, ISpatial
    {
        public Entity(int handle) : base(handle){}

        /// <summary>
        /// Wraps an entity the game hands back as a Ped or a Vehicle by its entity type, else as a plain
        /// Entity. A handle of 0 is no entity and gives null.
        /// </summary>
        internal static Entity FromHandle(int handle)
        {
            if (handle == 0) return null;
            switch ((EntityType)Function.Call<int>(Hash.GET_ENTITY_TYPE, handle))
            {
                case EntityType.Ped: return new Ped(handle);
                case EntityType.Vehicle: return new Vehicle(handle);
                default: return new Entity(handle);
            }
        }

        public Vector3 Position {
            get => Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, Handle, true, true);
            set => Function.Call(Hash.SET_ENTITY_COORDS, Handle, value.X, value.Y, value.Z, false, false, false, true);
        }

        public Vector3 PositionNoOffset {
            set => Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, Handle, value.X, value.Y, value.Z, false, false, false);
        }

        /// <summary>
        /// Pitch, roll and yaw in degrees, in the game's rotation order 2.
        /// </summary>
        public Vector3 Rotation {
            get => Function.Call<Vector3>(Hash.GET_ENTITY_ROTATION, Handle, 2);
            set => Function.Call(Hash.SET_ENTITY_ROTATION, Handle, value.X, value.Y, value.Z, 2, true);
        }

        public float Heading => Function.Call<float>(Hash.GET_ENTITY_HEADING, Handle);

        public Model Model => new Model(Function.Call<uint>(Hash.GET_ENTITY_MODEL, Handle));

        public EntityType EntityType => (EntityType)Function.Call<int>(Hash.GET_ENTITY_TYPE, Handle);

        public int Health => Function.Call<int>(Hash.GET_ENTITY_HEALTH, Handle);

        public int MaxHealth => Function.Call<int>(Hash.GET_ENTITY_MAX_HEALTH, Handle, false);

        /// <summary>
        /// In metres per second.
        /// </summary>
        public float Speed => Function.Call<float>(Hash.GET_ENTITY_SPEED, Handle);

        public Vector3 SpeedVector => Function.Call<Vector3>(Hash.GET_ENTITY_SPEED_VECTOR, Handle, false);

        public bool IsPositionFrozen {
            set => Function.Call(Hash.FREEZE_ENTITY_POSITION, Handle, value);
        }

        public bool IsInvincible {
            set => Function.Call(Hash.SET_ENTITY_INVINCIBLE, Handle, value);
        }

        public bool IsVisible {
            set => Function.Call(Hash.SET_ENTITY_VISIBLE, Handle, value);
        }

        /// <summary>
        /// 0 (transparent) to 255 (opaque).
        /// </summary>
        public int Opacity {
            set => Function.Call(Hash.SET_ENTITY_ALPHA, Handle, value, false);
        }

        public void ResetOpacity() => Function.Call(Hash.RESET_ENTITY_ALPHA, Handle);

        /// <summary>
        /// The world position of an offset in the entity's own space: X right, Y forward, Z up.
        /// </summary>
        public Vector3 GetOffsetPosition(Vector3 offset) =>
            Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Handle, offset.X, offset.Y, offset.Z);

        public override bool Exists() => Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Handle);

        /// <summary>
        /// The game deletes only entities the script owns, so the entity is taken over first.
        /// </summary>
        public override void Delete()
        {
            Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, Handle, true, true);
            Function.Call(Hash.DELETE_ENTITY, new OutputArgument(Handle));
        }
    }
}
