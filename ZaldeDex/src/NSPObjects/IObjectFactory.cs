using System;
using System.Data;

namespace ZaldeDex.NSPObjects
{
    public enum ProcessDataEventType
    {
        /// <summary>
        /// Changed is 0, so default(ProcessDataEventType) reads as a change.
        /// </summary>
        Changed = 0,
        Inserted = 1,
        Deleted = 2,
        Rollback = 3
    }

    /// <summary>
    /// ObjectChangeDel reports one object. ObjectsChangeDel, used by MassChange, reports a bulk
    /// change with no single object.
    /// </summary>
    public delegate void ObjectChangeDel(IObjectFactory factory, IBaseObject obj);
    public delegate void ObjectsChangeDel(IObjectFactory factory, EventArgs args);

    /// <summary>
    /// rozhranni, ktere je potreba po datlistenerech (nejcasteji factory objekty)
    /// zde je pouze abstratni object, protoze operacni system nedovoli predat predek objekt (slo to pres generickou tovarnu a abstraktni objekt)
    /// </summary>
    public interface IObjectFactory
    {
        event ObjectChangeDel Created;
        event ObjectChangeDel Deleted;
        event ObjectChangeDel Changed;
        event ObjectsChangeDel MassChange;

        /// <summary>
        /// Handles a single row tagged with its kind of change, unlike ProcessDataView, which takes
        /// a whole view.
        /// </summary>
        void ProcessDataRow(DataRow dr, ProcessDataEventType eventType);

        /// <summary>
        /// nacitani datasetu do pole objektu
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="cleanFirst"></param>
        /// <returns>potrebuje uplne prenacist pole</returns>
        bool ProcessDataView(DataView dv, bool cleanFirst = false);
    }
}
