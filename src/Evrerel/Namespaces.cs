// Namespaces that the files import but whose parts are not in this tree; declared so that the
// imports resolve.
namespace Evrerel.Astrodynamics { }
namespace Evrerel.Environment { }
namespace Evrerel.Unity.Environment { }
namespace Evrerel.ResourceManagement { }
namespace Evrerel.UI { }
namespace Evrerel.Characters { }
namespace Evrerel.Cartography { }
namespace Evrerel.StarAtlas.Assets { }
