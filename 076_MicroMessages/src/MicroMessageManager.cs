/*
 * Singleton entry point that creates message builders and forwards queue clearing to a displayer
 * component added lazily to its own GameObject on first use.
 */
using Tools;
using UnityEngine;

namespace MicroMessages
{
    public class MicroMessageManager : MonoSingleton<MicroMessageManager>
    {
        private MicroMessageDisplayer _displayer;

        private MicroMessageDisplayer GetDisplayer()
        {
            if( _displayer == null )
                _displayer = gameObject.AddComponent<MicroMessageDisplayer>();

            return _displayer;
        }


        public MicroMessageBuilder Create( MicroMessageBlueprint blueprint )
        {
	        // Each call overwrites the layer, so it follows the most recently used blueprint's
	        // prefab.
	        gameObject.layer = blueprint.GetPrefab().layer;
	        
	        return new MicroMessageBuilder( new MicroMessageModel(), blueprint, GetDisplayer() );
        }

        public void ClearQueue()
        {
            GetDisplayer().ClearQueue();
        }
    }
}
