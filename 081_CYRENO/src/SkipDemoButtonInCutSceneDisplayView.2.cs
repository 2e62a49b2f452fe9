/*
 * In full builds only, shows its content while the parent cut-scene container holds the configured
 * first cut scene and hides it for any other; demo builds destroy it.
 */
using SceneTools.CutScene;
using UITools;
using UniRx;
using UnityEngine;

public class SkipDemoButtonInCutSceneDisplayView : WidgetWithContent
{
    [SerializeField] CutSceneData _firstCutScene;

    void Awake()
    {
        if (Tools.Utils.IsDemo())
        {
            Destroy(gameObject);
            return;
        }
        
        GetComponentInParent<CutSceneDataContainer>().CutScene.Subscribe(OnCutSceneDataChanged).AddTo(gameObject);
    }

    void OnCutSceneDataChanged(CutSceneData cutSceneData)
    {
        Show(cutSceneData == _firstCutScene);
    }
}
