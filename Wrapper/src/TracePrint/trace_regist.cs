/*
 * Lets each module listed in the descriptors register custom formatters for trace printing. The
 * constructor uses reflection to look up a module-specific registrar class in this assembly and
 * calls it with this instance. That class then calls the Register methods, which resolve a name to
 * a generated enum value and store the delegate on the matching descriptor.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace Wrapper.TracePrint
{
    public class TracePrintRegistrarException : Exception
    {
        public TracePrintRegistrarException(string Mess)
            : base(Mess)
        {
        }
    }
    // формирователь печати трейса
    public class TracePrintRegistrar
    {
        TraceDescriptors Descs;
        public TracePrintRegistrar(TraceDescriptors a_Descs)
        {
            Descs = a_Descs;
            foreach (UsedModuleDescriptor Desc in Descs.Modules)
            {
                string Name = Desc.Name;
                // A module with no such type is skipped without error.
                Type RT = Assembly.GetAssembly(typeof(TracePrintRegistrar)).GetType("Wrapper.TracePrint.Modules." + Name + ".TracePrintModuleRegistrar");
                if (RT != null)
                {
                    ConstructorInfo NewRT = RT.GetConstructor(Type.EmptyTypes);
                    // A type without a public parameterless constructor ends the whole loop, so
                    // modules listed after it register nothing.
                    if (NewRT == null)
                    {
                        return;
                    }
                    try
                    {
                        object newObj = NewRT.Invoke(null);
                        ITracePrintRegistrar TPR = newObj as ITracePrintRegistrar;
                        if (TPR != null)
                        {
                            // Only types implementing ITracePrintRegistrar get the callback; other
                            // instances are simply discarded.
                            TPR.Registrar(this);
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
        }
        public void RegisterTraceIdFormater(string Name, FormatRecordDelegate FR)
        {
            // Names must match an enum member exactly, because IsDefined with a string is
            // case-sensitive. Registering the same name again replaces the earlier delegate.
            if (!Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesTraceIds), Name))
            {
                throw new TracePrintRegistrarException("Unknown Trace Id " + Name);
            }
            var trace = (TracePrintGenerated.KerDefinesTraceIds)Enum.Parse(typeof(TracePrintGenerated.KerDefinesTraceIds), Name);
            Descs[trace].Formater = FR;
        }
        public void RegisterIEFormater(string Name, FormatIEDelegate FIE)
        {
            if (!Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesIEs), Name))
            {
                throw new TracePrintRegistrarException("Unknown IE " + Name);
            }
            var ie = (TracePrintGenerated.KerDefinesIEs)Enum.Parse(typeof(TracePrintGenerated.KerDefinesIEs), Name);
            Descs[ie].Format = FIE;
        }
        public void RegisterTypeFormater(string Name, FormaterTypeDelegate FT)
        {
            if (!Enum.IsDefined(typeof(TracePrintGenerated.KerDefinesGeneratedTypes), Name))
            {
                throw new TracePrintRegistrarException("Unknown Type " + Name);
            }
            var id = (TracePrintGenerated.KerDefinesGeneratedTypes)Enum.Parse(typeof(TracePrintGenerated.KerDefinesGeneratedTypes), Name);
            Descs[id].Formater = FT;
        }
    }
}
