/*
 * Destroys its own GameObject on Awake unless the build is production and either mobile or
 * reported by Utils.IsItchioBuild.
 */
using Tools;
using UnityEngine;

public class AppRatingObjectDisplayer : MonoBehaviour
{
    private void Awake()
    {
        if (!ShouldDisplay()) Destroy(gameObject);
    }

    private bool ShouldDisplay()
    {
        return Utils.IsProd() && (Utils.IsMobilePlateform(false) || Utils.IsItchioBuild());
    }
}
