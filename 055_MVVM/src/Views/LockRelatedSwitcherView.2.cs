using MVVM.Interfaces;

namespace MVVM.Views
{
    /// <summary>
    /// Switch between two objects based on a IDisplayLock model.
    /// </summary>
    public class LockRelatedSwitcherView : BaseReactiveSwitcherView<IDisplayLock>
    {
        /// <summary>
        /// True shows the "true" object and false the other.
        /// </summary>
        protected override bool ShouldDisplay(IDisplayLock model)
        {
            return model.DisplayLock;
        }
    }
}
