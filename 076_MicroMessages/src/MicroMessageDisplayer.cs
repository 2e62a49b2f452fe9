using System.Collections.Generic;
using UnityEngine;
using static UniRx.Observable;

namespace MicroMessages
{
    public partial class MicroMessageDisplayer : MonoBehaviour
    {
        private const float DelayBetweenMessagesSec = 1f;

        [SerializeField]
        private int _maxQueueSize = 5;



        private (GameObject microMessageInstance, MicroMessageBlueprint) _currentMessage;
        /// <summary>
        /// Builders waiting their turn. Each is shown when the current message's duration elapses.
        /// </summary>
        private readonly Queue<MicroMessageBuilder> _queue = new ();
        
        /// <summary>
        /// Esse dicionário armazena os prefabs MicroMessages que são efetivamente instanciados a partir do blueprint.
        /// A cada nova mensagem, o tipo delas é verificado, e só é instanciado se ele já não existir.
        /// Dessa forma, tipos diferentes de bonificações poderão dar mensagens de tipos diferentes,
        /// maior reutilização de instâncias, além de ser uma forma muito simples de implementar diferentes
        /// layouts caso necessário.
        /// </summary>
        private readonly Dictionary<MicroMessageBlueprint, GameObject> _instantiatedMessages = new ();

        private void DisplayNextPendingMessageIfNeeded()
        {
            // With nothing pending, the closed message simply stays closed.
            if ( _queue.Count == 0 )
                return;

            MicroMessageBuilder builder = _queue.Dequeue();
            Show( builder );
        }

        // Gets an instance of the correct blueprint if it exists or creates a new one from the given blueprint.
        private GameObject CreateIfNeeded( MicroMessageBlueprint blueprint )
        {
            // Instances are reused per blueprint and parented under this object. Two messages from
            // one blueprint share a single GameObject.
            if( _instantiatedMessages.ContainsKey( blueprint ) )
                return _instantiatedMessages[blueprint];

            GameObject instance = Instantiate( blueprint.GetPrefab(), transform );

            _instantiatedMessages[blueprint] = instance;

            return instance;
        }

        /// <summary>
        /// Only pending messages are discarded. The one on screen stays until its duration elapses.
        /// </summary>
        internal void ClearQueue()
        {
            _queue.Clear();
        }

        private void OnMessageDurationElapsed( long _ )
        {
            // Closes before dequeuing, so a next message with the same blueprint can reuse the
            // freed instance.
            CloseCurrentMessage();
            DisplayNextPendingMessageIfNeeded();
        }
    }
}
