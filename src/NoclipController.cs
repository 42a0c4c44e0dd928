/*
 * Runs a free-flying camera mode. Turning IsNoclipEnabled on creates a scripted camera at the
 * gameplay camera, makes it the rendering camera, and parks the frozen, invincible player ped at
 * its position. Turning it off disposes the camera and restores the ped. Two tick handlers
 * registered in the constructor share the Camera and Speed state: OnTick hides the ped, reads
 * movement keys and moves ped and camera together, while CheckInputRotation turns both by look
 * input whenever a camera exists. Movement is applied in the ped's local frame, so keeping the
 * ped's rotation equal to the camera's makes forward follow the view.
 */
using System;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Util;
using RDR2.Math;
using Camera = Renbedor.DevTools.Classes.External.Camera;
using Ped = Renbedor.DevTools.Classes.External.Ped;
using World = Renbedor.DevTools.Classes.External.World;

namespace Renbedor.DevTools.Classes
{
    internal class NoclipController : ClientAccessor
    {
        private bool _isEnabled;

        /// <summary>
        /// Setting true while already enabled runs OnStop before OnStart, so the old camera is
        /// disposed and a fresh one is built at the gameplay camera. Setting false always runs
        /// OnStop, even when already off.
        /// </summary>
        public bool IsNoclipEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled && value)
                    OnStop();

                _isEnabled = value;

