using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Custom PropertyAttribute to be placed on a string field
    /// Then <see cref="TagSelectorPropertyDrawer"/> will do its magic to display the selected string as a popup selection of the available tags
    /// </summary>
    public class TagSelectorAttribute : PropertyAttribute
    {
        /// <summary>
        /// Set per use as [TagSelector(UseDefaultTagFieldDrawer = true)].
        /// </summary>
        public bool UseDefaultTagFieldDrawer = false;
    }
}
