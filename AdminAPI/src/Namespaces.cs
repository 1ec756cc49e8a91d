// Namespaces files of this project import (using CCTracePrint; using TracePrinting;) without needing a type from
// them; an empty namespace of another assembly is not visible here, so they are declared in this assembly.
namespace CCTracePrint
{
}

namespace TracePrinting
{
}
