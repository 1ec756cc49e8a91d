using System;

namespace CommonUtils.Navigator
{
    /// <summary>
    /// Base of the menus (tree, main-menu buttons) that show the navigator's logic structure and
    /// open its controls through the navigator.
    /// </summary>
    public abstract class CommonManipulator
    {
        protected CommonNavigator m_Navigator;

        protected CommonManipulator(CommonNavigator navigator)
        {
            m_Navigator = navigator;
        }

        public CommonNavigator Navigator
        {
            get { return m_Navigator; }
        }

        /// <summary>Fills the menu with items made by createItem and opens the start control.</summary>
        public abstract void Fill(string startUserControlText, ItemCreator createItem);

        /// <summary>The user picked def in the menu.</summary>
        public virtual void SelectedUserControlChanged(CommonControlDef def)
        {
            m_Navigator.CloseActControl();
            m_Navigator.SetActControl(def);
        }

        /// <summary>The control that shows the position in the logic structure.</summary>
        protected void SetLogicStructureControl(LogicStructure structure)
        {
            m_Navigator.LogicStructure = structure;
        }

        protected CommonStateItem Prev()
        {
            return m_Navigator.Prev();
        }

        protected CommonStateItem Next()
        {
            return m_Navigator.Next();
        }
    }
}
