// Namespaces that files of this plug-in import without using a type from them; each only needs to exist.
namespace Weaverbird.Computation { }
namespace Weaverbird.Geometry.IWeshes.Other { }
namespace Weaverbird.Geometry.IWeshes.Facing { }
namespace Weaverbird.Geometry.IWeshes.Wb3fAsMono { }
namespace Weaverbird.Geometry.IWeshes.Construction { }
namespace Weaverbird.Interchange { }
namespace Weaverbird.Scripting { }
namespace Weaverbird.Experience.Script.SetupControlers { }
namespace Weaverbird.Wrappers.Weshes { }
namespace Weaverbird.Commands.InventoryAndTraits { }
namespace Weaverbird.Commands.NakedEdgesImpact { }
namespace Weaverbird.Collections.Sequences { }
namespace Weaverbird.Numbers.Implementation.Storage { }
namespace Weaverbird.Geometry.SelectablesContainers { }
namespace Weaverbird.Topology { }
