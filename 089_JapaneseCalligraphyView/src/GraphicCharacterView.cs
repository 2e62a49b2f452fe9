/*
 * Draws the character's stroke outlines as filled SVG meshes, one pooled child per stroke path. It
 * redraws whenever the container's stroke data changes, and a null value only clears the previous
 * drawing.
 */
using SVGMeshUnity;
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class GraphicCharacterView : MonoBehaviour
    {
        [SerializeField] private GraphicsCharacterParameters _parameters;
        private PrefabBasedPoolHandler _poolHandler;

        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
            GetComponentInParent<GraphicCharacterDataContainer>().CharacterStrokes.Subscribe(Draw).AddTo(gameObject);
        }

        private void Draw(CharacterStrokes character)
        {
            _poolHandler.ReleaseActiveElements();

            if (character == null)
            {
                return;
            }

            DrawCharacter(character);
        }

        private void DrawCharacter(CharacterStrokes character)
        {
            var strokes = character.strokes;
            for (var i = 0; i < strokes.Length; i++)
            {
                var svgObject = new SVGData();
                svgObject.Path(strokes[i]);

                var child = _poolHandler.Get();
                child.layer = gameObject.layer;

                var svgMesh = child.GetComponent<SVGMesh>();
                svgMesh.Fill(svgObject);
                // Stroke i sits at ZDelta·i, while the animation view places stroke i's masks at
                // ZDelta·(i − 0.5).
                child.transform.localPosition = new Vector3(0, 0, (_parameters.ZDelta * i));
            }
        }
    }
}
