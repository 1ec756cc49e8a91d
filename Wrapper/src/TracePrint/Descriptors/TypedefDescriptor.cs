using System;

namespace Wrapper.TracePrint.Descriptors
{
    /// <summary>
    /// A typedef: another name for a type, or for an array of it.
    /// </summary>
    public class TypedefDescriptor
    {
        public BaseTypeDescriptor BaseTypeDesc;
        /// <summary>The aliased type.</summary>
        public BaseTypeDescriptor MemberDesc;
        /// <summary>-1: not an array; 0: an array taking the rest of the data.</summary>
        public int ArraySize;

        public TypedefDescriptor(BaseTypeDescriptor BT)
        {
            BaseTypeDesc = BT;
            ArraySize = -1;
        }

        public void AddTypedefSpecific(TraceDescriptors TD, TracePrintGenerated.TypedefGeneratedDescriptor GD)
        {
            ArraySize = GD.ArraySize;
        }

        public void AddMember(TraceDescriptors TD, TracePrintGenerated.TypedefMemberGeneratedDescriptor GD)
        {
            MemberDesc = TD[GD.MemberTypeId];
        }
    }
}
