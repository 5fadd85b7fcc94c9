// Namespaces that files name in a using but take no type from (GameMark/GameMarkManager: Game.Base, Game.Env;
// TutorialsManager: Game.Enums, Game.Env, Game.Skyobscure; GoldenFlowerManager/Elevator: Game.Model, Game.GameData).
// Every type those files use is in the global namespace, so the namespaces only need to exist.
namespace Game.Base { }
namespace Game.Env { }
namespace Game.Enums { }
namespace Game.Skyobscure { }
namespace Game.Model { }
namespace Game.GameData { }
