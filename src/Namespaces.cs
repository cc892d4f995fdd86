// Namespaces that files of the first commit import (a "using" line) but from which they use
// nothing. They hold no types; declared here, empty, the using directives are valid (within one
// compilation an empty namespace declaration is enough), and no first-commit line changes.
namespace Common.Analytics { }
namespace Common.Maps { }
namespace Common.UI { }
namespace Common.VisualDebugging { }
namespace Core.SmartLocalization { }
namespace Daldedor.Core { }
namespace EvnoZo { }
namespace Extension { }
namespace Gallezo { }
namespace Lanretor.DataPersistence { }
namespace Lanretor.Designer { }
namespace Lanretor.EventTracker.Common { }
namespace Lanretor.Game { }
namespace Lanretor.GameActions { }
namespace Lanretor.GameData { }
namespace Lanretor.Inventory { }
namespace Lanretor.Inventory.Entities { }
namespace Lanretor.Singletons { }
namespace Lanretor.Utils.Game { }
namespace Shop { }
namespace UIModel.CustomControls { }
