/*
 * Chooses which child view type an owning IDbCommonVariableView shows, based on a value, and
 * rebuilds the child only when that choice changes. Value-to-view pairs are registered with
 * AddView and a fallback with SetDefaultView. CreateView picks the first matching pair; when type
 * or parameter differ it disposes the current child and asks the owner to create a new one. The
 * deciding value arrives through AssignView objects added by SetVariablePar, either from a data
 * column or from a parameter the parent view provides. Parameter names listed by
 * AddProvidedParFromParent are copied from the parent into the owner when update_tran is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Wrapper
{
    //----------------------------------------------------------------
    internal class DbCommonVariableView
    {
        //------------------------------------------------------------
        public Type m_ActType;
        /// <summary>
        /// Parameter of the current choice; compared with Equals to decide whether a rebuild is
        /// needed.
        /// </summary>
        public object m_ActParam;
        private IDbCommonVariableView m_View;
        /// <summary>
        /// Ordered list searched front to back; the first match wins.
        /// </summary>
        public List<Item> m_Views;
        /// <summary>
        /// Child view currently created, or null when none exists.
        /// </summary>
        public IDbCommonView m_ActView;
        public Type m_DefaultView;
        public object m_DefaultParam;

        /// <summary>
        /// Names of parameters copied from the parent view by UpdateTrasnfering.
        /// </summary>
        private List<string> m_TransferingPars;
        
        //------------------------------------------------------------
        /// <param name="view">View owning this object</param>
        public DbCommonVariableView( IDbCommonVariableView view )
        {
            m_View = view;
            m_Views = new List<Item>();
            m_TransferingPars = new List<string>();
        }
        
        //------------------------------------------------------------
        internal void DisposeView()
        {
            if( m_ActView != null )
            {
                // The child is removed from the owner before it is disposed and detached from its
                // parent. Clearing m_ActView makes a repeated call do nothing.
                m_View.RemoveChildView( m_ActView );
                ((IDbCommonViewInternal)m_ActView).DisposeView();
                ((IDbCommonViewInternal)m_ActView).ParentView = null;
                ((IDbCommonViewInternal)m_ActView).DisposeView();
                m_ActView = null;
            }
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Updates transfering parameters.
        /// </summary>
        internal void UpdateTrasnfering()
        {
            IDbCommonView parent = m_View.GetParentView();
            // With no parent view, nothing is copied and the Begin/End pair is not called.
            if( parent != null )
            {
                // All copied values are set between ProvidedUpdateBegin and ProvidedUpdateEnd, so
                // the owner receives them as one batch.
                m_View.ProvidedUpdateBegin();
                foreach( string provided_par in m_TransferingPars )
                {
                    m_View.SetProvidedPar( provided_par, parent.GetProvidedPar( provided_par ) );                     
                }
                m_View.ProvidedUpdateEnd();
            }
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Creates proper view.
        /// </summary>
        public void CreateView( object val, bool update_tran )
        {
            // Starts from the default, so a value matching no entry selects the default view and
            // parameter.
            Type new_type = m_DefaultView;
            object new_param = m_DefaultParam;
            foreach( Item item in m_Views )
            {
                if( item.m_Value == null )
                {
                    // A null-value entry matches only a null value, and a non-null entry is
                    // skipped for null. For entries (1, A), (null, B) and default C: value 1 picks
                    // A, null picks B, and 2 picks C.
                    if( val != null ) continue;
                    new_type = item.m_View;
                    new_param = item.m_Param;
                    break;
                }
                else
                {
                    if( val == null ) continue;
                    // Matching uses Equals, so a boxed int 1 matches an entry registered with 1.
                    if( item.m_Value.Equals( val ) )
                    {
                        new_type = item.m_View;
                        new_param = item.m_Param;
                        break;
                    }
                }
            }
            // The view is rebuilt when the type differs, or when the parameters differ by Equals
            // in either direction. Null against non-null counts as a difference; two nulls do not.
            if( new_type != m_ActType || 
                (m_ActParam!=null && !m_ActParam.Equals(new_param)) ||
                (new_param!=null && !new_param.Equals(m_ActParam)) )
            {
                m_ActType = new_type;
                m_ActParam = new_param;
                DisposeView();
                // Parameters are copied before the new child is created, so the owner already
                // holds the parent's values when it builds the child.
                if( update_tran ) UpdateTrasnfering();
                // With no matching entry and no default, the old child is disposed and none is
                // created.
                if( new_type != null ) m_View.CreateView();
            }
            else
            {
                // An unchanged choice keeps the current child and only refreshes the copied
                // parameters when requested.
                if( update_tran ) UpdateTrasnfering();
            }
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Setting the column for current variable view.
        /// </summary>
        public void SetVariablePar( int par, string column )
        {
            // Binds the choice to a column of the data parameter with index par.
            m_View.AddAssign( new AssignView( m_View, par, column ) );
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Setting the column for current variable view.
        /// </summary>
        public void SetVariablePar( string provided_par )
        {
            // An index of -1 tells AssignView to read the value from the parent's provided
            // parameter of this name instead of a data column.
            m_View.AddAssign( new AssignView( m_View, -1, provided_par ) );
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Adding a view to the selected view.
        /// </summary>
        public void AddView( object value, Type view )
        {
            m_Views.Add( new Item(value, view, null) );
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Adding a view to the selected view.
        /// </summary>
        public void AddView( object value, Type view, object param )
        {
            m_Views.Add( new Item(value, view, param) );
        }

        //------------------------------------------------------------
        public void SetDefaultView( Type view )
        {
            SetDefaultView( view, null );
        }

        //------------------------------------------------------------
        public void SetDefaultView( Type view, object param )
        {
            m_DefaultView = view;
            m_DefaultParam = param;
        }

        //------------------------------------------------------------
        /// <summary>
        ///    Adds variables from parent view.
        /// </summary>
        public void AddProvidedParFromParent( params string[] parent_par_names )
        {
            foreach( string par in parent_par_names )
            {
                // Duplicates are kept, so a name listed twice is copied twice.
                m_TransferingPars.Add( par );
            }
        }

        //------------------------------------------------------------
        internal class Item
        {
            /// <summary>
            /// One value-to-view entry; a null value stands for the case where the deciding value
            /// is null.
            /// </summary>
            public Item( object val, Type view, object param )
            {
                m_Value = val;
                m_View = view;
                m_Param = param;
            }
            public object m_Value;
            public Type m_View;
            public object m_Param;
        };

        //------------------------------------------------------------
        /// <summary>
        ///    Sets variable view.
        /// </summary>
        internal class AssignView : DbAssignCommon
        {
            private int m_Par;
            private string m_Column;
            /// <summary>
            /// Records the value last used to select a view from data, or null after an empty data
            /// set.
            /// </summary>
            private object m_LastObj;

            //------------------------------------------------------------
            public AssignView( IDbCommonView view, int par, string column )
                : base( view )
            {
                m_Column = column;
                m_Par = par;
                // Only column-bound assignments register a data parameter; parent-bound ones (-1)
                // never call GetPar.
                if( par != -1 )
                {
                    AddPar( m_Par, true, m_Column, typeof(object) );
                }
            }

            //------------------------------------------------------------
            public override void SetEnabled( bool enabled )
            {
                // Inside this nested class m_View resolves to the member inherited from
                // DbAssignCommon, not the outer class's private field.
                m_View.Enabled = enabled;
            }

            //------------------------------------------------------------
            public override void SetData( SetDataEvent e )
            {
                object val;

                // A parent-bound assignment is always accessible and selects the view from the
                // parent's provided parameter.
                if( m_Par == -1 )
                {
                    Accessible = true;
                    IDbCommonVariableView view_var = m_View as IDbCommonVariableView;
                    if( view_var != null )
                    {
                        val = m_View.GetProvidedParFromParent(m_Column);
                        view_var.CreateView( val, true );
                    }
                    return;
                }
                // Index 0 is the single parameter registered in the constructor.
                DataView dv = GetPar(0);
                // No data or no rows selects the view registered for a null value, or the default.
                if( dv == null || dv.Count <= 0 )
                {
                    Accessible = true;
                    IDbCommonVariableView view_var = m_View as IDbCommonVariableView;
                    if( view_var != null ) view_var.CreateView( null, true );
                    m_LastObj = null;
                }
                else if( GetIndex( dv, m_Column ) == -1 )
                {
                    // When the column is missing from the data, the assignment is marked
                    // inaccessible and the current view is left as it is.
                    Accessible = false;
                }
                else
                {
                    Accessible = true;
                    IDbCommonVariableView view_var = m_View as IDbCommonVariableView;
                    if( view_var != null ) 
                    {
                        // Only the first row's value in the column decides the view.
                        view_var.CreateView( val = dv[0][m_Column], true );
                        m_LastObj = val;
                    }
                }
            }
        }
    }
}