                if (value)
                    OnStart();
                else
                    OnStop();
            }
        }

        public Camera Camera { get; set; }
        private float _speed = 1f;

        /// <summary>
        /// Clamped to 0.1..32 on every write, so assigning 40 stores 32 and 0.05 stores 0.1.
        /// OnTick's repeated scaling by 1.1 therefore stops at these bounds.
        /// </summary>
        public float Speed
        {
            get => _speed;
            set => _speed = Math.Min(Math.Max(value, .1f), 32f);
        }

        private Entity CurrentEntity { get; set; }

        /// <summary>
        /// Both handlers run every tick for the controller's lifetime. They gate themselves on
        /// IsNoclipEnabled and on Camera being non-null.
        /// </summary>
        public NoclipController(Client client) : base(client)
        {
            Client.RegisterTickHandler(OnTick);
            Client.RegisterTickHandler(CheckInputRotation);
        }

        private void OnStart()
        {
            Camera = World.CreateCamera(GameplayCamera.Position, GameplayCamera.Rotation, -1f);

            World.RenderingCamera = Camera;
            Game.PlayerPed.PositionNoOffset = Camera.Position;
            Game.PlayerPed.Rotation = Camera.Rotation;
            Game.PlayerPed.IsPositionFrozen = true;
            Game.PlayerPed.IsInvincible = true;
            Client.Gamer.InfiniteStamina = true;
        }

        private void OnStop()
        {
            Camera?.Dispose();

            Game.PlayerPed.IsPositionFrozen = false;
            Game.PlayerPed.ResetOpacity();
            Game.PlayerPed.IsVisible = true;

            // Clearing Camera also stops CheckInputRotation, which returns early on a null camera.
            World.RenderingCamera = Camera = null;
        }

        private void OnTick(object obj, EventArgs evt)
        {
            try
            {
                if (!IsNoclipEnabled) return;

                // The sprint, duck and weapon-select inputs that are read below as speed modifiers
                // are among the controls blocked here each frame.
                Game.DisableControlThisFrame(2, Control.HudSpecial);
                Game.DisableControlThisFrame(2, Control.Duck);
                Game.DisableControlThisFrame(2, Control.Cover);
                Game.DisableControlThisFrame(2, Control.Sprint);
                Game.DisableControlThisFrame(2, Control.NextWeapon);
                Game.DisableControlThisFrame(2, Control.PrevWeapon);
                Game.DisableControlThisFrame(2, Control.SelectNextWeapon);
                Game.DisableControlThisFrame(2, Control.SelectPrevWeapon);
                Game.DisableControlThisFrame(2, Control.Attack);
                Game.DisableControlThisFrame(2, Control.Attack2);
                Game.DisableControlThisFrame(2, Control.Aim);

                // Reapplied every tick so the ped stays hidden while flying; OnStop restores
                // opacity and visibility.
                Game.PlayerPed.Opacity = 0;
                Game.PlayerPed.IsVisible = false;

                var sprint = 1f;

                // Checked in this order, so only the first held key counts: sprint doubles, the
                // special HUD key multiplies by 10, and duck slows to 0.1.
                if (Game.IsControlPressed(2, Control.Sprint))
                    sprint = 2f;
                else if (Game.IsControlPressed(2, Control.HudSpecial))
                    sprint = 10f;
                else if (Game.IsControlPressed(2, Control.Duck))
                    sprint = .1f;

                var movementSpeed = Speed * sprint;
                // Per-tick step. With Speed 1 and sprint held, magnitude is 0.1 * 2 = 0.2 units
                // for left/right and forward/back, and half that, 0.1, for down and up.
                var magnitude = (0.1f) * movementSpeed;
                var vector = Vector3.Zero;

                if (Game.IsEnabledControlPressed(2, Control.InputMoveLeftOnly))
                    vector += new Vector3(-magnitude, 0f, 0f);

                if (Game.IsEnabledControlPressed(2, Control.InputMoveUpOnly))
                    vector += new Vector3(0f, magnitude, 0f);

                if (Game.IsEnabledControlPressed(2, Control.InputMoveRightOnly))
                    vector += new Vector3(magnitude, 0f, 0f);

                if (Game.IsEnabledControlPressed(2, Control.InputMoveDownOnly))
                    vector += new Vector3(0f, -magnitude, 0f);

                if (Game.IsControlPressed(2, Control.FrontendLb))
                    vector += new Vector3(0f, 0f, -magnitude / 2f);

                if (Game.IsControlPressed(2, Control.FrontendRb))
                    vector += new Vector3(0f, 0f, magnitude / 2f);

                // Holding either key rescales Speed by 1.1 on every tick, so the change compounds
                // while held and stays within the setter's clamp.
                if (Game.IsControlPressed(2, Control.SelectNextWeapon))
                    Speed /= 1.1f;
                else if (Game.IsControlPressed(2, Control.SelectPrevWeapon))
                    Speed *= 1.1f;

                // GetOffsetPosition turns the local vector into a world point relative to the ped.
                // The camera is moved to that same point, so ped and camera stay together.
                if (vector != Vector3.Zero)
                {
                    Camera.Position = Game.PlayerPed.PositionNoOffset = Game.PlayerPed.GetOffsetPosition(vector);
                    Game.PlayerPed.Rotation = Camera.Rotation;
                }
            }
            catch (Exception e)
            {
                Log.Info($"{e}");
            }
        }

        private void CheckInputRotation(object obj, EventArgs evt)
        {
            try
            {
                if (Camera == null) return;

                var horizontal = Game.GetDisabledControlNormal(0, Control.LookLr);
                var vertical = Game.GetDisabledControlNormal(0, Control.CinematicCamUd);

                // With no look input, the rotation is left untouched.
                if (Math.Abs(horizontal) <= 0 && Math.Abs(vertical) <= 0) return;

                var currentRotation = Camera.Rotation;

                // Yaw turns 10 degrees per unit of stick normal, with the sign inverted: a normal
                // of 0.5 lowers Z by 5.
                currentRotation.Z += horizontal * -10;

                var nextVertical = vertical * -5;

                // Pitch changes by up to 5 degrees and is applied only while the result stays
                // strictly inside ±89.999. A step that would cross the limit is dropped rather
                // than clamped, so at X = 88 a step of 2.5 leaves X at 88.
                if (currentRotation.X + nextVertical > -89.999 && currentRotation.X + nextVertical < 89.999)
                    currentRotation.X += nextVertical;

                // The ped gets the same rotation so that the local-space movement in OnTick
                // follows the view.
                Camera.Rotation = Game.PlayerPed.Rotation = currentRotation;
            }
            catch (Exception e)
            {
                Log.Info($"{e}");
            }
        }
    }
}
