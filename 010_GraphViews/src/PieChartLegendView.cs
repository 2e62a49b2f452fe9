/*
 * Toggles one pie-chart legend entry from the series data, showing it with that series' material
 * only when a series with a matching Index has a nonzero Value.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Graph.Views
{
    public class PieChartLegendView : MonoBehaviour
    {
        [SerializeField] private Graphic _legendImage = null;
        [SerializeField] private int _index = 0;
        
        private void Start()
        {
            // The subscription lasts until this object is destroyed, so updates still arrive while
            // Show has deactivated the entry and can reactivate it.
            GetComponentInParent<PieChartDataContainer>().Data.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(PieChartSerieModel[] model)
        {
            if (model.IsNullOrEmpty())
            {
                Show(false);
                return;
            }

            var info = model.FirstOrDefault(m => m.Index == _index);
            var show = info != null && info.Value != 0;

            Show(show);

            if (show)
            {
                _legendImage.material = info.Material;
            }
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
