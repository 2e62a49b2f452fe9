/*
 * Holds the popup model being built together with a blueprint and displayer fixed at creation;
 * setters replace Model, and the other two never change.
 */
namespace Popups
{
    public class PopupBuilder
    {
        public PopupModel Model { get; set; }
        public readonly PopupDisplayer Displayer;
        public readonly PopupBlueprint Blueprint;

        internal PopupBuilder(PopupModel model,PopupBlueprint blueprint, PopupDisplayer displayer)
        {
            Displayer = displayer;
            Blueprint = blueprint;
            Model = model;
        }
    }
}
