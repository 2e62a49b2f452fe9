/*
 * Gives the sibling ITargetSetter an active GameObject carrying _tag, trying at Start and then
 * every frame until one is found.
 */
using UnityEngine;

namespace Tools {
[RequireComponent(typeof(Interfaces.ITargetSetter))]
public class TargetSetterFromTag : MonoBehaviour
{
    [TagSelector]
    [SerializeField]
    private string _tag;

    private Interfaces.ITargetSetter _targetSetter;
    private bool _hasBeenSet;

    private void Awake()
    {
        _targetSetter = GetComponent<Interfaces.ITargetSetter>();
    }

    private void Start()
    {
        LookForPlayer();
    }

    private void Update()
    {
        // After one successful set the search stops for good, even if the target later becomes
        // null.
        if (_targetSetter.Target == null && !_hasBeenSet) LookForPlayer();
    }

    private void LookForPlayer()
    {
        var player = GameObject.FindGameObjectWithTag(_tag);
        if (player != null)
        {
            _targetSetter.SetTarget(player);
            _hasBeenSet = true;
        }
    }
}
}
