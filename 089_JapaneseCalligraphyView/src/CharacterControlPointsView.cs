/*
 * Draws one small filled circle for each control point of the current character on pooled child
 * objects, and labels each circle with its point and stroke numbers. Awake combines the
 * container's control-point toggle with its stroke data. A change in either one clears every
 * active pooled child. It redraws only when the toggle is on.
 */
using SVGMeshUnity;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class CharacterControlPointsView : MonoBehaviour
    {
        [SerializeField] private GraphicsCharacterParameters _parameters;

        private PrefabBasedPoolHandler _poolHandler;

        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();

            var container = GetComponentInParent<GraphicCharacterDataContainer>();
            // CombineLatest emits once both sources have produced a value, and then again on every
            // later change of either source.
            container.ControlPointsEnabled.CombineLatest(container.CharacterStrokes,
                (cpEnabled, character) => (cpEnabled, character)).Subscribe(tuple =>
            {
                OnDataChanged(tuple.character, tuple.cpEnabled);
            }).AddTo(gameObject);
        }

        private void Hide()
        {
            _poolHandler.ReleaseActiveElements();
        }

        private void OnDataChanged(CharacterStrokes character, bool show)
        {
            // Releasing first means that turning the toggle off, or switching character, leaves no
            // stale circles behind.
            Hide();
            if (show)
            {
                DrawControlPoints(character, _parameters.ControlPointRadius);
            }
        }

        private void DrawControlPoints(CharacterStrokes character, int radius)
        {
            if (character == null)
            {
                return;
            }

            // index counts strokes in the outer loop, while j counts points within a stroke.
            var index = 0;
            foreach (var stroke in character.cp)
            {
                var p = stroke.p;
                var n = p.Length;

                for (var j = 0; j < n; j++)
                {
                    var child = _poolHandler.Get();
                    child.layer = gameObject.layer;

                    var meshRenderer = child.GetComponent<MeshRenderer>();

                    var svgObject = new SVGData();
                    svgObject.Circle(new Vector2(p[j].x, p[j].y), radius);
                    var svgMesh = child.GetComponent<SVGMesh>();
                    svgMesh.Interior = true;
                    svgMesh.Exterior = true;
                    svgMesh.Fill(svgObject);

                    child.transform.localPosition = new Vector3(0, 0, _parameters.ControlPointZ);

                    // Relies on the pooled prefab having a child at index 0 with a TMP_Text
                    // somewhere below it.
                    var textContainer = child.GetChildren()[0];
                    textContainer.gameObject.SetActive(_parameters.ShowControlPointText);
                    if (_parameters.ShowControlPointText)
                    {
                        // The circle is built from the raw point coordinates, but the label's
                        // local position negates y.
                        textContainer.localPosition = new Vector3(p[j].x, -p[j].y, 0);
                        // Both numbers are 1-based, so the third point of the second stroke is
                        // labelled "3,2".
                        textContainer.GetComponentInChildren<TMPro.TMP_Text>().text = $"{j + 1},{index + 1}";
                    }
                }

                index++;
            }
        }
    }
}
