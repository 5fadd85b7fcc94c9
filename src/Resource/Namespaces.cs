// Namespaces that files name in a using but take no type from: Resource (KA_UI_Panel, BallanceManager),
// Resource.Scripts.STPRO.Event (PickZhongYaoManager). DataManager is in the global namespace, as its other callers use it.
namespace Resource { }
namespace Resource.Scripts.STPRO.Event { }
