/*
 * Selects a child view through a DbCommonVariableView helper, which is built with this view and
 * receives every call here except the building and showing of the WPF child. CreateView with a
 * value and flag hands the choice to the helper. CreateView without arguments builds an instance
 * of the helper's current type through its parameterless constructor, gives it the helper's
 * current parameter, registers it as a child, shows it as Content and initializes it. Clear has
 * the helper dispose the current view and then empties Content.
 */
using System;
using System.Reflection;

namespace Wrapper
{
    /// <summary>
    /// WPF twin of DbVariableView: shows one of several child views chosen by a value (a column of
    /// a needed parameter or a provided parameter of the parent).
    /// </summary>
    public class DbWpfVariableView : DbWpfView, IDbCommonVariableView
    {
        DbCommonVariableView m_Helper;

        public DbWpfVariableView()
        {
            m_Helper = new DbCommonVariableView(this);
        }

        public void CreateView()
        {
            // With no current type in the helper there is nothing to build, and the previous
            // Content stays as it is.
            if (m_Helper.m_ActType == null)
                return;
            // The type needs a public parameterless constructor, or GetConstructor returns null
            // and the Invoke fails; a type that isn't a DbWpfView fails at the cast.
            ConstructorInfo conInfo = m_Helper.m_ActType.GetConstructor(new Type[] { });
            DbWpfView view = (DbWpfView)conInfo.Invoke(new object[] { });
            // The parameter is set before InitView, so the new view's Init can already read it.
            view.m_Parameter = m_Helper.m_ActParam;
            m_Helper.m_ActView = view;
            // The view is registered as a child and shown before InitView runs its Init.
            AddChildView(view);
            Content = view;
            InitView(view);
        }

        public void CreateView(object par, bool update_transfering)
        {
            m_Helper.CreateView(par, update_transfering);
        }

        public override void Clear()
        {
            // The helper disposes the current view first; Content is emptied afterwards so the
            // disposed view is no longer displayed.
            m_Helper.DisposeView();
            Content = null;
        }

        protected void SetVariablePar(int par, string column)
        {
            m_Helper.SetVariablePar(par, column);
        }

        protected void SetVariablePar(string provided_par)
        {
            m_Helper.SetVariablePar(provided_par);
        }

        protected void AddView(object value, Type view)
        {
            m_Helper.AddView(value, view);
        }

        protected void AddView(object value, Type view, object param)
        {
            m_Helper.AddView(value, view, param);
        }

        protected void SetDefaultView()
        {
            m_Helper.SetDefaultView(null);
        }

        protected void SetDefaultView(Type view)
        {
            m_Helper.SetDefaultView(view);
        }

        protected void SetDefaultView(Type view, object param)
        {
            m_Helper.SetDefaultView(view, param);
        }

        public override void AddProvidedParFromParent(params string[] parent_par_names)
        {
            m_Helper.AddProvidedParFromParent(parent_par_names);
        }
    }
}
