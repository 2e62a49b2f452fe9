/*
 * Animates a character being written by covering each stroke with chained quad masks and revealing
 * them one after another. On a drawer event with index 0, or on a hide event, it rebuilds the
 * masks from the container's stroke data. When the drawer's index matches this view's index, a
 * coroutine grows each quad in stroke order and then asks the drawer to animate Index + 1. Several
 * views can chain this way. _currentMasks, filled by InitMasks and read by AnimationRoutine, holds
 * the masks grouped by stroke.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SVGMeshUnity;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace JapaneseCalligraphy.View
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class GraphicCharacterAnimationView : MonoBehaviour
    {
        /// <summary>
        /// Maps each stroke index to that stroke's mask quads in drawing order. It is cleared
        /// together with the pool release, so keys always start at 0 and have no gaps.
        /// </summary>
        private readonly Dictionary<int, List<MeshFilter>> _currentMasks = new Dictionary<int, List<MeshFilter>>();
        [SerializeField] private GraphicsCharacterParameters _parameters;

        private CharacterStrokes _character;
        private GraphicCharacterDataContainer _data;

        private PrefabBasedPoolHandler _poolHandler;
        private JapaneseCharacterDrawer _drawer;

        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
            _data = GetComponentInParent<GraphicCharacterDataContainer>();
            _drawer = GetComponentInParent<JapaneseCharacterDrawer>();
            _drawer.AnimateObservable.Subscribe(t =>
            {
                // Index 0 means a restart, so the masks are rebuilt. This check comes before the
                // index match, so a view with Index 0 animates freshly built masks.
                if (t.index == 0)
                {
                    SetupMask();
                }
                
                if (t.index == _data.Index)
                {
                    Animate(t.speedMultiplier);
                }
            }).AddTo(gameObject);
            
            _drawer.HideObservable.Subscribe(_ =>
            {
                SetupMask();
            }).AddTo(gameObject);
        }

        private void SetupMask()
        {
            // Stops any running reveal so that it does not keep editing meshes belonging to
            // released masks.
            StopAllCoroutines();
            InitMasks(_data.CharacterStrokes.Value);
        }

        private void Animate(float speedMultiplier)
        {
            StopAllCoroutines();
            StartCoroutine(AnimationRoutine(speedMultiplier));
        }

        /// <summary>
        /// Builds one quad for segment p1→p2, with a and c as start corners and b and d as end
        /// corners, each half the mask width to either side of the direction p1→p3. Segment 1 gets
        /// fresh start corners; later segments reuse the previous end corners, so the quads join
        /// without gaps. For points (0,0), (10,0), (10,10), the first direction is (0.707, 0.707)
        /// and its perpendicular is (−0.707, 0.707). When n is 2, both padding branches apply.
        /// </summary>
        private void GetMaskPoints(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 prevB, Vector2 prevD, int index, int n,
            out Vector2 a, out Vector2 b, out Vector2 c, out Vector2 d)
        {
            var normal = (p3 - p1).normalized;
            var perpendicular = Vector2.Perpendicular(normal);

            if (index == 1)
            {
                p1 -= _parameters.ExtremityPadding * normal;
            }

            if (index == n - 1)
            {
                p2 += _parameters.ExtremityPadding * normal;
            }

            if (index == 1)
            {
                a = p1 + perpendicular * _parameters.MaskWidth / 2;
                c = p1 - perpendicular * _parameters.MaskWidth / 2;
            }
            else if (index == n - 1)
            {
                a = prevB;
                c = prevD;
            }
            else
            {
                a = prevB;
                c = prevD;
            }

            b = p2 + perpendicular * _parameters.MaskWidth / 2f;
            d = p2 - perpendicular * _parameters.MaskWidth / 2f;
        }

        private void ReleaseMasks()
        {
            _poolHandler.ReleaseActiveElements();
            _currentMasks.Clear();
        }

        private void InitMasks(CharacterStrokes character)
        {
            _character = character;
            ReleaseMasks();

            if (_character == null) return;
            // Stroke 0's masks sit at −ZDelta/2 and stroke 1's at +ZDelta/2, one ZDelta further
            // for each stroke.
            var z = -_parameters.ZDelta / 2f;

            // Carried from segment to segment, and across strokes, but segment 1 of each stroke
            // ignores them.
            var prevB = Vector2.zero;
            var prevD = Vector2.zero;

            var strokeIndex = 0;
            foreach (var stroke in character.cp)
            {
                var p = stroke.p;
                var n = p.Length;
                // y is negated into mask space. Each stroke needs at least two points because p[1]
                // is read unconditionally.
                var p1 = new Vector2Int(p[0].x, -p[0].y);
                var p2 = new Vector2Int(p[1].x, -p[1].y);
                // On the final segment p3 is left equal to p2, so the direction becomes that
                // segment's own direction.
                var p3 = p2;

                for (var i = 1; i < n; i++)
                {
                    if (i < n - 1)
                    {
                        p3 = new Vector2Int(p[i + 1].x, -p[i + 1].y);
                    }

                    GetMaskPoints(p1, p2, p3, prevB, prevD, i, n, out var a, out var b, out var c, out var d);
                    InstantiateMask(a, b, c, d, z, strokeIndex);
                    prevB = b;
                    prevD = d;
                    p1 = p2;
                    p2 = p3;
                }

                z += _parameters.ZDelta;
                strokeIndex++;
            }
        }

        private GameObject InstantiateMask(Vector2 a, Vector2 b, Vector2 c, Vector2 d, float z, int strokeIndex)
        {
            var child = _poolHandler.Get();
            child.transform.parent = transform;
            child.layer = gameObject.layer;
            child.transform.localPosition = new Vector3(0, 0, z);
            // The unit y scale is also each mask's weight in AnimationRoutine, so all quads of a
            // stroke get equal time.
            child.transform.localScale = new Vector3(1, 1, 1);
            var meshFilter = child.GetComponent<MeshFilter>();
            meshFilter.mesh = MeshUtils.GenerateQuadMesh(a, b, c, d);

            if (!_currentMasks.ContainsKey(strokeIndex))
            {
                _currentMasks[strokeIndex] = new List<MeshFilter>();
            }

            _currentMasks[strokeIndex].Add(meshFilter);

            return child;
        }

        private IEnumerator AnimationRoutine(float speedMultiplier)
        {
            if (_character != null)
            {
                // Relies on the keys running from 0 to Count−1, which InitMasks produces.
                var nStrokes = _currentMasks.Count;
                for (var i = 0; i < nStrokes; i++)
                {
                    var totalLength = _currentMasks[i].Sum(m => m.transform.localScale.y);
                    foreach (var mask in _currentMasks[i])
                    {
                        // With 4 quads of scale 1, a StrokeDrawDuration of 2 and a speed
                        // multiplier of 1, each quad takes 2/4 = 0.5 s.
                        var duration = mask.transform.localScale.y / totalLength * _parameters.StrokeDrawDuration / speedMultiplier;
                        // Yielding a nested IEnumerator makes this coroutine wait until the reveal
                        // finishes, so quads appear strictly one after another.
                        yield return RevealMask(mask.mesh, duration);
                    }
                }
            }
            
            // Runs even when there is no character, so the chain still passes to the next index.
            _drawer.Animate(_data.Index + 1);
        }

        /// <summary>
        /// Grows the quad from its start edge: vertices 0 and 2 slide from a and c toward b and d
        /// over duration seconds, while vertices 1 and 3 stay in place.
        /// </summary>
        private IEnumerator RevealMask(Mesh mesh, float duration)
        {
            // Mesh.vertices returns a copy, which is why the array is assigned back after each
            // change.
            var vertices = mesh.vertices;

            var a = vertices[0];
            var b = vertices[1];
            var c = vertices[2];
            var d = vertices[3];

            var startTime = Time.time;
            var t = 0f;
            
            while (t <= duration)
            {
                var ratio = t / duration;
                vertices[0] = a + (b - a) * ratio;
                vertices[2] = c + (d - c) * ratio;
                mesh.vertices = vertices;
                yield return null;
                t = Time.time - startTime;
            }

            // Snaps to the end corners, since the last sample inside the loop can stop short of
            // ratio 1.
            vertices[0] = b;
            vertices[2] = d;
            mesh.vertices = vertices;
        }
    }
}
