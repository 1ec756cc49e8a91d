using System.Data;

namespace Wrapper
{
    /// <summary>
    /// What binders, parameters and other views see of a view (WinForms DbBasicView or WPF
    /// DbWpfView).
    /// </summary>
    public interface IDbCommonView
    {
        bool Enabled { get; set; }
        bool Visible { get; }
        string Name { get; set; }
        DbAccessor Accessor { get; }
        object m_Parameter { get; set; }

        int AddNeededPar(string table_name, string pk, string columns);
        int AddNeededPar(string table_name, string pk, string columns, string filter, string order);
        DataView GetNeededPar(DbAssignItem item, int par);
        void AddAssign(DbAssignItem item);
        IDbCommonView GetParentView();
        void RemoveChildView(IDbCommonView view);
        object GetProvidedPar(string name);
        object GetProvidedParFromParent(string name);
        void SetProvidedPar(string name, object obj);
        void ProvidedUpdateBegin();
        void ProvidedUpdateEnd();
    }

    /// <summary>
    /// The part of a view only the framework itself uses.
    /// </summary>
    public interface IDbCommonViewInternal
    {
        IDbCommonView ParentView { get; set; }
        bool NeedReload { get; set; }
        void DisposeView();
        void BeginUpdate();
        void EndUpdate();
        void NeededParLoaded();
    }

    /// <summary>
    /// A view that swaps its child view by a value (DbVariableView, DbWpfVariableView).
    /// </summary>
    public interface IDbCommonVariableView : IDbCommonView
    {
        void CreateView();
        void CreateView(object par, bool update_transfering);
    }
}
