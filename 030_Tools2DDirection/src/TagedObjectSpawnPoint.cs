/*
 * Spawn point that moves the first object found with the chosen tag to this position and sets its
 * facing. It does this in Start only when the shared spawn variable selects this point, and
 * whenever Teleport is called.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Tools2D.Direction
{
    public class TagedObjectSpawnPoint : SpawnPointHandler, ITag
    {
        [TagSelector]
        [SerializeField]
        private string _tag = "Player";

        [SerializeField]
        private Direction2D _direction;

        [SerializeField]
        private SpawnPointVariable _spawnPointIndex;

        public string Tag => _tag;

        public override void Teleport()
        {
            TeleportTagedObject();
        }

        private void Start()
        {
            if (_spawnPointIndex.Value != SpawnPointValue)
                return;

            TeleportTagedObject();
        }

        private void TeleportTagedObject()
        {
            var playerObject = GameObject.FindGameObjectWithTag(_tag);
            // The facing is set before the move. After the move, the new position is saved if the
            // object has a saver, and the spawn variable is reset.
            playerObject.GetComponent<DirectionDataContainer>().SetDirection(_direction);
            playerObject.transform.position = transform.position;
            var positionSaver = playerObject.GetComponent<PlayerPositionSaver>();
            if(positionSaver != null)
                positionSaver.SavePosition();
            _spawnPointIndex.Reset();
        }
    }
}
