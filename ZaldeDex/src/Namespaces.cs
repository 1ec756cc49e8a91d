// Namespaces that files of this project import but that hold no types (the imports name them
// for code that lives elsewhere or no longer exists). Declaring them lets those imports resolve.

namespace DatabaseModel { }
namespace DatabaseModel.DataBaseFullModel { }
namespace NetSpeaker.DatabaseModel { }
namespace NetSpeaker.DatabaseModel.Entities { }
namespace NetSpeaker.DatabaseModel.Joins { }
namespace ZaldeDex.Tables { }
namespace ZaldeDex.Common.Controls { }
namespace ZaldeDex.Statistic.Events { }
namespace ZaldeDex.Statistic.Service { }
