// Namespaces that the sprites and layers name in their using lines; they hold no types.
namespace RetroAction.Core.map { }
namespace RetroAction.Core.control { }
