/*
 * A button that, when clicked, asks the sibling AnswerByBlockElementDataContainer to move its
 * block. The container is cached in Awake.
 */
using UnityEngine;


namespace UITools
{
    [RequireComponent(typeof(AnswerByBlockElementDataContainer))]
    public class AnswerByBlockElementMoveButton : BasicButton
    {
        AnswerByBlockElementDataContainer _data;

        void Awake()
        {
            _data = GetComponent<AnswerByBlockElementDataContainer>();
        }
        
        protected override void ClickAction()
        {
            _data.MoveBlock();
        }
    }
}
