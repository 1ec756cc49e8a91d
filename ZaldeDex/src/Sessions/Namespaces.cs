// Namespaces that files of Sessions and Sources import but that hold no types (the imports name
// them for code that lives elsewhere or no longer exists). Declaring them lets those imports
// resolve. ZaldeDex.Resources and ZaldeDex.Utils are not declared: they would hide
// Properties.Resources and Common.Utils from every ZaldeDex.* namespace, so those dead imports
// were dropped instead.

namespace ZaldeDex.Sessions.CmdsManagers { }
namespace ZaldeDex.Adapters { }
namespace ZaldeDex.CommandScript { }
namespace ZaldeDex.Database { }
namespace ZaldeDex.Database.Entities { }
namespace ZaldeDex.Dialogs { }
namespace ZaldeDex.Dialogs.ChooseSource { }
namespace ZaldeDex.Dialogs.ChooseSource.Sources { }
namespace ZaldeDex.Encodings { }
namespace ZaldeDex.Forms { }
namespace ZaldeDex.Language { }
namespace ZaldeDex.SharedObjects { }
namespace WrapperCS { }
namespace WrapperSP { }
namespace NetSpkAppCommon { }
