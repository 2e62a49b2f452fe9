using Tools;

namespace UILineDrawing
{
    // extensions of a mono pool handler that defines the clear behavior when the element
    // is released to the pool
    public class UILineRendererPoolHandler : MonoPoolHandler<UILineRenderer>
    {
        protected override void OnReturnedToPool(UILineRenderer obj)
        {
            // The renderer is emptied before it goes back to the pool, so a renderer taken again
            // starts with no points.
            obj.Clear();
            base.OnReturnedToPool(obj);
        }
    }
}
