/*
 * Routes UI requests to the room components of the world. At construction it snapshots every
 * MainMenuRoomComponent, then SetCurrentRoom picks one by game object name, and later calls
 * forward animation, spawning, background, camera and VFX requests to that room. The current room
 * is shared state that only SetCurrentRoom assigns, so SetCurrentRoom has to be called first.
 * Character calls quietly do nothing without a current room, while background, rotation, offset
 * and camera calls need one to exist. Room names come from the RoomTypes enum, except that a beta
 * gacha room name is used under a debug tweak.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using Ixtarex.Engine.UI.Flash.Geom;
using static Game.ExtensionMethods;

namespace UserInterface.Bridges.Animation
{
    public class AnimationBridge : Bridge
    {
        /// <summary>
        /// Returns the room chosen by SetCurrentRoom; it stays null until that call.
        /// </summary>
        public MainMenuRoomComponent Room { get { return GetCurrentRoom(); } }

        private List<MainMenuRoomComponent> _roomComponents;
        private CharacterAnimatorComponent _animatorComponent;
        private MainMenuRoomComponent _currentRoom;
        public string RoomName { get; private set; } = "unassigned";

        /// <summary>
        /// Both lookups happen only here: the first active animator component, and a list of the
        /// rooms under the world root. Rooms created later are therefore never found by
        /// SetCurrentRoom.
        /// </summary>
        public AnimationBridge(RootManager root) : base(root)
        {
            _animatorComponent = Stage.World.EnumerateActiveComponents<CharacterAnimatorComponent>().FirstOrDefault();
            _roomComponents = Stage.World.Root.AllComponents.OfType<MainMenuRoomComponent>().ToList();
        }

        public override void Destroy()
        {
            base.Destroy();

            _animatorComponent = null;
            _roomComponents.Clear();
        }

        private MainMenuRoomComponent GetCurrentRoom()
        {
            if (_currentRoom != null)
                return _currentRoom;

            return null;
        }


        /// <summary>
        /// Example: RoomTypes.Gacha gives "GachaRoom_beta" when DebugIsBetaGacha is true and
        /// "Gacha" otherwise; every other value gives its enum name.
        /// </summary>
        string GetRoomName(RoomTypes roomType) {

            if (roomType == RoomTypes.Gacha && DebugIsBetaGacha)
                return "GachaRoom_beta";

            return roomType.ToString();
        }

        public void SetCharacterAnimation(MorphemeMessage animationID)
        {
        }

        public void PlayAnimationAt(MorphemeMessage animationID, int positionIndex = 0)
        {
            // This call and the two spawn calls below are skipped through ?. when no room is
            // current.
            Room?.PlayAnimationAt(positionIndex, animationID);
        }

        public void SpawnCharacterAt(string heroID, int positionIndex = 0, MorphemeMessage? messageToSend = null)
        {
            Room?.SpawnCharacterAt(positionIndex, heroID, messageToSend);
        }

        public void UnspawnCharacterAt(int positionIndex = 0)
        {
            Room?.UnspawnCharacterAt(positionIndex);
        }
      public void SetCurrentRoom(RoomTypes roomType, bool enabled = true) {
            SetCurrentRoom(GetRoomName(roomType), enabled);
        }
        
        /// <summary>
        /// RoomName is stored before the lookup. The first room whose game object name equals
        /// roomName becomes current, and enabled chooses between SetAsCurrent and DeactivateRoom on
        /// that room.
        /// </summary>
        public void SetCurrentRoom(string roomName, bool enabled = true)
        {
            RoomName = roomName;
            _currentRoom = _roomComponents.FirstOrDefault(room => room.GameObject.Name == roomName);
			
            if (enabled)
                _currentRoom.SetAsCurrent();
            else
                _currentRoom.DeactivateRoom();
        }
        
        public void SetRoomBackground(string backgroundPath, float offsetY) {
           _currentRoom.ChangeBackgroundImage(backgroundPath, offsetY);
        }
        
        public void RotatePositionAt(int position, float deltaX) {
            _currentRoom.RotatePositionAt(position, deltaX);
        }
        
        public void AddOffsetAt(int position, Vector3 offset)
        {
            _currentRoom.AddOffsetAt(position, offset);
        }
        
        /// <summary>
        /// Returns null when no room is current. Otherwise it awaits the spawn, applies localPos as
        /// the local position when one is given, and returns the spawned object's
        /// EmbeddedAnimatorComponent.
        /// </summary>
        public async Task<EmbeddedAnimatorComponent> SpawnVFXAt(int positionIndex, string templatePath, Vector3? localPos = null) {

            if (_currentRoom != null) {
                var spawnedGO = await _currentRoom.SpawnVFXAtPosition(positionIndex, templatePath);

                if (localPos != null)
                    spawnedGO.LocalPosition = localPos.Value;
                
                return spawnedGO?.GetComponent<EmbeddedAnimatorComponent>();
            }

            return null;
        }
        
        public void PlayCameraAnimation(string clipName, bool loop = false) {
            _currentRoom.PlayCameraAnimation(clipName, loop);
        }
        
        public void PauseCamera() {
            _currentRoom.PauseCameraAnimation();
        }
        
        public void ResumeCamera() {
            _currentRoom.ResumeCameraAnimation();
        }

        /// <summary>
        /// True only when the UseBetaRooms tweak is on and the root manager's RootClass is
        /// SocialHub.
        /// </summary>
        public bool DebugIsBetaGacha { get { return DebugTweakers.UseBetaRooms && this.Root.RootClass == typeof(SocialHub); } }

        /// <summary>
        /// Shows the spawn-and-listen pattern: set the clip name on the spawned animator, then
        /// attach a handler that cleans up when the clip ends.
        /// </summary>
        public async Task ExampleMethodForSpawningVFX(int position, string templatePath)
        {
            var spawnedGO = await _currentRoom.SpawnVFXAtPosition(position, templatePath);
            
            if (spawnedGO != null)
            {
                var animator = spawnedGO.GetComponent<EmbeddedAnimatorComponent>();
                if (animator != null)
                {
                    animator.CurrentClipName = "explosion";

                    animator.EventHandlers += ExampleVFXAnimatorEventListener;
                }
            }
        }
        
        /// <summary>
        /// On the "clipEnd" event the handler detaches itself before it destroys the game object,
        /// so it runs once per spawned effect; other event names are ignored.
        /// </summary>
        private void ExampleVFXAnimatorEventListener(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd") {
                (sender as EmbeddedAnimatorComponent).EventHandlers -= ExampleVFXAnimatorEventListener;
                (sender as EmbeddedAnimatorComponent).GameObject.Destroy();
            }
        }
    }

    /// <summary>Character spawn positions of the animation room (the gacha uses position 0).</summary>
    public static class CharacterPosition
    {
        public const int Gacha = 0;
    }
}
