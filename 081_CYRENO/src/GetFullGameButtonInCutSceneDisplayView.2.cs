/*
 * In demo builds only, shows its content while the parent cut-scene container holds the configured
 * congratulation cut scene and hides it for any other; full builds destroy it.
 */
using SceneTools.CutScene;
using UITools;
using UniRx;
using UnityEngine;

public class GetFullGameButtonInCutSceneDisplayView : WidgetWithContent
{
    [SerializeField]
    CutSceneData _congratCutScene;
    
    void Awake()
    {
        if (!Tools.Utils.IsDemo())
        {
            Destroy(gameObject);
            return;
        }
        
        // The subscription is tied to this object, so it ends when the object is destroyed.
        GetComponentInParent<CutSceneDataContainer>().CutScene.Subscribe(OnCutSceneDataChanged).AddTo(gameObject);
    }

    void OnCutSceneDataChanged(CutSceneData cutSceneData)
    {
        Show(cutSceneData == _congratCutScene);
    }
}
