/*
 * Destroys its own GameObject on Awake unless Utils reports a production build that is also mobile
 * or itch.io.
 */
using Ralvizo.Tools;
using UnityEngine;

public class AppRatingObjectDisplayer : MonoBehaviour
{
    private void Awake()
    {
        if (!ShouldDisplay())
        {
            Destroy(gameObject);
        }
    }

    private bool ShouldDisplay()
    {
        return Utils.IsProd() && (Utils.IsMobilePlateform(false) || Utils.IsItchioBuild());
    }
}
