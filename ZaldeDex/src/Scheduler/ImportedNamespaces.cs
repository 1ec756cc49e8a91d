// Namespaces that the scheduler and offline files import but that hold no types (the imports name
// them for code that lives elsewhere or no longer exists). Declaring them lets those imports resolve.

namespace ZaldeDex.Core.Configuration { }
namespace ZaldeDex.Core.Services { }
namespace ZaldeDex.Services { }
namespace ZaldeDex.UI { }
namespace ZaldeDex.UI.Scheduler.Views { }
namespace ZaldeDex.Views { }
namespace ZaldeDex.Scheduler.Views { }
namespace ZaldeDex.Configuration { }
namespace ZaldeDex.ConfigurationWPF { }
namespace ZaldeDex.ErrorReporting { }
namespace App { }
namespace Wrapper.Print { }
